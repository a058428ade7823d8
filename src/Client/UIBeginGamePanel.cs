/*
 * Runs the start screen, which shows either the login choices or the start and logout buttons,
 * depending on whether the stored PlayerSetting reports a login. Every login entry point except
 * logout first checks that the stored "protoceToggle" preference equals 1, and opens the privacy
 * protocol window instead when it does not. On a pad, WeChat login shows a QR panel: LoadWXImg
 * fetches a ticket and loads the QR image, then ReqSubscribeLogin polls once a second until a
 * token arrives, and WXLogin either routes to mobile binding or loads student and game info and
 * hides the panel. On other devices WeiXinUtl performs the SDK login with REQWXLogin as its
 * callback. CancelInvoke is the shared way every path stops the polling loop.
 */
using Client;
using Client.Framework;
using Client.Messaging.Extensions;
using Client.Resource;
using Client.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.UI;

namespace Client
{
    public class UIBeginGamePanel : WWindow
    {
        public GameObject loginGroup;
        public GameObject startBtn;
        public GameObject logoutBtn;
        public GameObject loginBtn;
        public GameObject wxLoginBtn;
        public GameObject visiterBtn;
        public GameObject accountBtn;
        public Image fader;
        public GameObject pcWeChatObj;
        public RawImage weChatImage;
        /// <summary>
        /// Set while the quit dialog is open so that repeated Esc presses cannot stack dialogs; the
        /// dialog callback clears it.
        /// </summary>
        private bool m_PressedEsc;

        private string _getLoginTicketUrl = TSingleton<GameConfig>.Singleton.CodeBox2InterfaceBaseUrl + "/student/getLoginTicket";
        private string _subscribeLoginUrl = TSingleton<GameConfig>.Singleton.CodeBox2InterfaceBaseUrl + "/student/subscribeLogin";

        public Button wxClose;
        public Toggle protoceToggle;

        private UIButtonExtension BackBtn;

        /// <summary>
        /// Ticket of the QR code now on screen; ReqSubscribeLogin polls with it, and it is set to
        /// null once a token is accepted so that later replies are ignored.
        /// </summary>
        private string mTicket;
        /// <summary>
        /// Prefix only; LoadWXImg appends the ticket to build the QR image URL.
        /// </summary>
        private string mWxurl { get { return TSingleton<GameConfig>.Singleton.WxBaseUrl + "/cgi-bin/showqrcode?ticket="; } }

        protected override void Init()
        {
            base.Init();
            // Closing the panel must also call CancelInvoke, otherwise the repeating
            // ReqSubscribeLogin keeps polling every second while the panel is hidden.
            wxClose = transform.Find("fader/PCWechat/Close").GetComponent<Button>();
            wxClose.onClick.AddListener(() =>
            {
                pcWeChatObj.SetActive(false);
                CancelInvoke();
            });
            BackBtn = transform.Find("fader/PCWechat/BackBtn").GetComponent<UIButtonExtension>();
            BackBtn.onClick.AddListener(() =>
            {
                pcWeChatObj.SetActive(false);
                CancelInvoke();
            });

            fader.color = new Color(fader.color.r, fader.color.g, fader.color.r, 1.0f);

            Subcribe<int>("register_finished");
            Subcribe<int>("gorgotmm_finished");
            // The handler maps the key to a state: "login_succ" shows start and logout, while a
            // finished registration or password reset shows the login group again.
            Subcribe<int>("login_succ").OnMessagesReceived += (k, t) =>
            {
                if (k == "login_succ")
                {
                    ShowLogin(true);
                }
                else if (k=="register_finished" || k=="gorgotmm_finished")
                {
                    ShowLogin(false);
                }
            };
            // Lets other code refresh this panel through the global hook; ShowLogin's null check
            // covers calls made after the panel is destroyed.
            Global.OnUpdateView = ShowLogin;
        }

        public override void Show()
        {
            base.Show();
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SIGNIN_LOAD);

            // A missing PlayerSetting is treated the same as not being logged in.
            PlayerSetting setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            if (setting != null && setting.hasLogin())
            {
                ShowLogin(true);
            }
            else
            {
                ShowLogin(false);
            }

            SingletonMono<AudioManager>.Singleton.StopAllBgm(false);
        }

        
        public void ShowLogin(bool hasLogin)
        {
            // Unity's overloaded equality reports a destroyed component as null, so late callbacks
            // that reach this method do nothing.
            if (this == null)
            {
                return;
            }
            if (visiterBtn != null)
            {
                // The visitor button is shown only while Global.IsDeliverIOS is true, whatever the
                // login state.
                ToolsFunctions.SetActive(visiterBtn, Global.IsDeliverIOS);
            }
            if (loginGroup != null)
            {
                ToolsFunctions.SetActive(loginGroup, !hasLogin);
            }
            if(logoutBtn != null)
            {
                ToolsFunctions.SetActive(logoutBtn, hasLogin);
            }
            ToolsFunctions.SetActive(startBtn, hasLogin);
            // Init made the fader fully opaque; setting alpha to 0 here reveals the screen once a
            // login state has been applied.
            fader.color = new Color(fader.color.r, fader.color.g, fader.color.r, 0.0f);
            ToolsFunctions.SetActive(wxLoginBtn, true);
            ToolsFunctions.SetActive(accountBtn, true);
        }

        public void OnLoginClick()
        {
           
            // The stored value defaults to 0, so until the protocol has been accepted and 1
            // stored, the click opens the privacy window and goes no further.
            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0) != 1)
            {
                OnUserPrivateClick();
                return;
            }
            Global.IsTourist = false;
            // Opens the account login window in USERLOGIN mode; tourist mode is cleared first so
            // the login is not treated as a visitor's.
            UIManager.ShowWindow("Prefabs/UI/Login/UIUserLoginWindow", new WXUserLoginParam() { lOGINTYPE = LOGINTYPE.USERLOGIN});
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SIGNIN_ACCOUNT_CLICK);
        }

        public void OnWeiXinClick()
        {
           
            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0) != 1)
            {
                OnUserPrivateClick();
                return;
            }
            Global.IsTourist = false;
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SIGNIN_WECHAT_CLICK);
            // Pads get the in-app QR scan panel; other devices use the native WeChat SDK, which
            // calls REQWXLogin after authorization.
            if (Platform.IsPad())
            {
                pcWeChatObj.SetActive(true);
                LoadWXImg();
            }
            else
            {
                TSingleton<WeiXinUtl>.Singleton.Init();
                TSingleton<WeiXinUtl>.Singleton.WeiXinLogin(REQWXLogin);
            }
        }
        public void OnAccountClick() {
            
            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0) != 1)
            {
                OnUserPrivateClick();
                return;
            }
            Global.IsTourist = false;
            UIManager.ShowWindow("Prefabs/UI/Login/UIUserAccountLoginWindow", LOGINTYPE.USERLOGIN);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SIGNIN_ACCOUNT_CLICK);
        }

        public void OnStartClick()
        {
            
            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0) != 1)
            {
                OnUserPrivateClick();
                return;
            }
            // Start only sends the game login request; switching screens is left to the request
            // code.
            TSingleton<CommonNetRequest>.Singleton.REQLoginGame();
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_START_CLICK);
        }

        public override bool OnEscPress()
        {
            // Returns false in both branches; the flag only stops a second dialog from opening
            // while one is shown.
            if (m_PressedEsc)
                return false;
            DialogBoxNew.ShowWith(DIALOG_TYPE.QUIT_GAME, (buttonType, param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    Application.Quit();
                }
                // Cleared for any button, so cancelling the dialog lets Esc open it again later.
                m_PressedEsc = false;
            });
            m_PressedEsc = true;
            return false;
        }

        public void OnLogoutClick()
        {
            // Clears and saves the stored setting; IsDeliverIOS is set to true, so
            // ShowLogin(false) shows the visitor button again.
            PlayerSetting setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            if(setting != null)
            {
                setting.Clear();
                TSingleton<DataManager>.Singleton.SaveData<PlayerSetting>();
                Global.IsDeliverIOS = true;
                Global.IsTourist = false;
            }
            ShowLogin(false);
            
        }
        public void OnLoginVisitorClick()
        {
         
            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0) != 1)
            {
                OnUserPrivateClick();
                return;
            }
            // Visitor login sends no request: it sets 10 lives, reuses a non-empty visitor token
            // if one exists, and shows the start button.
            GameData.growthNumData.LifeCount = 10;
            if (Global.VsitorToken != null&&Global.VsitorToken!="")
            {
                TSingleton<DataManager>.Singleton.playerData.UserToken = Global.VsitorToken;
            }
            ShowLogin(true);
        }

        public void OnSettingClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/UISettingPanel");

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_START_SETTING_CLICK);
        } 

        public void REQWXLogin()
        {
            // The request is built from the token, openID and unionID that WeiXinUtl stored during
            // SDK authorization.
            WeixinLoginReq req = new WeixinLoginReq(TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.token, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.openID, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.unionID);
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    // Code 30002 leads to the bind flow: the start button is shown and the login
                    // window opens in BINGUSERLOGIN mode. Any other failure is only logged.
                    if(sender.receiver.code == 30002)
                    {
                        ShowLogin(true);
                        UIManager.ShowWindow("Prefabs/UI/Login/UIUserLoginWindow", new WXUserLoginParam() { lOGINTYPE = LOGINTYPE.BINGUSERLOGIN });
                    }
                    else
                    {
                        LogManager.Log("REQWXLogin WeixinLoginReq else" + sender.receiver.code);
                    }
                    return;
                }

                WeixinLoginData wxLoginData = req.receiver.weixinLoginData;
                // On success, student and game info are loaded with the returned token, and only
                // when that completes is polling stopped and the panel hidden.
                TSingleton<CommonNetRequest>.Singleton.REQStudentAndGameInfo(wxLoginData.token, () =>
                {
                    CancelInvoke();
                    Hide();
                });
            };
            NLoader.Send(req);
        }

        public void OnUserPrivateClick()
        {
            UIUserProtocolPanel.ProtocolParam param = new UIUserProtocolPanel.ProtocolParam();
            param.fromType = UIUserProtocolPanel.FromType.Login;
            param.protocolType = UIUserProtocolPanel.ProtocolType.Private;
            TSingleton<UIManager>.Singleton.ShowWindow<UIUserProtocolPanel>("Prefabs/UI/Login/UIUserProtocolWindow", param);
        }
        
        public void OnUserServiceClick()
        {
            UIUserProtocolPanel.ProtocolParam param = new UIUserProtocolPanel.ProtocolParam();
            param.fromType = UIUserProtocolPanel.FromType.Login;
            param.protocolType = UIUserProtocolPanel.ProtocolType.Service;
            TSingleton<UIManager>.Singleton.ShowWindow<UIUserProtocolPanel>("Prefabs/UI/Login/UIUserProtocolWindow", param);
        }

        public void OnDestroyClick()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIDestroyPanel>("Prefabs/UI/Main/UIDestroyPanel");
        }

        protected override void OnDestroy()
        {
            Unsubscribe<int>("wx_login_result");
            Unsubscribe<int>("login_succ");
            Unsubscribe<int>("gorgotmm_finished");
            Unsubscribe<int>("register_finished");
            Unsubscribe<WXLOGINRESULT>("wx_login_result");
            base.OnDestroy();
        }

        #region 微信扫码登录
        /// <summary>
        /// 关闭微信扫码界面
        /// </summary>
        public void CloseWeChatObj()
        {
            pcWeChatObj.SetActive(false);
            CancelInvoke();
        }
        
        /// <summary>
        /// 下载微信登录二维码
        /// </summary>
        private void LoadWXImg()
        {
            // Stops any earlier polling loop before requesting a new ticket, so two loops never
            // run at once.
            CancelInvoke();
            GetLoginTicketReq req = new GetLoginTicketReq();
            req.callback += (NHSender message) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                if (req.receiver.data != null)
                {
                    mTicket = req.receiver.data.ticket;
                    string urlImg = StringUtils.AddText(mWxurl, mTicket);
                    // The QR texture is requested at the RawImage's current sizeDelta, cast to
                    // whole pixels.
                    TSingleton<RTexture>.Singleton.LoadFromUrl(urlImg, weChatImage, (int)weChatImage.rectTransform.sizeDelta.x,(int)weChatImage.rectTransform.sizeDelta.y,this, () =>
                     {

                     });
                    // Polling starts only after a ticket arrives: first call after 1 s, then every
                    // 1 s. A failed or empty reply leaves it unstarted.
                    InvokeRepeating("ReqSubscribeLogin", 1f, 1f);
                }
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// 轮询登录状态
        /// </summary>
        private void ReqSubscribeLogin()
        {
            // The ticket is captured when the request is sent, so its reply can be compared with
            // mTicket when it arrives.
            string ticket = mTicket;
            SubscribeLoginReq req = new SubscribeLoginReq(ticket);
            req.callback += (NHSender message) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                if (req.receiver.data == null)
                {
                   return;
                }
                if (!string.IsNullOrEmpty(req.receiver.data.token))
                {
                    // Only the first reply with a token for the current ticket logs in.
                    if (ticket == null || ticket != mTicket)
                    {
                        return;
                    }
                    // Clearing the ticket and stopping the loop before WXLogin makes replies still
                    // in flight fail the ticket check above.
                    mTicket = null;
                    CancelInvoke();
                    WXLogin(req.receiver.data.token);
                }
            };
            NLoader.Send(req);
        }

        //微信登录
        private void WXLogin(string wxtoken)
        {
            GetStudentInfoReq req = new GetStudentInfoReq(wxtoken);
            req.callback = (NHSender sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }

                WeixinLoginData wxLoginData = req.receiver.data;
                // The login type and token are written into the in-memory setting only; nothing is
                // saved here.
                PlayerSetting setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                if (setting != null)
                {
                    setting.playerData.LoginType = PLAYERLOGINTYPE.WX_LOGIN;
                    setting.playerData.UserToken = wxLoginData.token;
                }
                //未绑定微信或者手机号
                if (string.IsNullOrEmpty(wxLoginData.coreMobile) && !wxLoginData.isBuy && !wxLoginData.isInCollage)
                {
                    // Accounts with no core mobile that have neither bought nor joined get the QR
                    // panel hidden and the mobile-binding login window with the WeChat token, and
                    // game info is not loaded.
                    pcWeChatObj.SetActive(false);
                    UIManager.ShowWindow("Prefabs/UI/Login/UIUserLoginWindow", new WXUserLoginParam() { lOGINTYPE = LOGINTYPE.WXBINGMOBILE ,wxToken=wxtoken});
                    return;
                }
                // Accounts that are bound load student and game info, then stop polling and hide.
                TSingleton<CommonNetRequest>.Singleton.REQStudentAndGameInfo(wxLoginData.token, () =>
                {
                    CancelInvoke();
                    Hide();
                });
            };
            NLoader.Send(req);
        }
        #endregion
    }
}
