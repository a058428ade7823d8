/*
 * Binds an account to the logged-in user by QR code. Show takes the window parameter as a callback
 * when it is an Action, then requests a login ticket. The ticket's QR image is loaded into the raw
 * image and ReqSubscribeLogin polls once a second. When a poll returns a token for the current
 * ticket, polling stops and that token goes with the stored user token to the bind request. The
 * bind reply replaces the stored user token and chooses the outcome by bindStatus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIWXBindPanel : UI.WWindow
    {
        Transform mPrarent;

        [SerializeField]
        RawImage mRawImage;

        UIButtonExtension mCloseBtn;

        /// <summary>
        /// The ticket is appended to this address to fetch the QR image.
        /// </summary>
        string mWxurl { get { return GameConfig.Singleton.WxBaseUrl + "/cgi-bin/showqrcode?ticket="; } }

        /// <summary>
        /// 扫码ticket
        /// </summary>
        string mTicket;
        /// <summary>
        /// Stays -1 until a bind reply arrives; ToBack uses it to decide whether to run the
        /// callback.
        /// </summary>
        int mBindStatus = -1;

        System.Action mAction;
        protected override void Init()
        {
            base.Init();
            mPrarent = transform.Find("Animation/bg");
            mRawImage = mPrarent.Find("RawImage").GetComponent<RawImage>();

            mCloseBtn = mPrarent.Find("closeBtn").GetComponent<UIButtonExtension>();

            mCloseBtn.onClick.AddListener(ToBack);
        }

        public override void Show()
        {
            base.Show();
            mAction = m_Param_ as System.Action;
            LoadWXImg();
        }

        void LoadWXImg()
        {
            // Stops any earlier polling first, so fetching a new code after a refused bind doesn't
            // leave two polls running.
            CancelInvoke();
            Framework.GetLoginTicketReq req = new Framework.GetLoginTicketReq();
            req.callback += (Framework.NHSender message) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                if (req.receiver.data != null)
                {
                    mTicket = req.receiver.data.ticket;
                    Resource.RTexture.Singleton.LoadFromUrl(StringUtils.AddText(mWxurl, mTicket), mRawImage, (int)mRawImage.rectTransform.sizeDelta.x, (int)mRawImage.rectTransform.sizeDelta.y, this, delegate { });
                    // First poll after one second, then every second until CancelInvoke.
                    InvokeRepeating("ReqSubscribeLogin", 1, 1);
                }
            };
            Framework.NLoader.Send(req);
        }

        void ReqSubscribeLogin()
        {
            // The ticket is captured when the poll starts. A reply whose captured ticket no longer
            // equals mTicket belongs to an older QR code and is ignored.
            string ticket = mTicket;
            Framework.SubscribeLoginReq req = new Framework.SubscribeLoginReq(ticket);
            req.callback += (Framework.NHSender message) =>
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
                    if (ticket == null || ticket != mTicket)
                    {
                        return;
                    }
                    // Clearing mTicket makes any later replies for this ticket fail the check
                    // above, so the bind request is sent only once.
                    mTicket = null;
                    CancelInvoke();
                    var setting = DataManager.Singleton.GetData<PlayerSetting>();
                    if (setting == null)
                    {
                        return;
                    }
                    Framework.BindMobileToWxReq req1 = new Framework.BindMobileToWxReq(req.receiver.data.token, setting.playerData.UserToken);
                    req1.callback += (Framework.NHSender message1) =>
                    {
                        if (!req1.recevieSuccess)
                        {
                            return;
                        }
                        if (req1.receiver.data == null)
                        {
                            return;
                        }
                        // The new token is saved before the status is examined, so it is kept
                        // whichever outcome follows.
                        setting.playerData.UserToken = req1.receiver.data.token;
                        DataManager.Singleton.SaveData<PlayerSetting>();

                        mBindStatus = req1.receiver.data.bindStatus;

                        // Status 1 refreshes the code-entrance window if it is open, then closes
                        // this panel. Statuses 2 to 4 show a toast and fetch a new ticket and QR
                        // code. Any other value leaves the panel open with polling stopped.
                        switch (mBindStatus)
                        {
                            case 1:
                                Framework.Toast.Show("绑定成功");
                                var window = UI.UIManager.Singleton.GetWindow("Prefabs/UI/Main/UICodeEntrancePanel") as UICodeEntrancePanel;
                                if (window != null)
                                {
                                    window.Refresh();
                                }
                                ToBack();
                                break;
                            case 2:
                                Framework.Toast.Show("该微信已购买课程，请使用未购买课微信绑定");
                                LoadWXImg();
                                break;
                            case 3:
                                Framework.Toast.Show("该微信已购买课程，请使用未购买课微信绑定");
                                LoadWXImg();
                                break;
                            case 4:
                                Framework.Toast.Show("该微信已绑定,请使用未购买课微信绑定");
                                LoadWXImg();
                                break;
                        }

                    };
                    Framework.NLoader.Send(req1);
                }
            };
            Framework.NLoader.Send(req);
        }

        public override void ToBack()
        {
            // The callback runs only when no bind reply has set mBindStatus, so closing after any
            // bind outcome skips it.
            if (mBindStatus == -1)
            {
                mAction?.Invoke();
            }
            CancelInvoke();
            base.ToBack();
        }
    }
}
