/*
 * Defines four POST requests for the student login flow on pyThonWeb. They check isBindWx, fetch a
 * login ticket, send a ticket to /student/subscribeLogin, and bind a mobile token to a Wx token.
 * The two parameterless requests build no form and override no formatter. The other two store
 * their strings in private-set properties and write them either as URL-encoded form fields or as a
 * JSON object in mSendData before calling the base method. SubscribeLoginReq takes its ticket as a
 * constructor string, so each new ticket needs a new request instance.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    #region 判断是否绑定微信
    // 判断是否绑定微信
    public class IsBindWxReq : NHSender
    {
        public IsBindWxRsp receiver
        {
            get
            {
                return GetReceiver<IsBindWxRsp>();
            }
        }

        public IsBindWxReq()
        {
            mApi = "/student/isBindWx";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new IsBindWxRsp();
        }
    }
    #endregion

    #region 扫码登录
    // 获取登录二维码的ticket
    public class GetLoginTicketReq : NHSender
    {
        /// <summary>
        /// Typed access to the GetLoginTicketRsp created in the constructor; this request sends no
        /// fields of its own.
        /// </summary>
        public GetLoginTicketRsp receiver
        {
            get
            {
                return GetReceiver<GetLoginTicketRsp>();
            }
        }

        public GetLoginTicketReq()
        {
            mApi = "/student/getLoginTicket";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetLoginTicketRsp();
        }
    }

    // 轮询登录结果
    public class SubscribeLoginReq : NHSender
    {
        public string mTicket { get; private set; }

        public SubscribeLoginRsp receiver
        {
            get
            {
                return GetReceiver<SubscribeLoginRsp>();
            }
        }

        public SubscribeLoginReq(string ticket)
        {
            mApi = "/student/subscribeLogin";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mTicket = ticket;

            mReceiver = new SubscribeLoginRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Adds the ticket string exactly as given, so ticket abc becomes ticket=abc; an empty
        /// ticket is still sent.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("ticket", mTicket);
            return base.FormatToForm();
        }

        /// <summary>
        /// JSON variant of the same single field, for example {"ticket":"abc"}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("ticket");
            writer.Write(mTicket);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 首次微信扫码登录成功后绑定手机号
    public class BindMobileToWxReq : NHSender
    {
        public string mWxToken { get; private set; }
        public string mMobileToken { get; private set; }

        public BindMobileToWxRsp receiver
        {
            get
            {
                return GetReceiver<BindMobileToWxRsp>();
            }
        }

        /// <summary>
        /// Both tokens are stored untouched, and both formatters send them under the keys wxToken
        /// and mobileToken, in that order.
        /// </summary>
        public BindMobileToWxReq(
            string wxToken,
            string mobileToken)
        {
            mApi = "/student/bindMobileToWx";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mWxToken = wxToken;
            mMobileToken = mobileToken;

            mReceiver = new BindMobileToWxRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("wxToken", mWxToken);
            mForm.AddField("mobileToken", mMobileToken);
            return base.FormatToForm();
        }

        /// <summary>
        /// The JSON has the shape {"wxToken":...,"mobileToken":...}, with both values written as
        /// JSON strings.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("wxToken");
            writer.Write(mWxToken);
            writer.WritePropertyName("mobileToken");
            writer.Write(mMobileToken);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion
}
