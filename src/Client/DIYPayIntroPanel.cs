/*
 * Explains why a course or a binding is blocked and offers a way to join. The boolean parameter
 * given when the window is shown picks between the binding-failure texts and the course-unlock
 * texts. Confirm requests config data and passes a callback that opens a mini program through
 * ShareManeger.
 */
using Client.Framework;
using Client.UI;
using UnityEngine.UI;
using UnityEngine.Events;
using Client;
using UnityEngine;

namespace Client
{
public class DIYPayIntroPanel : WWindow
{
    public Text descText;
    public Text introText;
    public Text title;
    public UIButtonExtension closeBtn;
    public UIButtonExtension confirmBtn;

    static string descString = "您的微信账户未购买星河学堂训练营课程哦!";
    static string introString = "想学到有趣实用的编程课程吗？\n 快来加入星河学堂训练营\n 用你的想象力创造新的世界！";

    static string descString2 = "本课程为附赠课程，解锁该课程\n须完成以下条件：";
    static string introString2 = "加入星河学堂训练营";

    protected override void Init()
    {
        base.Init();
        descText = transform.Find("Animation/desText").GetComponent<Text>();
        introText = transform.Find("Animation/introText").GetComponent<Text>();
        title = transform.Find("Animation/title").GetComponent<Text>();
        closeBtn = transform.Find("Animation/imgBg/closeBtn").GetComponent<UIButtonExtension>();
        confirmBtn = transform.Find("Animation/imgBg/confirmBtn").GetComponent<UIButtonExtension>();

        closeBtn.onClick.AddListener(this.Hide);
        confirmBtn.onClick.AddListener(OnConfirmBtnClicked);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // The window parameter must be a boxed bool; unboxing null or any other type throws.
        bool isBindError = (bool)m_Param_;

        // true gives the binding-failure title and texts; false, as DIYMyWorksItem passes, gives
        // the course-unlock ones.
        title.text = isBindError ? "绑定失败" : "课程解锁";
        descText.text = isBindError ? descString : descString2;
        introText.text = isBindError ? introString : introString2;
    }

    public void OnConfirmBtnClicked()
    {
        // The mini program is opened from the callback passed to ReqConfigData, not directly on
        // the click.
        TSingleton<CommonNetRequest>.Singleton.ReqConfigData(() => ShareManeger.OpenMiniProgram(ShareManeger.MiniProgram.OLD));
    }
}
}
