/*
 * Detail popup for one work or course, opened with a DIYWorksInfoParam. OnShow fills the cover,
 * texts, date and publish buttons from the passed data, and also sends GetWorkInfoReq, whose reply
 * replaces workInfoData and updates the rank. The delete, publish and unpublish buttons send
 * OperateMyWorkReq with the work id, and the edit confirm sends EditMyWorkReq; each of them sets
 * hasInfoChanged. ChangeMode swaps between the read-only button area and the edit area, and takes
 * a snapshot of both input texts on entering edit mode so that cancel can restore them.
 */
using Client.Framework;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Window parameter: isWork picks the work layout (edit and delete buttons shown) or the course
    /// layout, and workInfoData supplies the displayed fields and the id used in every request.
    /// </summary>
    public class DIYWorksInfoParam
    {
        public bool isWork;
        public WorkInfoData workInfoData;
    }
    public class DIYWorksInfoPanel : Client.UI.WWindow
    {
        private UIButtonExtension closeBtn;
        private Text title;
        private Image courseBg;
        private Text timeText;
        private Text RankText;
        private Text goodText;
        private Text descName;
        private Text descInfo;
        private Image loadImg;
        private Image uploadImg;
        private InputField inputFieldName;
        private InputField inputFieldDes;
        private UIButtonExtension editBtn;
        private UIButtonExtension deleteBtn;
        private UIButtonExtension upBtn;
        private UIButtonExtension lowerBtn;
        private UIButtonExtension shareBtn;
        private UIButtonExtension cancelBtn;
        private UIButtonExtension confirmBtn;
        private GameObject manualArea;
        private GameObject editArea;

        /// <summary>
        /// Snapshot of the name and description, taken by ChangeMode(true) and written back by
        /// OnCancelBtnClick.
        /// </summary>
        private string originName = "";
        private string originDesc = "";

        private bool isWork;
        private WorkInfoData workInfoData;
        private bool hasInfoChanged = false;   //是否有作品信息发生变更
        protected override void Init()
        {
            base.Init();
            closeBtn = transform.Find("Animation/closeBtn").GetComponent<UIButtonExtension>();
            title = transform.Find("Animation/background/titlebg/title").GetComponent<Text>();
            courseBg = transform.Find("Animation/courseBg").GetComponent<Image>();
            timeText = transform.Find("Animation/courseBg/timeText").GetComponent<Text>();
            RankText = transform.Find("Animation/courseBg/RankText").GetComponent<Text>();
            goodText = transform.Find("Animation/courseBg/goodText").GetComponent<Text>();
            descName = transform.Find("Animation/background/descName").GetComponent<Text>();
            descInfo = transform.Find("Animation/background/descInfo").GetComponent<Text>();
            loadImg = transform.Find("Animation/loadImg").GetComponent<Image>();
            uploadImg = transform.Find("Animation/uploadImg").GetComponent<Image>();
            inputFieldName = transform.Find("Animation/inputFieldName").GetComponent<InputField>();
            inputFieldDes = transform.Find("Animation/inputFieldDes").GetComponent<InputField>();
            editBtn = transform.Find("Animation/editBtn").GetComponent<UIButtonExtension>();
            deleteBtn = transform.Find("Animation/manualArea/deleteBtn").GetComponent<UIButtonExtension>();
            upBtn = transform.Find("Animation/manualArea/upBtn").GetComponent<UIButtonExtension>();
            lowerBtn = transform.Find("Animation/manualArea/lowerBtn").GetComponent<UIButtonExtension>();
            shareBtn = transform.Find("Animation/manualArea/shareBtn").GetComponent<UIButtonExtension>();
            cancelBtn = transform.Find("Animation/editArea/cancelBtn").GetComponent<UIButtonExtension>();
            confirmBtn = transform.Find("Animation/editArea/confirmBtn").GetComponent<UIButtonExtension>();
            manualArea = transform.Find("Animation/manualArea").gameObject;
            editArea = transform.Find("Animation/editArea").gameObject;
            //点击事件绑定
            deleteBtn.onClick.AddListener(OnDeleteClick);
            upBtn.onClick.AddListener(OnUpClick);
            lowerBtn.onClick.AddListener(OnLowerClick);
            shareBtn.onClick.AddListener(OnShareClick);
            // The close button hides the panel directly; it asks for no confirmation and sends no
            // request.
            closeBtn.onClick.AddListener(Hide);

            cancelBtn.onClick.AddListener(OnCancelBtnClick);
            confirmBtn.onClick.AddListener(OnConfirmBtnClick);
            editBtn.onClick.AddListener(OnEditBtnClick);

        }
        protected override void OnShow()
        {
            // A direct cast, so a parameter of another type throws InvalidCastException. A null
            // parameter fails on the next line.
            DIYWorksInfoParam operateData = (DIYWorksInfoParam)m_Param_;

            isWork = operateData.isWork;
            workInfoData = operateData.workInfoData;

            // The request is asynchronous, so the fields below are first filled from the passed
            // data. On a successful reply workInfoData becomes the server's copy, and only the
            // rank text is refreshed; later button handlers then use the id from that copy.
            GetWorkInfoReq req = new GetWorkInfoReq(workInfoData.workId);
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                    return;
                
                workInfoData = req.receiver.data;
                // The rank is set only here, so until a successful reply arrives RankText keeps
                // whatever it showed last time.
                RankText.text = $"排名：{workInfoData.rank}";
            };
            NLoader.Send(req);
            

            hasInfoChanged = false;
            // Every show starts in read mode. ChangeMode(false) takes no snapshot, so the restore
            // values stay as the last edit left them.
            ChangeMode(false);

            // An http or https image address is loaded from the web. Anything else, including an
            // empty string, falls back to the local default cover sprite.
            if (UITools.IsURLHttpsOrHttp(workInfoData.workImage))
            {
                UITools.SetHeadImgByURL(workInfoData.workImage, courseBg, this, null,"ui_head_icon");
            }
            else
            {
                courseBg.sprite = TSingleton<Resource.RTexture>.Singleton.LoadSprite(PathUtils.CombinePath("Prefabs/Textures/", "DefalutCover"));
            }

            // Both branches load the same name and summary. They differ only in the placeholder,
            // the label text and whether the edit and delete buttons are visible.
            if (isWork)
            {   //作品信息
                inputFieldName.text = workInfoData.workName;
                inputFieldDes.text = workInfoData.summary;
                inputFieldDes.placeholder.GetComponent<Text>().text = "快来介绍你的作品吧～";
                editBtn.gameObject.SetActive(true);
                deleteBtn.gameObject.SetActive(true);
                descName.text = "课程名称";
                descInfo.text = "课程简介";
            }
            else
            {   //课程信息         
                inputFieldName.text = workInfoData.workName;
                inputFieldDes.text = workInfoData.summary;
                inputFieldDes.placeholder.GetComponent<Text>().text = "老师点评的内容";
                editBtn.gameObject.SetActive(false);
                deleteBtn.gameObject.SetActive(false);
                descName.text = "课程名称";
                descInfo.text = "老师点评";
            }

            goodText.text = $"点赞：{workInfoData.praiseCount}";

            // When createDate is empty, timeText is left unchanged from the previous show.
            // DateTime.Parse uses the current culture and throws on text it cannot parse.
            if (!string.IsNullOrEmpty(workInfoData.createDate))
            {
                DateTime dateTime = DateTime.Parse(workInfoData.createDate);
                timeText.text = string.Format("创作日期：{0:yyyy.M.d HH:mm}", dateTime);
            }

            // Only isPublish == 1 counts as published, which shows the unpublish button. Any other
            // value shows the upload image and the publish button.
            bool isPublish = workInfoData.isPublish == 1;
            uploadImg.gameObject.SetActive(!isPublish);
            upBtn.gameObject.SetActive(!isPublish);
            lowerBtn.gameObject.SetActive(isPublish);
        }

        public void OnDeleteClick()
        {
            DialogBoxNew.ShowWith(DIALOG_TYPE.DELETE_CONFIRM, (buttonType, param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    // Runs only after the dialog's confirm button. The panel hides only when the
                    // reply reports success, but hasInfoChanged is set at once, before any reply
                    // arrives.
                    NLoader.Send(new OperateMyWorkReq(workInfoData.workId, 2)
                    {
                    callback = (sender) =>
                    {    
                        if (!sender.recevieSuccess)
                            return;
                        this.Hide();
                    },                        
                    });

                    hasInfoChanged = true;

                }
            });
        }
        public void OnUpClick()
        {
            // Publishing asks for no confirmation. The buttons switch and the toast shows at once,
            // and no callback checks the reply.
            uploadImg.gameObject.SetActive(false);
            upBtn.gameObject.SetActive(false);
            lowerBtn.gameObject.SetActive(true);

            NLoader.Send(new OperateMyWorkReq(workInfoData.workId, 1));

            hasInfoChanged = true;
            Toast.Show("发布成功");
        }

        public void OnLowerClick()
        {
            // Unpublishing waits for the confirm button, then switches the buttons back and sends
            // the request without checking the reply.
            DialogBoxNew.ShowWith(DIALOG_TYPE.LOWER_CONFIRM, (buttonType, param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    uploadImg.gameObject.SetActive(true);
                    upBtn.gameObject.SetActive(true);
                    lowerBtn.gameObject.SetActive(false);

                    NLoader.Send(new OperateMyWorkReq(workInfoData.workId, 0));

                    hasInfoChanged = true;

                    Toast.Show("作品已下架");
                }
            });
        }

        public void OnShareClick()
        {
            // Passes the current workInfoData, which is the server's copy once GetWorkInfoReq has
            // succeeded, to the share window.
            TSingleton<Client.UI.UIManager>.Singleton.ShowWindow<DIYSharePanel>("Prefabs/UI/Main/DIYClass/DIYSharePanel", workInfoData);

        }

        private void OnEditBtnClick()
        {
            ChangeMode(true);
        }

        private void OnConfirmBtnClick()
        {
            // Edit mode is left before sending, and the fields keep the edited text whether or not
            // the request succeeds.
            ChangeMode(false);
            NLoader.Send(new EditMyWorkReq(workInfoData.workId, inputFieldName.text, inputFieldDes.text));
            hasInfoChanged = true;
        }
        private void OnCancelBtnClick()
        {
            // ChangeMode(false) leaves the snapshot alone, so the restore below still uses the
            // values taken when edit mode was entered.
            ChangeMode(false);
            //状态回退
            inputFieldName.text = originName;
            inputFieldDes.text = originDesc;
        }

        private void ChangeMode(bool editMode)
        {
            // The edit area and the read-only button area are never shown together, and the inputs
            // can be typed into only in edit mode.
            editArea.SetActive(editMode);
            manualArea.SetActive(!editMode);
            inputFieldName.interactable = editMode;
            inputFieldDes.interactable = editMode;
            if (editMode)
            {
                // The snapshot is taken on entering edit mode, so cancel returns to the text as it
                // stood at that moment.
                originName = inputFieldName.text;
                originDesc = inputFieldDes.text;
            }
        }
        protected override void OnHide()
        {
            base.OnHide();
        }
    }
}
