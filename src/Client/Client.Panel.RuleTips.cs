/*
 * Shows the game rules. Tourists, and players whose server rules are empty, get a built-in default
 * text; everyone else gets the server's rule text turned into bullet lines.
 */
using System.Text;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client {
    public class RuleTipsPanel : WWindow {
        public Text text;
        private StringBuilder strbuilder = new StringBuilder();

        private string defStr = "●每次失败扣除1点生命值，少于10点时每小时恢复1点，最多恢复到10点。\n" +
                                "●关卡星数由代码精简程度判定的，代码行数越少星数越多。星数不足则后续关卡不能解锁。多多思考，编写最简代码完成任务吧。\n" +
                                "●每天分享可获取1点生命值,奖励当日有效，记得及时领取哦。\n" +
                                "●邀请好友成功、绑定好友邀请码，也能获得生命值哦，奖励长期有效，推荐给其他小朋友，一起营救莉克吧。" +
                                "\n●游客模式只能体验第一章绿色森林的内容";
        public override void Show()
        {
            base.Show();
            // Tourists always get the built-in rules; other players get the rule string from the
            // scenes response.
            if (Global.IsTourist)
            {
                text.text = defStr;
            }
            else
            {
                SetContent(GameData.mapData.myScenesRspData.rule);
            }
        }

        public void SetContent(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                if (text != null)
                {
                    text.text = defStr;
                }
                return;
            }
            // Each line becomes a bullet line: "a\nb" gives "●a\n●b\n", and a trailing newline in
            // the message yields one extra lone bullet.
            string[] words = message.Split('\n');
            // The builder is shared across calls, so it is emptied first.
            strbuilder.Remove(0, strbuilder.Length);
            var len = words.Length;
            for (int i = 0; i < len; i++)
            {
                strbuilder.Append("●");
                strbuilder.Append(words[i]);
                strbuilder.Append("\n");
            }
            if (text != null)
            {
                text.text = strbuilder.ToString();
            }
        }
        public void OnCloseClick()
        {
            ToBack();
        }
    }
}
