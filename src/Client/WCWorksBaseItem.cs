/*
 * Base work card shared by the list and rank views. It binds a WorkInfoData to its texts and
 * images and opens the work's preview page when the cover or self image is clicked. It can also
 * send a like toggle request that updates the stored count. SetItemData is the entry point the
 * panels call, passing the work and its position, and subclasses override it to add their own
 * layout on top of UpdateUI. Init must run before SetItemData, since every field UpdateUI writes
 * is looked up there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Client;
using Client.UI;
using Client.Framework;
using SuperScrollView;

namespace Client
{
    public class WCWorksBaseItem : WObject
    {
        private UnityEngine.UI.Image image_selfImage;
        private UIButtonExtension uibuttonextension_selfImage;
        private UnityEngine.UI.Image image_courseBg;
        private UIButtonExtension image_courseBtn;
        private UnityEngine.UI.Image image_goodImage;
        private UIButtonExtension uibuttonextension_goodImage;
        private UnityEngine.UI.Image image_nogood;
        private UnityEngine.UI.Image image_good;
        public UnityEngine.UI.Text text_autherText;
        private UnityEngine.UI.Image image_levelBg;
        private UnityEngine.UI.CircleImage image_header;
        private UnityEngine.UI.Text text_LevelText;
        public UnityEngine.UI.Text text_timeText;
        public UnityEngine.UI.Text text_goodText;
        public UnityEngine.UI.Text text_courseNameText;
        public RectTransform rectTransformAnameHor;
        public RectTransform rectTransformTNameHor;
        public WorkInfoData m_worksInfoData;
        int m_index;
        private List<GameObject> indexImgArr = new List<GameObject>();

        protected override void Init()
        {
            base.Init();
            image_header = transform.Find("AnameHor/header").GetComponent<UnityEngine.UI.CircleImage>();
            image_selfImage = transform.Find("selfImage").GetComponent<UnityEngine.UI.Image>();
            uibuttonextension_selfImage = transform.Find("selfImage").GetComponent<UIButtonExtension>();
            image_courseBg = transform.Find("courseBg").GetComponent<UnityEngine.UI.Image>();
            image_courseBtn = transform.Find("courseBg").GetComponent<UIButtonExtension>();
            text_autherText = transform.Find("AnameHor/autherText").GetComponent<UnityEngine.UI.Text>();
            text_goodText = transform.Find("Zan/goodText").GetComponent<UnityEngine.UI.Text>();
            text_courseNameText = transform.Find("TNameHor/courseNameText").GetComponent<UnityEngine.UI.Text>();
            rectTransformAnameHor = transform.Find("AnameHor").GetComponent<RectTransform>();
            rectTransformTNameHor = transform.Find("TNameHor").GetComponent<RectTransform>();
            uibuttonextension_selfImage.onClick.AddListener(OnItemClickListener);
            image_courseBtn.onClick.AddListener(OnItemClickListener);
        }

        /// <summary>
        /// Builds the preview request from the configured base URL, followed by name/value pairs
        /// for the work id, a works type of "1" and the player's token. The page opens in landscape
        /// without a navigation bar.
        /// </summary>
        private void OnItemClickListener()
        {
            var pm = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            WebUrlParam urlParam = new WebUrlParam()
            {
                m_params =
            new string[]{GameData.ConfigData.BianChengApiH5WorkPreviewUrl,"workId",m_worksInfoData.workId.ToString(),"worksType","1","token", pm.playerData.UserToken },
                isProtrait = false,
                isNeedNav = false
            };
            OpenH5Page(urlParam);
        }

        /// <summary>
        /// The work and index are stored even when the work is null. The display is refreshed only
        /// for a non-null work, so a null entry leaves the old text and images visible.
        /// </summary>
        public virtual void SetItemData(WorkInfoData itemData, int index)
        {
            m_worksInfoData = itemData;
            m_index = index;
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
            // 23000 likes become 2.3, which prints without decimals as 2 followed by 万赞. Counts of
            // 10000 or fewer print in full before 赞.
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

            UITools.SetHeadImgByURL(m_worksInfoData.workImage, image_courseBg, this);
            // Both layout rows are rebuilt right after the texts change, so their sizes fit the
            // new strings in the same frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformAnameHor);
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTNameHor);
        }

        public void OnPraiseClick()
        {
            // The callback's isPraised value is stored on the work. A value of 1 means the like
            // took effect and raises the count by one; any other value lowers it.
            TSingleton<CommonNetRequest>.Singleton.ReqWorkPraise(m_worksInfoData.workId, (isPraised) =>
            {
                m_worksInfoData.isPraised = isPraised;
                if (isPraised.Equals(1))
                {
                    Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYGOODSCC));
                    m_worksInfoData.praiseCount++;
                    // After a like, the label becomes the configured like text followed by the raw
                    // count, replacing the 万赞 format that UpdateUI used.
                    text_goodText.text = string.Format("{0}{1}", TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYGOOD), Math.Max(0, m_worksInfoData.praiseCount));
                }
                else
                {
                    Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYGOODFAIL));
                    m_worksInfoData.praiseCount--;
                    // The count is clamped at zero, so undoing a like on a work with no likes
                    // shows 0, not -1.
                    if (m_worksInfoData.praiseCount < 0)
                    {
                        m_worksInfoData.praiseCount = 0;
                    }
                    text_goodText.text = string.Format("{0}{1}", TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYGOOD), m_worksInfoData.praiseCount);
                }
            });
        }
    }
}
