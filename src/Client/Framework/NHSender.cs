/*
 * Abstract base for one API call. Subclasses fill the protected fields (api path, url type,
 * method, content type, body or form, receiver), and the public flags control the UI around the
 * call. NHRequest reads these fields to build the request, then calls ParseRecvMessage or OnError,
 * and both end in CallBack to the registered delegate. After parsing, a failed code is turned into
 * a toast unless dealRecevieCode is off.
 */
using BestHTTP.Forms;

namespace Client.Framework
{
    public abstract class NHSender : NMessageKey
    {
        protected string mApi = "";
        protected int mUrlType;
        /// <summary>
        /// Defaults to Method.Post. NHttp.Req refuses a value that is not an HTTPMethods member.
        /// </summary>
        protected int mHttpMethods = Method.Post;
        protected int mContentType;
        protected string mSendData = "{}";
        protected HTTPFormBase mForm;

        public string api { get { return mApi; } }
        public int urlType { get { return mUrlType; } }
        public int httpMethods { get { return mHttpMethods; } }
        public int contentType { get { return mContentType; } }
        public string sendData { get { return mSendData; } }
        public HTTPFormBase sendForm { get { return mForm; } }

        public bool showIndicator = true;
        public bool onErrorShowMessageBox = true;
        public bool dealRecevieCode = true;
        public bool fromatDefaultParam = true;

        protected RequestCallback mCallback;
        protected NHReceiver mReceiver;

        public RequestCallback callback { get { return mCallback; } set { mCallback = value; } }
        public NHReceiver receiver { get { return mReceiver; } }

        public T GetReceiver<T>() where T : NHReceiver
        {
            return mReceiver as T;
        }

        /// <summary>
        /// False when no receiver was assigned, and also when the receiver's code is not the
        /// success code.
        /// </summary>
        public bool recevieSuccess { get { return mReceiver != null && mReceiver.success; } }

        /// <summary>
        /// Empty when there is no player data, and FormatDefaultForm then leaves out the token
        /// field.
        /// </summary>
        protected string userToken { get { return TSingleton<DataManager>.Singleton.playerData != null ? TSingleton<DataManager>.Singleton.playerData.UserToken : ""; } }

        public NHSender()
        {

        }

        public void SetCallBack(RequestCallback callback)
        {
            this.callback = callback;
        }

        #region 格式化发送数据

        public virtual string FormatToJson()
        {
            return mSendData;
        }

        /// <summary>
        /// The form is created on first use and reused after that. With fromatDefaultParam on, each
        /// call adds the default fields to it again.
        /// </summary>
        public virtual HTTPFormBase FormatToForm()
        {
            if(mForm == null)
            {
                mForm = new HTTPUrlEncodedForm();
            }
            if (!fromatDefaultParam)
            {
                return mForm;
            }
            FormatDefaultForm();
            return mForm;
        }

        private void FormatDefaultForm()
        {
            if (mForm == null)
            {
                mForm = new HTTPUrlEncodedForm();
            }
            if (!string.IsNullOrEmpty(userToken))
            {
                mForm.AddField(kTokenKey, userToken);
            }

            // These fields are added whatever the subclass put in the form. platform and channel
            // are fixed strings.
            mForm.AddField("source", Global.AppSource);
            mForm.AddField("version", Global.Version.ToString());
            mForm.AddField("systemInfo", StringUtils.LinkText(UnityEngine.SystemInfo.deviceModel,",", UnityEngine.SystemInfo.operatingSystem));
            mForm.AddField("platform", "win");
            mForm.AddField("channel", "WIN");
        }
        #endregion

        #region 格式化接收数据

        public void CallBack()
        {
            if (callback != null)
            {
                callback(this);
            }
        }

        public void OnError(int state)
        {
            // A receiver must already be set. code -1 marks the failure, and state records the
            // HTTP state, or -1 when there was no network.
            receiver.code = -1;
            receiver.state = state;
            CallBack();
        }

        public virtual void ParseRecvMessage(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                LogManager.LogError("json = " + json);
                return;
            }
            if (mReceiver != null)
            {
                mReceiver.Parse(json);
            }
            else
            {
                LogManager.LogError("json = " + json);
            }

            // The callback runs before the error toast, and it also runs when no receiver is set.
            CallBack();//请求解析后的回掉
        
            if (!recevieSuccess && dealRecevieCode)
            {
                int code = mReceiver.code;
                string msg = mReceiver.msg;
                // When the server sent no msg, the TextConfig string for the code is used. If that
                // is empty too, the raw code is shown.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = TextConfig.GetString(code);
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    Toast.Show(msg);
                }
                else 
                {
                    LogManager.LogError(mReceiver.code + "");
                    Toast.Show(mReceiver.code + "");
                }
            }
        }

        public virtual void ParseRecvMessage(byte[] bytes)
        {
            // The bytes are decoded as UTF-8 and then handled like a text reply.
            string json = System.Text.Encoding.UTF8.GetString(bytes);
            ParseRecvMessage(json);
        }
        #endregion
    }
}
