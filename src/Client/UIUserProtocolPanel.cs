/*
 * Shows either the service agreement or the privacy text in one scrolling window, with a selected
 * and an unselected object for each tab. While either text is empty, Init requests both from the
 * network, and the reply fills them and selects the tab named by the current ProtocolParam. Show
 * applies the param, sizes the view for its origin and selects a tab only if both texts are
 * already present. Agree is the confirm action shown for the Login origin.
 */
using Client;
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIUserProtocolPanel : WWindow
    {
        public class ProtocolParam
        {
            public ProtocolType protocolType;//哪个协议（服务协议 用户协议）
            public FromType fromType;//从哪来 （设置 登录）
        }
        public enum FromType
        {
            Setting,
            Login
        }
        public enum ProtocolType
        {
            Service,
            Private
        }
        public GameObject mServiceSelectObj;
        public GameObject mServiceUnSelectObj;
        public GameObject mPrivateSelectObj;
        public GameObject mPrivateUnSelectObj;
        public Text mContent;
        public Scrollbar mScrollbar;
        string mPrivatePath
        {
            get
            {
                return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "userprivate.txt");
            }
        }
        string mServicePath
        {
            get
            {
                return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "userservice.txt");
            }
        }
        string mUserService = "";
        string mUserPrivate = "";
        ProtocolParam mProtocolParam;
        public GameObject mConfireBtnObj;
        public RectTransform mScrollviewRT;
        /// <summary>
        /// The scroll view size is captured in Init before any Show changes it, so every Show sizes
        /// the view from this base.
        /// </summary>
        Vector2 mScrollviewV2;
        protected override void Init()
        {
            base.Init();
            if (string.IsNullOrEmpty(mUserService) || string.IsNullOrEmpty(mUserPrivate))
            {
                //网络接口加载
                Framework.GetPrivacyReq req = new Framework.GetPrivacyReq();
                // The callback reads mProtocolParam, which Show sets, so the selection follows the
                // param the window was last shown with. On a failed reply, both texts stay as they
                // were and the content is not set.
                req.callback = (callbak) =>
                {
                    if (!callbak.recevieSuccess)
                    {
                        return;
                    }
                    mUserService = req.receiver.userService;
                    mUserPrivate = req.receiver.userPrivate;
                    // The same fixed token replacement is applied to both texts before display.
                    mUserService = mUserService.Replace("taltevex", "melraro");
                    mUserPrivate = mUserPrivate.Replace("taltevex", "melraro");
                    if (mProtocolParam.protocolType == ProtocolType.Private)
                    {
                        SelectPrivate();
                    }
                    else
                    {
                        SelectService();
                    }
                };
                NLoader.Send(req);
            }
            mScrollviewV2 = mScrollviewRT.sizeDelta;
        }
        public override void Show()
        {
            base.Show();
            mProtocolParam = m_Param_ as ProtocolParam;
            // The Login origin shows the confirm button at the base height. The Setting origin
            // hides it and adds 72 to the height, so a base height of 600 becomes 672.
            if (mProtocolParam.fromType== FromType.Login)
            {
                mConfireBtnObj.SetActive(true);
                mScrollviewRT.sizeDelta = mScrollviewV2;
            }else
            {
                mConfireBtnObj.SetActive(false);
                mScrollviewRT.sizeDelta = new Vector2(mScrollviewV2.x, mScrollviewV2.y+72);
            }
            // If either text is still empty, selection is left to the request callback in Init.
            if (string.IsNullOrEmpty(mUserService) || string.IsNullOrEmpty(mUserPrivate))
            {
                return;
            }
            if (mProtocolParam.protocolType == ProtocolType.Private)
            {
                SelectPrivate();
            }
            else
            {
                SelectService();
            }
        }

        public void SelectService()
        {
            SelectBtn(true);
            mContent.text = mUserService;
        }

        public void SelectPrivate()
        {        
            SelectBtn(false);
            mContent.text = mUserPrivate;
        }

        /// <summary>
        /// true marks the service tab selected and the privacy tab unselected, and false does the
        /// reverse. The scrollbar value is reset to 1 on each switch.
        /// </summary>
        private void SelectBtn(bool bSelectService)
        {
            mScrollbar.value = 1;
            mServiceSelectObj.SetActive(bSelectService);
            mServiceUnSelectObj.SetActive(!bSelectService);
            mPrivateSelectObj.SetActive(!bSelectService);
            mPrivateUnSelectObj.SetActive(bSelectService);
        }

        /// <summary>
        /// The preference is set to 1 only when the begin window exists, and the window goes back
        /// either way. OnLogoutClick in UISettingPanel resets the preference to 0.
        /// </summary>
        public void Agree()
        {
            var window = TSingleton<UIManager>.Singleton.GetWindow("Prefabs/UI/Login/UIBeginGameWindow");
            if (window!=null)
            {
                TSingleton<PlayerPrefsSystem>.Singleton.SetInt("protoceToggle", 1, true);
            }
            ToBack();
        }

    }
}
