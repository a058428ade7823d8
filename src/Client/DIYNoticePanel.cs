/*
 * Shows a fixed text listing how points are earned. The close and confirm buttons both just hide
 * the window. Init sets the text once, so the window keeps no state between showings.
 */
using Client.Framework;
using Client.UI;
using UnityEngine.UI;
using UnityEngine.Events;
using Client;
using UnityEngine;

namespace Client
{
public class DIYNoticePanel : WWindow
{
    public Text descText;
    public UIButtonExtension closeBtn;
    public UIButtonExtension confirmBtn;

    /// <summary>
    /// Rich text: the color tags tint the two named items when the Text component renders them.
    /// </summary>
    static string descString = "1.每获得1个点赞+1分\n2.每发布1个作品+2分\n3.每通过<color=#ff877Bff>星河学堂APP</color>1个关卡+1分\n4.加入<color=#ff877Bff>星河学堂训练营</color>+50分";

    protected override void Init()
    {
        base.Init();
        descText = transform.Find("Animation/desText").GetComponent<Text>();
        descText.text = descString;
        closeBtn = transform.Find("Animation/imgBg/closeBtn").GetComponent<UIButtonExtension>();
        confirmBtn = transform.Find("Animation/imgBg/confirmBtn").GetComponent<UIButtonExtension>();

        closeBtn.onClick.AddListener(this.Hide);
        confirmBtn.onClick.AddListener(this.Hide);
    }
}
}
