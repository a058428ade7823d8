/*
 * Shows share options for one work. When shown, it reads the work info passed as the window
 * parameter and builds a display name, a moments title and a share link from it. Each share button
 * then sends the configured share text, the work image, that link and a title to the share
 * manager, for WeChat, moments or QQ.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using LitJson;

namespace Client
{
    public class DIYSharePanel : WWindow
    {
        public UIButtonExtension closeBtn;
        public UIButtonExtension shareWeChatBtn;
        public UIButtonExtension shareFriendZoneBtn;
        public UIButtonExtension shareQQBtn;

        private WorkInfoData workInfoData;
        private string firendZoneTitle;
        private string workName;
        private string shareUrl;


        protected override void Init()
        {
            base.Init();
            // Buttons are found by exact child path under "Animation", so renaming a prefab child
            // breaks the lookup here.
            closeBtn = transform.Find("Animation/closeBtn").GetComponent<UIButtonExtension>();
            shareWeChatBtn = transform.Find("Animation/shareWeChatBtn").GetComponent<UIButtonExtension>();
            shareFriendZoneBtn = transform.Find("Animation/shareFriendZoneBtn").GetComponent<UIButtonExtension>();
            shareQQBtn = transform.Find("Animation/shareQQBtn").GetComponent<UIButtonExtension>();

            closeBtn.onClick.AddListener(Hide);
            shareWeChatBtn.onClick.AddListener(OnShareWeChatBtnClick);
            shareFriendZoneBtn.onClick.AddListener(OnShareFriendZoneBtnClick);
            shareQQBtn.onClick.AddListener(OnShareQQBtnClick);
        }

        protected override void OnShow()
        {
            // The parameter must be a WorkInfoData, since any other type casts to null and the
            // next line then throws.
            workInfoData = m_Param_ as WorkInfoData;
            // For example, author "Amy" and work "Cat" give "Amy-Cat".
            workName = workInfoData.authorName + "-" + workInfoData.workName;
            firendZoneTitle = string.Format("这是{0}小朋友在【示例乐园】的新作品，为他点赞吧！",workInfoData.authorName);
            // The suffix starts with "&", so it only extends an existing query string.
            shareUrl = workInfoData.workViewUrl + "&share=true";
        }

        private void OnShareQQBtnClick()
        {
            ShareManeger.ShareQQ(GameData.DIYClassData.configData.shareContent, workInfoData.workImage, shareUrl, workName);
        }

        private void OnShareFriendZoneBtnClick()
        {
            // Moments uses the longer author title, while the WeChat and QQ buttons use workName.
            ShareManeger.ShareWechatMoment(GameData.DIYClassData.configData.shareContent, workInfoData.workImage, shareUrl, firendZoneTitle);
        }

        private void OnShareWeChatBtnClick()
        {
            ShareManeger.ShareWechat(GameData.DIYClassData.configData.shareContent, workInfoData.workImage, shareUrl, workName);
        }


    }
}
