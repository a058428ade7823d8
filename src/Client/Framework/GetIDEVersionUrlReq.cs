/*
 * Posts a single integer version to /version/getIDEVersionUrl and reads the reply as a
 * GetIDEVersionRsp, sending either the form field version=5 or JSON such as {"version":5}.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;
using Client.Framework;

namespace Client.Framework
{
    // 获取版本更新
    public class GetIDEVersionUrlReq : NHSender
    {
        public int mVersion { get; private set; }

        public GetIDEVersionRsp receiver
        {
            get
            {
                return GetReceiver<GetIDEVersionRsp>();
            }
        }

        public GetIDEVersionUrlReq(
            int version)
        {
            mApi = "/version/getIDEVersionUrl";
            // Sets the server type from the literal 2 rather than from a ServerModule member, so
            // changes to ServerModule values do not reach this request.
            mUrlType = 2;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mVersion = version;

            mReceiver = new GetIDEVersionRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("version", mVersion.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("version");
            writer.Write(mVersion);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
}
