/*
 * Posts a token to the tokenLogin route on the warmUp server, the only server module shared with
 * StudentNoLoginReq in this set. The constructor stores the token and creates the form. Both
 * formatters name the field with the base constant kTokenKey, so the form and JSON keys cannot
 * drift apart.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class PCTokenLoginReq : NHSender
    {
        public string mToken { get; private set; }
        public new PCTokenLoginRsp receiver
        {
            get
            {
                return GetReceiver<PCTokenLoginRsp>();
            }
        }
        public PCTokenLoginReq(string token)
        {
            mApi = "/user/tokenLogin";
            mUrlType = ServerModule.warmUp;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mToken = token;
			mReceiver = new PCTokenLoginRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // The token string is added without any change; FormatToJson writes the same value as
            // a quoted JSON string.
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
