/*
 * Posts a token string to the getWorkStateCount route on pyThonWeb. Unlike the requests that use
 * literal keys, both encodings name the field with the base constant kTokenKey, so form and JSON
 * share whatever key the base defines. The token itself passes through unchanged.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetWorkStateCountReq : NHSender
    {
        public string mToken { get; private set; }
        public new GetWorkStateCountRsp receiver
        {
            get
            {
                return GetReceiver<GetWorkStateCountRsp>();
            }
        }
        public GetWorkStateCountReq(string token)
        {
            mApi = "/display/getWorkStateCount";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mToken = token;
			mReceiver = new GetWorkStateCountRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // The same kTokenKey is used in FormatToJson; replacing it with a literal in only one
            // place would make the two encodings use different names.
            mForm.AddField(kTokenKey ,  mToken );
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName(kTokenKey);
            jw.Write(mToken);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
