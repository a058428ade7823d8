/*
 * POSTs a mobile number and an integer smsType to /user/sendMobileCode, keeping the reply in a
 * plain NHReceiver. Unlike the other /user requests, it uses ServerModule.warmUp as its URL type.
 */
using BestHTTP.Forms;
using System.Text;
using LitJson;

namespace Client.Framework
{
    public class SendMobileCodeReq : NHSender
    {
        public string mMobile { get; private set; }
        public int mSmsType { get; private set; }

        public SendMobileCodeReq(string mobile, int smsType)
        {
            mApi = "/user/sendMobileCode";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mMobile = mobile;
            mSmsType = smsType;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("smsType", mSmsType.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // smsType is written as a JSON number, as in {"mobile":"138","smsType":2}, but as the
            // text "2" in the form.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("smsType");
            writer.Write(mSmsType);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
