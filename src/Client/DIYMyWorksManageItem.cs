/*
 * Shows one work card inside a row of the my-works list and opens a web window from its change
 * button. Init finds the child widgets and wires the buttons. SetContent fills the card from a
 * work record and the tab flag. The works tab gives a red-outlined "改程序" (edit program) label; the
 * homework tab gives a green "改作业" (edit homework) label plus the homework icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Client;
using Client.Resource;
using Client.Framework;
using Client.UI;
using System;

namespace Client
{
public class DIYMyWorksManageItem : WObject
{
    private Image image_selfImageBg1;
    private Image image_selfImageBg2;
    private Image image_courseBg;
    private Image image_loadImg;
    private Image image_uploadImg;

    private Text text_courseNameText;
    private Text text_goodText;
    private Text text_dateText;

    private UIButtonExtension uibuttonextension_changeCodeBtn;
    private UIButtonExtension uibuttonextension_courseBg;
    private UIButtonExtension uibuttonextension_moreBtn;

    //改作业or改程序
    private Image homeworkImg;
    /// <summary>
    /// Its text and outline colour are switched between the works and homework cases in SetContent.
    /// </summary>
    private Text changeCodeBtnText;

    private bool isWork;
    private WorkInfoData workInfoData;

    protected override void Init()
    {
        base.Init();
        image_selfImageBg1 = transform.Find("selfImageBg1").GetComponent<Image>();

        image_selfImageBg2 = transform.Find("selfImageBg2").GetComponent<Image>();
        image_courseBg = transform.Find("courseBg").GetComponent<Image>();
        image_loadImg = transform.Find("loadImg").GetComponent<Image>();
        image_uploadImg = transform.Find("uploadImg").GetComponent<Image>();

        homeworkImg = transform.Find("changeCodeBtn/homeworkImage").GetComponent<Image>();

        text_courseNameText = transform.Find("courseNameText").GetComponent<Text>();
        text_goodText = transform.Find("goodText").GetComponent<Text>();
        text_dateText = transform.Find("dateText").GetComponent<Text>();
        changeCodeBtnText = transform.Find("changeCodeBtn/Text").GetComponent<Text>();

        uibuttonextension_changeCodeBtn = transform.Find("changeCodeBtn").GetComponent<UIButtonExtension>();
        uibuttonextension_courseBg = transform.Find("courseBg").GetComponent<UIButtonExtension>();
        uibuttonextension_moreBtn = transform.Find("moreBtn").GetComponent<UIButtonExtension>();

        uibuttonextension_changeCodeBtn.onClick.AddListener(OnChangeCodeBtnClick);
        uibuttonextension_courseBg.onClick.AddListener(OnInfoClick);
        uibuttonextension_moreBtn.onClick.AddListener(OnInfoClick);

    }

    public void SetContent(bool iswork, WorkInfoData workInfoData)
    {
        // The work and flag are stored before the null check. A null work therefore clears the
        // stored record but leaves the previous cover, name and praise text on screen.
        this.workInfoData = workInfoData;
        this.isWork = iswork;

        if (workInfoData == null) return;

        // A cover address that is not http or https falls back to the bundled default cover
        // instead of a remote load.
        if (UITools.IsURLHttpsOrHttp(workInfoData.workImage))
        {
            UITools.SetHeadImgByURL(workInfoData.workImage, image_courseBg, this, null, "ui_head_icon");
        }
        else
        {
            image_courseBg.sprite = RTexture.Singleton.LoadSprite(PathUtils.CombinePath(new string[] { "Prefabs/Textures/", "DefalutCover" }));
        }

        // The homework icon shows only on homework-tab cards, that is when isWork is false.
        homeworkImg.gameObject.SetActive(!isWork);

        changeCodeBtnText.GetComponent<Outline>().effectColor = isWork ? UITools.redEffectColor : UITools.greenEffectColor;
        changeCodeBtnText.text = isWork ? "改程序" : "改作业";
        text_courseNameText.text = workInfoData.workName;
        // The label is filled from the praise count; e.g. 12 praises gives "点赞：12".
        text_goodText.text = string.Format("点赞：{0}", workInfoData.praiseCount);
    }

    public void OnInfoClick()
    {
    }

    public void OnChangeCodeBtnClick()
    {
        PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();

        // The web window gets a parameter array of an address, a "token" key and the logged-in
        // player's token, the same layout DIYMyWorksItem uses.
        WebUrlParam param = new WebUrlParam()
        {
            m_params = new String[] { "", "token", playerSetting.playerData.UserToken },
            isProtrait = false,
        };


        UIManager.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", param);


    }
}
}
