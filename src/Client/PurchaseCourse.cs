/*
 * Window offering a course purchase. Its button opens the payment page in a web view, and closing
 * it refreshes the code entrance panel before going back.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using Debug = UnityEngine.Debug;

namespace Client
{
    public class PurchaseCourse : WWindow
    {
        protected override void Init()
        {
            base.Init();
        }

        protected override void OnShow()
        {
        }

        public void Exit()
        {
            (UIManager.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") as UICodeEntrancePanel).Refresh();

            ToBack();
        }

        public void OnClick()
        {
            PlayerSetting setting = DataManager.Singleton.GetData<PlayerSetting>();
            // The parameter array is the pay URL followed by a "token" name and the player's
            // token. The page opens in landscape without a navigation bar.
            WebUrlParam param = new WebUrlParam()
            {
                m_params = new string[]{
                       GameData.ConfigData.BianChengApiH5PayUrl,
                    "token",setting.playerData.UserToken
                },
                isProtrait = false,
                isCombinParams = true,
                isNeedNav = false,
            };

            OpenH5Page(param);
        }
    }
}
