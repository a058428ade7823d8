/*
 * Single work card that shows a work's name, author, avatar, cover image and like count. Clicking
 * the cover or the self image opens the work's preview page in a web view. SetItemData stores the
 * work and refreshes the UI only when the work is non-null. Init must have run first, because
 * UpdateUI writes to the components Init looks up. Background music stops while the page is open,
 * and the main theme restarts when the page closes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Client;
using Client.UI;
using Client.Framework;

namespace Client
{
    public class WCNewWorksBaseItem : WObject
    {
        private UIButtonExtension uibuttonextension_selfImage;
        private UIButtonExtension image_courseBtn;
        private UnityEngine.UI.Image image_courseBg;
        public UnityEngine.UI.Text text_autherText;
        private UnityEngine.UI.CircleImage image_header;
        public UnityEngine.UI.Text text_timeText;
        public UnityEngine.UI.Text text_goodText;
        public UnityEngine.UI.Text text_courseNameText;
        public RectTransform rectTransformAnameHor;
        public RectTransform rectTransformTNameHor;
        public WorkInfoData m_worksInfoData;

        protected override void Init()
        {
            base.Init();
            image_header = transform.Find("AnameHor/header").GetComponent<UnityEngine.UI.CircleImage>();
            uibuttonextension_selfImage = transform.Find("selfImage").GetComponent<UIButtonExtension>();
            image_courseBg = transform.Find("courseBg").GetComponent<UnityEngine.UI.Image>();
            image_courseBtn = transform.Find("courseBg").GetComponent<UIButtonExtension>();
            text_autherText = transform.Find("AnameHor/autherText").GetComponent<UnityEngine.UI.Text>();
            text_goodText = transform.Find("Zan/goodText").GetComponent<UnityEngine.UI.Text>();
            text_courseNameText = transform.Find("TNameHor/courseNameText").GetComponent<UnityEngine.UI.Text>();
            rectTransformAnameHor = transform.Find("AnameHor").GetComponent<RectTransform>();
            rectTransformTNameHor = transform.Find("TNameHor").GetComponent<RectTransform>();
            image_courseBtn.onClick.AddListener(OnItemClickListener);
            uibuttonextension_selfImage.onClick.AddListener(OnItemClickListener);
        }

        /// <summary>
        /// The m_params array holds the preview base URL followed by name/value pairs for workId,
        /// worksType and token. The page opens in landscape with no navigation bar, and
        /// CloseCallBack restores the music.
        /// </summary>
        private void OnItemClickListener()
        {
            var pm = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            WebUrlParam urlParam = new WebUrlParam()
            {
                m_params =
            new string[]{GameData.ConfigData.BianChengApiH5WorkPreviewUrl,"workId", m_worksInfoData.workId.ToString(),"worksType","1","token",pm.playerData.UserToken},
                isProtrait = false, isNeedNav = false, CloseCallBack = OnItemClickCallBack
            };
            // Music is stopped before the page opens so it does not play under the web view;
            // OnItemClickCallBack restarts it when the page closes.
            SingletonMono<AudioManager>.Singleton.StopAllBgm(false);
            OpenH5Page(urlParam);
        }

        private void OnItemClickCallBack()
        {
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
        }
        public virtual void SetItemData(WorkInfoData itemData)
        {
            m_worksInfoData = itemData;
            if (m_worksInfoData == null)
            {
                return;
            }
            UpdateUI();
        }


        public void UpdateUI()
        {
            text_courseNameText.text = string.Format(" {0} ", UITools.CutUotStr(m_worksInfoData.workName, 6));

            text_autherText.text = string.Format("{0} ", UITools.CutUotStr(m_worksInfoData.authorName, 6));
            // Counts above 10000 are shown in units of ten thousand with no decimals: 15000 gives
            // 1.5, formatted as 2 with the 万赞 suffix. Exactly 10000 falls to the plain branch and
            // shows as 10000赞.
            if (m_worksInfoData.praiseCount > 10000)
            {
                float praiseInTenThousands = m_worksInfoData.praiseCount / 10000f;
                text_goodText.text = string.Format("{0:0}{1}", praiseInTenThousands, "万赞");
            }
            else
            {
                text_goodText.text = string.Format("{0}{1}", m_worksInfoData.praiseCount, "赞");
            }
            UITools.SetCircleHeadImgByURL((m_worksInfoData.headPhoto), image_header, this);
            // The cover is loaded only when a URL exists, and any "!img160" text is removed from
            // it first.
            if (!string.IsNullOrEmpty(m_worksInfoData.workImage))
            {
                UITools.SetHeadImgByURL(m_worksInfoData.workImage.Replace("!img160", ""), image_courseBg, this);
            }
            // Only the author row is rebuilt here, so its layout follows the new author text in
            // the same frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformAnameHor);
        }
    }
}
