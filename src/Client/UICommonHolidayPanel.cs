/*
 * Shows a pop-up for a GetConfData passed as the show parameter, with a background loaded from a
 * URL and a start-to-end date range. Init finds the children under "parents" and wires the go
 * button, exit button and toggle, so it must run before Show reads those fields. The go button
 * closes the window, then requests the lesson's section list and opens the video panel with the
 * reply. Checking the toggle stores a flag in PlayerPrefsSystem for the user, the day and the
 * lesson, and every close calls PromptManager.DoNext.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using System;

namespace Client
{
    /// <summary>
    /// Description:假日通用弹窗
    /// </summary>
    public class UICommonHolidayPanel : WWindow
    {
        /// <summary>
        /// 主题
        /// </summary>
        private Transform mPrarent;
        /// <summary>
        /// 主题图片
        /// </summary>
        [SerializeField] private RawImage mRawImage;
        /// <summary>
        /// 时间子节点
        /// </summary>
        [SerializeField] private GameObject mBgImage;
        /// <summary>
        /// 时间
        /// </summary>
        [SerializeField] private Text mTimeText;
        /// <summary>
        /// 屏幕遮罩
        /// </summary>
        private Image mMaskImgage;
        /// <summary>
        /// 前往课程按钮
        /// </summary>
        private UIButtonExtension mGOBtn;
        /// <summary>
        /// 退出
        /// </summary>
        private UIButtonExtension mExitBtn;
        private Toggle mFlagToggle;
        private GetConfData mConfData;

        protected override void Init()
        {
            base.Init();
            // All lookups below are relative to "parents", so the prefab must have each named
            // child under that node.
            mPrarent = transform.Find("parents");
            mRawImage = mPrarent.Find("RawImage").GetComponent<RawImage>();
            mBgImage = mPrarent.Find("bgtime").gameObject;
            mTimeText = mPrarent.Find("time").GetComponent<Text>();
            mMaskImgage = mPrarent.Find("mask").GetComponent<Image>();
            mGOBtn = mPrarent.Find("GoButtonEx").GetComponent<UIButtonExtension>();
            mExitBtn = mPrarent.Find("ExitButtonEx").GetComponent<UIButtonExtension>();
            mFlagToggle = mPrarent.Find("flagToggle").GetComponent<Toggle>();

            //按钮监听
            mGOBtn.onClick.AddListener(OpenWindow);
            mExitBtn.onClick.AddListener(ToBack);
            mFlagToggle.onValueChanged.AddListener(OnChagedClick);
        }

        /// <summary>
        /// 显示
        /// </summary>
        public override void Show()
        {
            base.Show();
            if (m_Param_ == null)
                return;
            // A parameter of any other type becomes null here, and the window stays shown with
            // nothing filled in.
            mConfData = m_Param_ as GetConfData;
            if (mConfData == null)
                return;
            // Resetting the toggle fires OnChagedClick(false) only if it was on, and that branch
            // writes nothing in this panel.
            mFlagToggle.isOn = false;
            if (string.IsNullOrEmpty(mConfData.backgroundImage))
                return;

            //背景
            string url = mConfData.backgroundImage.Replace(".png", "@u3d.png");
            TSingleton<Resource.RTexture>.Singleton.LoadFromUrl(url, mRawImage, (int)mRawImage.rectTransform.sizeDelta.x, (int)mRawImage.rectTransform.sizeDelta.y, this, () =>
            {
                LogUtils.Log("下载失败 " + url);
                TSingleton<Resource.RTexture>.Singleton.LoadFromUrl(mConfData.backgroundImage, mRawImage, (int)mRawImage.rectTransform.sizeDelta.x, (int)mRawImage.rectTransform.sizeDelta.y, this, () => { });
            });

            //时间
            if (!string.IsNullOrEmpty(mConfData.startTime))
            {
                // Both strings go through DateTime.Parse and are shown as yyyy/MM/dd joined by
                // "-". An empty backgroundImage returns earlier, so the date text is then left as
                // it was.
                DateTime startime = DateTime.Parse(mConfData.startTime);
                DateTime endTime = DateTime.Parse(mConfData.endTime);
                mTimeText.text = StringUtils.LinkText(startime.ToString("yyyy/MM/dd"), "-", endTime.ToString("yyyy/MM/dd"));
            }
        }

        /// <summary>
        /// 是否勾选
        /// </summary>
        /// <param name="isSelect"></param>
        public void OnChagedClick(bool isSelect)
        {
            if (isSelect)
            {
                // The key joins the user token, today's UTC date as yyyyMMdd and the lesson id, so
                // the flag covers one user, one lesson and one UTC day. Unchecking writes nothing,
                // so a stored 1 stays for that day.
                DateTime now = DateTime.UtcNow;
                PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>(); ;
                string key = StringUtils.LinkText(playerSetting.playerData.UserToken, now.ToString("yyyyMMdd"), mConfData.lessonId.ToString());
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(key, 1);
            }
        }

        /// <summary>
        /// 打开弹窗
        /// </summary>
        public void OpenWindow()
        {
            // Closing first also runs PromptManager.DoNext.
            ToBack();
            TSingleton<CommonNetRequest>.Singleton.ReqGetSectionList(mConfData.lessonId, (data) =>
            {
                // The sections and lesson name from the reply are wrapped with the HOLIDAY video
                // type. Background music is stopped before the video panel opens with that data.
                SingleLessonCallBackData LessonData = new SingleLessonCallBackData();
                LessonData.LessonSectionDatas = data.sections;
                LessonData.LessonName = data.lessonName;
                LessonData.LESSONVIDEOTYPE = LESSONVIDEOTYPE.HOLIDAY;
                LessonData.IsNeedPlayAudio = true;
                SingletonMono<AudioManager>.Singleton.StopAllBgm();
                TSingleton<UIManager>.Singleton.ShowWindow<UIVideoPanel>("Prefabs/UI/Main/UIVideoPanel", LessonData);
            });
        }
      
        /// <summary>
        /// 关闭弹窗
        /// </summary>
        public override void ToBack()
        {
            base.ToBack();
            TSingleton<PromptManager>.Singleton.DoNext();
        }
    }
}
