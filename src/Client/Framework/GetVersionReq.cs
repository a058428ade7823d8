/*
 * Request for /base/getVersion. It sends one deviceType string, either as a url-encoded form field
 * or as a one-property JSON object in mSendData, and exposes the reply as GetVersionRsp.
 */
using BestHTTP.Forms;
using System.Text;
using LitJson;

namespace Client.Framework
{
    /// <summary>
    /// 获取版本
    /// </summary>
    public class GetVersionReq : NHSender
    {
        public string mDeviceType { get; private set; }

        public GetVersionRsp receiver
        {
            get
            {
                return GetReceiver<GetVersionRsp>();
            }
        }

        public GetVersionReq(string deviceType)
        {
            mApi = "/base/getVersion";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mDeviceType = deviceType;
            mReceiver = new GetVersionRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("deviceType", mDeviceType);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // For deviceType "ios" the text is {"deviceType":"ios"}. LitJson quotes the value
            // because it is a string, and the text is stored before the base method runs.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("deviceType");
            writer.Write(mDeviceType);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
