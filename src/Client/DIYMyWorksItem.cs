/*
 * Shows one course card in the course grid and opens the course's web pages when its buttons are
 * clicked. Init finds the child widgets by path and wires both buttons once. SetContent must then
 * be given a course before any click, because both click handlers read the stored course. Special
 * courses (isSpecial == 1) get the camp image, the red badge and a red button outline. When such a
 * course is unpaid, the create button leads to the pay introduction window instead of the web
 * page.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using System;
using Client.Resource;
using Client.UI;
using Client;

namespace Client
{
public class DIYMyWorksItem : WObject
{
    private Image courseBg;
    private Image campImg;
    private Image redBtnImg;
    private Text courseNameText;
    private Text createBtnText;
    private UIButtonExtension previewBtn;
    private UIButtonExtension createBtn;
    private bool isPay;
    private CourseListData courseInfoData;

    protected override void Init() {
        base.Init();
        courseBg = transform.Find("courseBg").GetComponent<Image>();
        campImg = transform.Find("campImg").GetComponent<Image>();
        redBtnImg = transform.Find("redBtnImg").GetComponent<Image>();
        courseNameText = transform.Find("courseNameText").GetComponent<Text>();
        createBtnText = transform.Find("createBtn/Text").GetComponent<Text>();
        previewBtn = transform.Find("previewBtn").GetComponent<UIButtonExtension>();
        createBtn = transform.Find("createBtn").GetComponent<UIButtonExtension>();
        previewBtn.onClick.AddListener(OnPreviewClick);
        createBtn.onClick.AddListener(OnCreateClick);
    }
    public void SetContent(CourseListData courseInfoData,bool isPay)
    {
        // A null course leaves the card, its stored course and its payment flag exactly as they
        // were.
        if (courseInfoData == null) return;
        this.isPay = isPay;
        this.courseInfoData = courseInfoData;
        courseNameText.text = courseInfoData.courseName;

        // Only an http or https address is loaded remotely; any other value falls back to the
        // bundled default cover sprite.
        if (UITools.IsURLHttpsOrHttp(courseInfoData.courseImage))
        {
            UITools.SetHeadImgByURL(courseInfoData.courseImage, courseBg, this, null, "ui_head_icon");
        }
        else
        {
            courseBg.sprite = RTexture.Singleton.LoadSprite(PathUtils.CombinePath(new string[] { "Prefabs/Textures/", "DefalutCover" }));
        }

        // One flag drives the camp image, the badge, the outline colour and the click audio type
        // below.
        var isSpecial = courseInfoData.isSpecial == 1;

        campImg.gameObject.SetActive(isSpecial);
        redBtnImg.gameObject.SetActive(isSpecial);
        createBtnText.GetComponent<Outline>().effectColor = isSpecial ? UITools.redEffectColor : UITools.greenEffectColor;
        // Special and unpaid is the same case that OnCreateClick sends to the pay window, so that
        // case gets the NULL audio type and every other case gets NULL2.
        createBtn.clickAuidoType = isSpecial && !isPay ? AUDIO_TYPE.NULL : AUDIO_TYPE.NULL2;
    }

    public void OnCreateClick()
    {
        // The false argument reaches DIYPayIntroPanel as its window parameter, where it selects
        // the course-unlock wording rather than the binding-failure wording.
        if(courseInfoData.isSpecial == 1 && !isPay)
        {
            UIManager.Singleton.ShowWindow<DIYPayIntroPanel>("Prefabs/UI/Main/DIYClass/DIYPayIntroPanel", false);
            return;
        }

        PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();

        // The web window gets a parameter array of the course's create address, then a "token" key
        // and the logged-in player's token.
        WebUrlParam param = new WebUrlParam()
        {
            m_params = new String[] { courseInfoData.courseCreateUrl, "token", playerSetting.playerData.UserToken },
            isProtrait = false,
        };

        UIManager.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", param);
    }

    /// <summary>
    /// Preview has no payment check, so the preview page opens for special courses as well.
    /// </summary>
    public void OnPreviewClick()
    {
        PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();
        WebUrlParam param = new WebUrlParam()
        {
            m_params = new String[] { courseInfoData.coursePreviewUrl, "token", playerSetting.playerData.UserToken },
            isProtrait = false,
        };

        UIManager.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", param);
    }


}
}
