/*
 * One cell of the works grid. SetItemData stores a WorkListData record and, when the object is
 * active, UpdateUI fills in the section name, date, draft marker and cover image. Negative workId
 * values mark placeholder cells built by the works panel. The click handler set up in Init reads
 * the stored record at click time, so it acts on the latest record. Real works open an embedded
 * web page with the player's token: a preview for finished works and the editor for drafts.
 */
using Client.Framework;
using Client.UI;
using SuperScrollView;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Client
{
    public class DIYClassinItem : WObject
    {
        Image image_courseBg;
        UIButtonExtension uibuttonextension_image_levelBg;
        Image image_draftBg;
        public Text text_timeText;
        public Text text_startTime;
        public Text text_courseNameText;
        public WorkListData m_worksInfoData;
        int m_index;
        protected override void Init()
        {
            base.Init();
            image_courseBg = transform.Find("courseBg").GetComponent<Image>();
            uibuttonextension_image_levelBg = transform.Find("selfImageBg").GetComponent<UIButtonExtension>();
            image_draftBg = transform.Find("draft").GetComponent<Image>();
            text_courseNameText = transform.Find("courseNameText").GetComponent<Text>();
            text_timeText = transform.Find("dateText").GetComponent<Text>();
            // The player settings are fetched once here; the click closure reads the token from
            // them at click time.
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            uibuttonextension_image_levelBg.onClick.RemoveAllListeners();
            UITools.AddListenerAndVoice(uibuttonextension_image_levelBg, () =>
            {
                int workId = m_worksInfoData.workId;
                // -3, -4 and -2 are the placeholders for a lesson that has not started, a course
                // that was not bought and a section with no homework. Each only shows a toast. Any
                // other id opens a web page.
                switch (workId)
                {
                    case -3:
                        Toast.Show("开课时间未到，请耐心等待！");
                        break;
                    case -4:
                        Toast.Show("尚未获得此课程，请购买课程！");
                        break;
                    case -2:
                        Toast.Show("作业还未完成呦，快去完成作业吧！");
                        break;
                    default:
                        WebUrlParam webUrlParam = null;
                        // workStatus 0 is a draft, the same value UpdateUI marks with the draft
                        // image, so it reopens the editor by sectionId. Any other status opens the
                        // preview by workId.
                        if (m_worksInfoData.workStatus != 0)
                        {
                            // m_params holds the base URL followed by name/value pairs, three
                            // pairs here for seven strings in total. The page opens landscape
                            // without a navigation bar.
                            webUrlParam = new WebUrlParam()
                            {
                                m_params = new string[7] {GameData.ConfigData.BianChengApiH5WorkPreviewUrl, "workId", m_worksInfoData.workId.ToString(),
                              "worksType","1", "token", playerSetting.playerData.UserToken},
                                isProtrait = false,
                                isNeedNav = false
                            };
                        }
                        else
                        {
                            webUrlParam = new WebUrlParam()
                            {
                                m_params = new string[7] {GameData.ConfigData.BianChengApiH5IdeUrl, "sectionId", m_worksInfoData.sectionId.ToString(),
                              "worksType","1", "token", playerSetting.playerData.UserToken},
                                isProtrait = false,
                                isNeedNav = false
                            };
                        }
                        if (webUrlParam != null)
                        {
                            OpenH5Page(webUrlParam);
                        }
                        break;
                }
            });
        }

        public virtual void SetItemData(WorkListData itemData, int index)
        {
            m_worksInfoData = itemData;
            m_index = index;
            // A null record is stored, but UpdateUI is skipped, so the labels keep showing the
            // previous record.
            if (m_worksInfoData == null) return;
            // When the object is inactive nothing is drawn now, and UpdateUI must be called later
            // for the cell to show this record.
            if (activeInHierarchy)
            {
                UpdateUI();
            }


        }
        public void UpdateUI()
        {
            if (string.IsNullOrEmpty(m_worksInfoData.sectionName))
            {
                text_courseNameText.text = "";
            }
            else
            {
                text_courseNameText.text = m_worksInfoData.sectionName;
            }
            // The draft mark appears only for workStatus 0. Placeholders carry -1, so they never
            // show it.
            image_draftBg.gameObject.SetActive(m_worksInfoData.workStatus == 0);
            text_timeText.text = m_worksInfoData.updateTime;
            // For the not-started placeholder, updateTime holds the lesson start time copied in by
            // the works panel. It is rewritten as year/month/day with a 24-hour time.
            // DateTime.Parse throws if the string is not a date the current culture can read.
            if (m_worksInfoData.workId == -3)
            {
                text_startTime = transform.Find("startTime").GetComponent<Text>();
                if (!string.IsNullOrEmpty(m_worksInfoData.updateTime))
                {
                    DateTime dt = DateTime.Parse(m_worksInfoData.updateTime);
                    if (text_startTime != null)
                    {
                        text_startTime.text = string.Format("{0:yyyy/M/d HH:mm}", dt); ;
                    }
                }
            }
            // Only real works with an image URL load a cover. The "!img160" part is removed from
            // the URL before loading, and placeholders keep the prefab's image.
            if (m_worksInfoData.workId >= 0 && !string.IsNullOrEmpty(m_worksInfoData.workImage))
            {
                UITools.SetHeadImgByURL(m_worksInfoData.workImage.Replace("!img160", ""), image_courseBg, this, null, "ui_head_icon");
            }
        }
    }
}
