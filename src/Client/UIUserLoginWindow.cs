/*
 * Handles phone-plus-code login in three modes, chosen by the LOGINTYPE carried in a
 * WXUserLoginParam. The modes are a plain login, binding a phone to the authorize data held by
 * WeiXinUtl, and binding a phone to a wx token. Show reads the mode and pre-fills the phone
 * number, and SetTitle labels the window. OnSendCodeClick requests a code and starts the CoodDown
 * countdown, while OnNextClick validates input before REQLogin sends the request for the current
 * mode. On success, most paths store player data, cancel the countdown, hide and ask
 * CommonNetRequest to log into the game.
 */
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{

    /// <summary>
    /// Window parameter: lOGINTYPE selects the mode, and wxToken is only read in the WXBINGMOBILE
    /// bind path.
    /// </summary>
    public class WXUserLoginParam
    {
        public LOGINTYPE lOGINTYPE;
        public string wxToken;
    }
    public class UIUserLoginWindow : UI.WWindow
    {
        UIButtonExtension BackBtn;

        public InputField mobileNumber;
        public InputField codeNumber;

        public Text titleText;
        public GameObject okBtn;
        public GameObject sendBtn;
        public GameObject coolDownObj;

        public Text coolDownTime;
        int coolDownLastTime = Global.cooldownTime;
        LOGINTYPE lOGINTYPE = LOGINTYPE.USERLOGIN;

        /// <summary>
        /// Kept from Show so REQLogin can reach wxToken after the user has typed the code.
        /// </summary>
        private WXUserLoginParam wXUserLoginData;
        protected override void Init()
        {
            base.Init();
            BackBtn = transform.Find("Forgot/BackBtn").GetComponent<UIButtonExtension>();

            BackBtn.onClick.AddListener(() =>
            {
                ToBack();
            });
        }

        public override void Show(object param)
        {
            coolDownLastTime = Global.cooldownTime;
            Clear();
            // With no parameter the method returns before base.Show, and the mode and title keep
            // their values from the previous showing.
            if (param == null)
                return;

            // The as cast yields null for any other parameter type, and the next line then throws.
            wXUserLoginData = param as WXUserLoginParam;
            lOGINTYPE = wXUserLoginData.lOGINTYPE;
            SetTitle();

            var setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            if (setting != null)
            {
                // Pre-fills the phone number from stored player data, so a returning user only
                // needs a new code.
                mobileNumber.text = setting.playerData.Mobile;
            }

            base.Show(param);

        }

        void SetTitle()
        {

            // The two bind modes share the bind title and button text. Any other mode leaves the
            // previous title unchanged.
            switch (lOGINTYPE)
            {
                case LOGINTYPE.BINGUSERLOGIN:
                    titleText.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_TITLE);
                    ToolsFunctions.SetBtnText(okBtn, TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_BTN));
                    break;
                case LOGINTYPE.USERLOGIN:
                    titleText.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_TITLE);
                    ToolsFunctions.SetBtnText(okBtn, TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BTN));
                    break;
                case LOGINTYPE.WXBINGMOBILE:
                    titleText.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_TITLE);
                    ToolsFunctions.SetBtnText(okBtn, TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_BTN));
                    break;
            }
        }

        void Clear()
        {
            sendBtn.SetActive(true);
            coolDownObj.SetActive(false);
            codeNumber.text = "";
        }

        /// <summary>
        /// Only BINGUSERLOGIN does work on close. It sends UnWeixinBindReq with the stored
        /// authorize data and, on success, logs in with the returned data as a Weixin login without
        /// binding a phone. The other modes simply go back.
        /// </summary>
        public void OnCloseClick()
        {
            switch (lOGINTYPE)
            {
                case LOGINTYPE.BINGUSERLOGIN:

                    var req = new UnWeixinBindReq(TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.token, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.openID, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.unionID);
                    req.callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        TSingleton<DataManager>.Singleton.SetPlayerData(req.receiver.weixinLoginData, PLAYERLOGINTYPE.WX_LOGIN);

                        CancelInvoke();
                        Hide();
                        TSingleton<CommonNetRequest>.Singleton.REQLoginGame();

                    };
                    NLoader.Send(req);

                    break;
                case LOGINTYPE.USERLOGIN:
                    ToBack();
                    break;
                case LOGINTYPE.WXBINGMOBILE:
                    ToBack();
                    break;
            }
        }
        public void OnNextClick()
        {
            // The code must be exactly 6 characters. It is checked before the phone number, so a
            // bad code is reported first when both fields are wrong.
            if (codeNumber.text.Length != 6)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_NO_CODE_ERROR));
                return;
            }

            if (!ToolsFunctions.IsPhoneNumberValid(mobileNumber.text))
            {
                Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER);
                return;
            }



            REQLogin();
        }


        public void OnSendCodeClick()
        {
            if (!ToolsFunctions.IsPhoneNumberValid(mobileNumber.text))
            {
                Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER);
                return;
            }


            // WXBINGMOBILE uses its own code request, while the other two modes share
            // SendMobileCodeReq.
            if (lOGINTYPE == LOGINTYPE.WXBINGMOBILE)
            {
                NLoader.Send(new GetVerificationCodeReq(mobileNumber.text)
                {
                    callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        sendBtn.SetActive(false);
                        coolDownObj.SetActive(true);
                        coolDownLastTime = Global.cooldownTime;
                        coolDownTime.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, coolDownLastTime);
                        // Both branches start the same countdown on success. It is invoked by
                        // method name, so CoodDown must keep that name.
                        InvokeRepeating("CoodDown", 1f, 1f);
                        Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_REGISTER_PHONENUMBER, mobileNumber.text);
                    }
                });
            }
            else
            {
                // The type argument is 2 for BINGUSERLOGIN and 1 otherwise, so USERLOGIN sends 1.
                int type = (int)LOGINTYPE.BINGUSERLOGIN == (int)lOGINTYPE ? 2 : 1;
                NLoader.Send(new SendMobileCodeReq(mobileNumber.text, type)
                {
                    callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        sendBtn.SetActive(false);
                        coolDownObj.SetActive(true);
                        coolDownLastTime = Global.cooldownTime;
                        coolDownTime.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, coolDownLastTime);
                        InvokeRepeating("CoodDown", 1f, 1f);
                        Toast.ShowWith(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_REGISTER_PHONENUMBER, mobileNumber.text);
                    }
                });
            }

        }

        /// <summary>
        /// With a cooldown of 60, each call shows 59 down to 1. The 60th call restores the send
        /// button and cancels every pending invoke on this component.
        /// </summary>
        public void CoodDown()
        {
            coolDownLastTime--;
            if (coolDownLastTime <= 0)
            {
                coolDownLastTime = Global.cooldownTime;
                sendBtn.SetActive(true);
                coolDownObj.SetActive(false);
                CancelInvoke();
            }
            else
            {
                coolDownTime.text = TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, coolDownLastTime);
            }
        }

        void REQLogin()
        {
            switch (lOGINTYPE)
            {
                case LOGINTYPE.BINGUSERLOGIN:

                    // Sends the phone, the code and all three WeiXinUtl authorize values. The
                    // returned login data is stored as a Weixin login.
                    var req = new CheckBindCodeReq(mobileNumber.text, codeNumber.text, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.token, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.openID, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.unionID);
                    req.callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }
                        TSingleton<DataManager>.Singleton.SetPlayerData(req.receiver.weixinLoginData, PLAYERLOGINTYPE.WX_LOGIN);
                        CancelInvoke();
                        Hide();
                        TSingleton<CommonNetRequest>.Singleton.REQLoginGame();

                    };
                    NLoader.Send(req);

                    break;
                case LOGINTYPE.USERLOGIN:
                    var reqUser = new CheckLoginCodeReq(mobileNumber.text, codeNumber.text);
                    reqUser.callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        var loginData = reqUser.receiver.weixinLoginData;
                        // Stored as a mobile login, unlike the bind path, which stores a Weixin
                        // login.
                        TSingleton<DataManager>.Singleton.SetPlayerData(loginData, PLAYERLOGINTYPE.MP_LOGIN);
                        CancelInvoke();
                        Hide();
                        TSingleton<CommonNetRequest>.Singleton.REQLoginGame();


                        // ConfirmPrivacyReq is sent after the game login is requested, and its
                        // empty callback ignores the reply.
                        NLoader.Send(new ConfirmPrivacyReq()
                        {
                            callback = (ss) =>
                            {

                            }
                        });
                    };
                    NLoader.Send(reqUser);
                    break;
                case LOGINTYPE.WXBINGMOBILE:
                    // Two requests chain here. LoginByMobileReq trades phone and code for a token,
                    // then BindMobileToWxReq pairs that token with the wx token from the window
                    // parameter.
                    var reqBing = new LoginByMobileReq(mobileNumber.text, codeNumber.text);
                    reqBing.callback = (sender) =>
                    {
                        if (!sender.recevieSuccess)
                        {
                            return;
                        }

                        var loginData = reqBing.receiver.data;
                        var req1 = new BindMobileToWxReq(wXUserLoginData.wxToken, loginData.token);
                        req1.callback += (message1) =>
                        {
                            if (!req1.recevieSuccess)
                                return;
                            // Each guard returns silently, so a missing response payload or a
                            // missing PlayerSetting leaves the window open with no message.
                            if (req1.receiver.data == null)
                                return;
                            var player = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                            if (player == null)
                                return;
                            // Status 1 fetches student and game info with the token returned by
                            // the bind. Statuses 2 to 4 show a refusal, reset the code input and
                            // send button, and empty the stored UserToken. Any other value does
                            // nothing.
                            switch (req1.receiver.data.bindStatus)
                            {
                                case 1:
                                    TSingleton<CommonNetRequest>.Singleton.REQStudentAndGameInfo(req1.receiver.data.token,
                                        () =>
                                        {
                                            CancelInvoke();
                                            Hide();
                                             
                                        }
                                        );
                                    // The success message shows right away, before the info
                                    // request has answered; the window hides only in that
                                    // request's callback.
                                    Toast.Show("绑定成功");
                                    break;
                                case 2:
                                    Toast.Show("该微信已购买课程，请使用未购买课微信绑定");
                                    Clear();
                                    player.playerData.UserToken = "";
                                    break;
                                case 3:
                                    Toast.Show("该微信已存在有效数据，请使用其他微信登录");
                                    Clear();
                                    player.playerData.UserToken = "";
                                    break;
                                case 4:
                                    Toast.Show("该微信已绑定，请使用未购买课微信绑定");
                                    Clear();
                                    player.playerData.UserToken = "";
                                    break;

                            }

                        };

                        NLoader.Send(req1);
                    };
                    NLoader.Send(reqBing);
                    break;
            }
        }
    }
}
