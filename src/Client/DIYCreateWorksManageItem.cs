/*
 * Displays and operates one entry in the DIY works management list. Init looks up child images,
 * texts and buttons by path. SetContent stores the owning panel and record, rebinds the five
 * button listeners, loads the cover image and picks the visible buttons and draft label from
 * status and showState. The click handlers read the stored record: take-down and delete send
 * OperateMyWorkReq with codes 0 and 2, publish opens a release settings window, and edit or cover
 * clicks open an H5 page carrying the workId and user token. After a successful change the item
 * asks the parent panel to refresh and hides itself.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client
{
    public class DIYCreateWorksManageItem : WObject
    {
        private Image image_selfImageBg1;
        //自制图标
        private Image image_selfImageBg2;

        //课程背景框
        private Image image_courseBg;

        private Image image_loadImg;
        private Image image_uploadImg;

        private Text text_courseNameText;
        private Text text_goodText;
        private Text text_dateText;
        private Text text_draftText;

        //编辑按钮
        private UIButtonExtension uibuttonextension_changeCodeBtn;

        //发布按钮（上架）
        private UIButtonExtension uibuttonextension_publishBtn;

        //下架
        private UIButtonExtension uibuttonextension_downBtn;

        //删除
        private UIButtonExtension uibuttonextension_deleteBtn;
        private UIButtonExtension uibuttonextension_courseBg;


        private UIButtonExtension uibuttonextension_moreBtn;
        private Image homeworkImg;

        private Text changeCodeBtnText;

        private DIYCreateWorksPanel parentPanel;
        private CreateWorkListData workInfoData;
        /// <summary>
        /// Channels are converted from the 0–255 range to 0–1, so 145f/255f is about 0.569. This
        /// color is applied to the edit and delete labels when showState is 0.
        /// </summary>
        private Color selectColor = new Color(145f/255f, 163f/255f, 179f/255f);
        /// <summary>
        /// This color is applied to the edit and delete labels when showState is non-zero.
        /// </summary>
        private Color unSelectColor = new Color(183f/255f, 200f/255f, 210 / 255f);

        protected override void Init()
        {
            base.Init();

            // Paths are relative to this item's transform. If a child is missing, Find returns
            // null and the GetComponent call throws.
            image_selfImageBg1 = transform.Find("selfImageBg1").GetComponent<Image>();
        
            image_courseBg = transform.Find("courseBg").GetComponent<Image>();

            text_courseNameText = transform.Find("courseNameText").GetComponent<Text>();

            text_dateText = transform.Find("dateText").GetComponent<Text>();

            text_draftText = transform.Find("draft").GetComponent<Text>();

            // The same courseBg object provides both the cover Image and a button, so a click on
            // the cover image runs OnIconClick.
            uibuttonextension_courseBg = transform.Find("courseBg").GetComponent<UIButtonExtension>();
            uibuttonextension_changeCodeBtn = transform.Find("BtnPanel/editBtn").GetComponent<UIButtonExtension>();
            uibuttonextension_publishBtn = transform.Find("BtnPanel/publishBtn").GetComponent<UIButtonExtension>();
            uibuttonextension_downBtn = transform.Find("BtnPanel/downBtn").GetComponent<UIButtonExtension>();
            uibuttonextension_deleteBtn = transform.Find("BtnPanel/deleteBtn").GetComponent<UIButtonExtension>();
        }
        /// <summary>
        /// 设置课程列表item内容
        /// </summary>
        public void SetContent(DIYCreateWorksPanel panel, CreateWorkListData workInfoData)
        {
            // If there is no panel, no record, or the item is inactive in the hierarchy, nothing
            // is updated and the previous record stays stored. Callers must therefore activate the
            // item before calling this.
            if(panel==null)
            {
                return;
            }
            if (workInfoData == null)
            {
                return;
            }
            if (!activeInHierarchy)
            {
                return;
            }
            parentPanel = panel;
            this.workInfoData = workInfoData;
            // Listeners are cleared before being re-added so that reusing this item for another
            // record does not stack handlers. Each click then fires exactly once.
            uibuttonextension_changeCodeBtn.onClick.RemoveAllListeners();
            uibuttonextension_publishBtn.onClick.RemoveAllListeners();
            uibuttonextension_deleteBtn.onClick.RemoveAllListeners();
            uibuttonextension_downBtn.onClick.RemoveAllListeners();
            uibuttonextension_courseBg.onClick.RemoveAllListeners();
            uibuttonextension_changeCodeBtn.onClick.AddListener(OnChangeCodeBtnClick);
            uibuttonextension_publishBtn.onClick.AddListener(OnPublishClick);
            uibuttonextension_deleteBtn.onClick.AddListener(OnDeleteClick);
            uibuttonextension_downBtn.onClick.AddListener(OnDownClick);
            uibuttonextension_courseBg.onClick.AddListener(OnIconClick);
            if (workInfoData == null)
            { return; }
            if (!string.IsNullOrEmpty(workInfoData.workImage))
            {
                // The "!img160" segment is removed from the URL before the image is loaded into
                // the cover Image.
                UITools.SetHeadImgByURL(workInfoData.workImage.Replace("!img160", ""), image_courseBg, this, null, "ui_head_icon");
            }

            text_courseNameText.text = workInfoData.workName;
            text_dateText.text = workInfoData.updateTime;
            var uibuttonextension_changeCodeBtnImage = transform.Find("BtnPanel/editBtn/Image").GetComponent<Image>();
            var uibuttonextension_changeCodeBtnText = transform.Find("BtnPanel/editBtn/Text").GetComponent<Text>();


            var uibuttonextension_deleteBtnImage = transform.Find("BtnPanel/deleteBtn/Image").GetComponent<Image>();
            var uibuttonextension_deleteBtnText = transform.Find("BtnPanel/deleteBtn/Text").GetComponent<Text>();
            // With status 1 and showState 0, publish, edit and delete are visible. With status 1
            // and any other showState, take-down, edit and delete are visible. Any other status
            // shows the draft label together with edit and delete only.
            if (workInfoData.status == 1)
            {
                text_draftText.gameObject.SetActive(false);
                if (workInfoData.showState == 0)
                {
                    uibuttonextension_publishBtn.gameObject.SetActive(true);
                    uibuttonextension_changeCodeBtn.gameObject.SetActive(true);
                    uibuttonextension_deleteBtn.gameObject.SetActive(true);
                    uibuttonextension_downBtn.gameObject.SetActive(false);
                    // Label colors are set only in the status 1 branches. A draft record keeps
                    // whatever color an earlier record left on this reused item.
                    uibuttonextension_changeCodeBtnText.color = selectColor;
                    uibuttonextension_deleteBtnText.color = selectColor;


                }
                else
                {
                    uibuttonextension_downBtn.gameObject.SetActive(true);
                    uibuttonextension_changeCodeBtn.gameObject.SetActive(true);
                    uibuttonextension_deleteBtn.gameObject.SetActive(true);
                    uibuttonextension_publishBtn.gameObject.SetActive(false);
                    uibuttonextension_changeCodeBtnText.color = unSelectColor;
                    uibuttonextension_deleteBtnText.color = unSelectColor;

                }
            }
            else
            {
                text_draftText.gameObject.SetActive(true);
                uibuttonextension_changeCodeBtn.gameObject.SetActive(true);
                uibuttonextension_deleteBtn.gameObject.SetActive(true);
                uibuttonextension_publishBtn.gameObject.SetActive(false);
                uibuttonextension_downBtn.gameObject.SetActive(false);

            }

        }
        public void OnDownClick()
        {
            // Operation code 0 takes the work down. On failure a toast is shown and the item stays
            // as it is; on success the panel refreshes and this item hides.
            NLoader.Send(new OperateMyWorkReq(workInfoData.workId, 0) { callback = (NHSender sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    Toast.Show("下架失败");
                    return;
                }
                Toast.Show("下架成功");
                parentPanel.OnDataChanged();
                Hide();

            } });
        }
        /// <summary>
        /// 删除作品
        /// </summary>
        public void OnDeleteClick()
        {
            // SetContent shows the delete button even while a work is listed, so this check is
            // what requires a take-down before deletion.
            if(workInfoData.showState == 1)
            {
                Toast.Show("下架后再删除");
                return;
            }
            // The delete request is sent only from the dialog's DeleteCallback. Cancelling the
            // dialog sends nothing.
            TSingleton<UIManager>.Singleton.ShowWindow<DIYDialogBox>("Prefabs/UI/Main/DIYClass/DIYDialogBox",new DIYDialogBoxParam()
            {
                DeleteCallback = () =>
                {
                    // Operation code 2 deletes the work. On failure it returns silently, with no
                    // toast and no refresh.
                    NLoader.Send(new OperateMyWorkReq(workInfoData.workId, 2) { callback = (NHSender sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }
                        parentPanel.OnDataChanged();
                        Hide();
                    } });

                }

            });


        }
        /// <summary>
        /// 发布作品
        /// </summary>
        public void OnPublishClick()
        {
            // The workId is passed as a string. After release, the callback refreshes the panel,
            // hides this item and opens the preview page with worksType "1".
            TSingleton<UIManager>.Singleton.ShowWindow<DIYWorkReleaseSettingPanel>("Prefabs/UI/Main/DIYClass/DIYWorkReleaseSettingPanel", new WorkReleaseSetting()
            {
                WorkId = workInfoData.workId.ToString(),
                ReleaseCallBack = () =>
                {
                    parentPanel.OnDataChanged();
                    Hide();
                    PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                    // m_params is laid out as a base URL followed by name/value pairs for workId,
                    // worksType and the user's token.
                    WebUrlParam webUrlParam = new WebUrlParam()
                    {
                        m_params = new string[]{ GameData.ConfigData.BianChengApiH5WorkPreviewUrl, "workId", workInfoData.workId.ToString(), "worksType", "1", "token", playerSetting.playerData.UserToken },
                        isProtrait = false,
                        isNeedNav=false
                    };
                    OpenH5Page(webUrlParam);

                }

            });
        }
        /// <summary>
        /// 编辑按钮
        /// </summary>
        public void OnChangeCodeBtnClick()
        {
            // As with delete, the edit button stays visible while a work is listed, and this check
            // blocks editing until it is taken down.
            if (workInfoData.showState == 1)
            {
                Toast.Show("下架后再编辑");
                return;
            }
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            // Uses the IDE URL with worksType "2", unlike the preview URL with "1" used after
            // publishing.
            WebUrlParam webUrlParam = new WebUrlParam()
            {
                m_params = new string[] { GameData.ConfigData.BianChengApiH5IdeUrl, "workId", workInfoData.workId.ToString(), "worksType", "2", "token", playerSetting.playerData.UserToken },

                isProtrait = false,
                isNeedNav=false
            };
            OpenH5Page(webUrlParam);
            
        }
        /// <summary>
        /// 图标点击
        /// </summary>
        public void OnIconClick()
        {
            // For a published work (status 1): if it is not yet listed, a toast is shown and
            // nothing opens; if it is listed, the preview page opens. Any other status falls
            // through to the IDE page below. That path has no showState check, unlike
            // OnChangeCodeBtnClick.
            if (workInfoData.status == 1)
            {
                if (workInfoData.showState == 0)
                {
                    Toast.Show("请先发布作品");
                    return;
                }
                PlayerSetting first = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                WebUrlParam firstWebUrlParam = new WebUrlParam()
                {
                    m_params = new string[]{GameData.ConfigData.BianChengApiH5WorkPreviewUrl, "workId", workInfoData.workId.ToString(), "worksType", "1", "token", first.playerData.UserToken },
                    isProtrait = false,
                    isNeedNav = false
                };
                OpenH5Page(firstWebUrlParam);
                return ;
            }
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            WebUrlParam webUrlParam = new WebUrlParam()
            {
                m_params = new string[] { GameData.ConfigData.BianChengApiH5IdeUrl, "workId", workInfoData.workId.ToString(), "worksType", "2", "token", playerSetting.playerData.UserToken },
                isProtrait = false,
                isNeedNav = false
            };
            OpenH5Page(webUrlParam);
        }

    }
}
