/*
 * Empty-state view of the created-works panel, with one button that opens the creation web page in
 * landscape without navigation, passing works type 2 and the user token. When that page's close
 * callback runs, it asks for the free-style work id again and tells the panel to refresh its
 * counts and lists.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
namespace Client
{
    public class DIYMyWorkManageEmptyItem : WObject
    {
        public UIButtonExtension freeBtn;
        private DIYCreateWorksPanel mWorkPanel;
        protected override void Init()
        {
            base.Init();
            freeBtn = transform.Find("horizon/freeBtn").GetComponent<UIButtonExtension>();
            freeBtn.onClick.AddListener(OnFreeBtnClick);
        }

        void OnBuyBtnClick()
        {
            ShareManeger.OpenMiniProgram(ShareManeger.MiniProgram.OLD);
        }

        void OnFreeBtnClick()
        {
            PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();

            WebUrlParam param = new WebUrlParam()
            {
                m_params = new string[] {GameData.ConfigData.BianChengApiH5IdeUrl,
                                "worksType",
                                "2",
                                                                "token",
                                playerSetting.playerData.UserToken },
                isProtrait = false,
                isNeedNav = false,
                CloseCallBack = () =>
                    {
                        TSingleton<CommonNetRequest>.Singleton.ReqFreeStyleWorkID();
                        // mWorkPanel stays null until SetContent binds it, and then only the id
                        // request runs.
                        if (mWorkPanel != null)
                        {
                            mWorkPanel.OnDataChanged();
                        }
                    }
            };

            OpenH5Page(param);
        }
        /// <summary>
        /// Binds the panel to refresh after the web page closes, shows the button and requests the
        /// free-style work id.
        /// </summary>
        public void SetContent(DIYCreateWorksPanel workPanel, bool isWork)
        {
            freeBtn.gameObject.SetActive(true);
            TSingleton<CommonNetRequest>.Singleton.ReqFreeStyleWorkID();
            UserInfoData receiver = GameData.UserInfoData;
            mWorkPanel = workPanel;
        }

    }
}
