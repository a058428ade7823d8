/*
 * Shows a reminder pop-up for a RemindListData passed as the show parameter, with an image, an
 * optional date range and a go button whose action depends on jumpPlat. Init wires the buttons and
 * toggle under "parents". Show fills them and syncs the toggle with a "Remind" flag in
 * PlayerPrefsSystem that is kept per user, per day and per reminder, and OnChagedClick then sets
 * that flag to 1 or 0. The go button closes the window and then opens either a mini program or an
 * H5 page. Every close calls PromptManager.DoNext.
 */
using System;
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Client
{
    /// <summary>
    /// Description:课程提醒
    /// </summary>
    public class UICommonRemindPanel : WWindow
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
        private RemindListData mRemindData;
        /// <summary>
        /// These values match remindData.jumpPlat as cast in OpenWindow. 1 and 2 have a jump
        /// branch, while 3 and any unlisted number fall to default and only close the window.
        /// </summary>
        public enum JUMPPLATTYPE {
            WXMIN = 1,
            H5 = 2,
            APP = 3,
        }

        protected override void Init()
        {
            base.Init();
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
            // mRemindData must be set before the toggle changes below, because a change fires
            // OnChagedClick, which reads its id.
            mRemindData = m_Param_ as RemindListData;
            if (mRemindData == null)
                return;
            //如果设置了不在显示，缓存下标识
            if (mRemindData.remindType == 2)
            {
                // For remindType 2, the flag for today is written right away and the toggle is
                // shown checked. Setting isOn to true fires OnChagedClick(true) only if the toggle
                // was off, and that writes the same 1 again.
                DateTime now = DateTime.UtcNow;
                PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();;
                string key = StringUtils.LinkText(playerSetting.playerData.UserToken, "Remind", now.ToString("yyyyMMdd"), mRemindData.id.ToString());
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(key, 1);
                mFlagToggle.isOn = true;
            }
            else
            {
                // Any other type unchecks the toggle. If it was on, OnChagedClick(false) stores 0
                // under this reminder's key for today.
                mFlagToggle.isOn = false;
            }

            // An empty image returns here, so the date range below is not updated for this
            // reminder. A failed image load is ignored by its empty callback.
            if (string.IsNullOrEmpty(mRemindData.image))
                return;
            //图片
            TSingleton<Resource.RTexture>.Singleton.LoadFromUrl(mRemindData.image, mRawImage, (int)mRawImage.rectTransform.sizeDelta.x, (int)mRawImage.rectTransform.sizeDelta.y, this, () =>
            {
            });

            //小程序时间区间
            if (mRemindData.classStarTime == 0 || mRemindData.classEndTime == 0)
            {
                // If either value is 0 the time strip is hidden and its text cleared, for example
                // when the start is 0 and the end is set.
                mBgImage.SetActive(false);
                mTimeText.text = "";
            }
            else
            {
                mBgImage.SetActive(true);
                //时间
                if (!string.IsNullOrEmpty(mRemindData.classStarTime.ToString()))
                {
                    // The number is turned into text and parsed as a date; if that text is not a
                    // date, the time range is hidden.
                    DateTime startime;
                    DateTime endTime;
                    if (DateTime.TryParse(mRemindData.classStarTime.ToString(), out startime) && DateTime.TryParse(mRemindData.classEndTime.ToString(), out endTime))
                        mTimeText.text = StringUtils.LinkText(startime.ToString("yyyy/MM/dd"), "-", endTime.ToString("yyyy/MM/dd"));
                    else
                    {
                        mBgImage.SetActive(false);
                        mTimeText.text = "";
                    }
                }
            }
          
        }

        /// <summary>
        /// 是否勾选
        /// </summary>
        /// <param name="isSelect"></param>
        public void OnChagedClick(bool isSelect)
        {
            // Both branches build the same key as Show, made of the user token, "Remind", today's
            // UTC date as yyyyMMdd and the reminder id. Checking stores 1 and unchecking stores 0,
            // so the choice holds only for the current UTC day.
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            if (isSelect)
            {
                DateTime now = DateTime.UtcNow;
                string key = StringUtils.LinkText(playerSetting.playerData.UserToken, "Remind", now.ToString("yyyyMMdd"), mRemindData.id.ToString());
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(key, 1);
            }
            else
            {
                DateTime now = DateTime.UtcNow;
                string key = StringUtils.LinkText(playerSetting.playerData.UserToken, "Remind", now.ToString("yyyyMMdd"), mRemindData.id.ToString());
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt(key, 0);
            }
        }
        
        /// <summary>
        /// 打开弹窗
        /// </summary>
        public void OpenWindow()
        {
            // Closing may show the next queued reminder in this panel, so this one's data is kept first.
            RemindListData remindData = mRemindData;
            ToBack();
            // The saved copy is used from here on. For the mini program branch, both jumpUrl and
            // littleAppUserName must be non-empty, or an error is logged and nothing opens.
            switch ((JUMPPLATTYPE)remindData.jumpPlat)
            {
                case JUMPPLATTYPE.WXMIN:    //小程序跳转
                    if (string.IsNullOrEmpty(remindData.jumpUrl))
                    {
                        LogManager.LogError("缺少 微信小程序 path");
                        return;
                    }
                    if (string.IsNullOrEmpty(remindData.littleAppUserName))
                    {
                        LogManager.LogError("缺少 微信小程序 UserName");
                        return;
                    }
                    ShareManeger.OpenMiniProgram(remindData.littleAppUserName, remindData.jumpUrl);
                    break;
                case JUMPPLATTYPE.H5:       //h5跳转
                    {
                        //打开h5
                        PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();                        
                        // The array holds the jump URL, the literal "token" and the player's
                        // token, in that order. The page is set to non-portrait, with
                        // isExitNeedPlayAudio on.
                        WebUrlParam webParam = new WebUrlParam { m_params = new[] { remindData.jumpUrl, "token", playerSetting.playerData.UserToken },isProtrait= false ,isExitNeedPlayAudio = true };
                        OpenH5Page(webParam);
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnItemClickCallBack()
        {
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
        }

        /// <summary>
        /// 关闭弹窗
        /// </summary>
        public override void ToBack()
        {
            // Every close runs DoNext after the base close, whether it comes from the exit button
            // or from OpenWindow.
            base.ToBack();
            TSingleton<PromptManager>.Singleton.DoNext();
        }
    }
}
