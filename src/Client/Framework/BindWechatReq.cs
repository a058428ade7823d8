/*
 * Builds a POST request to the bindWechat route on the SchoolModule server that carries three
 * credential strings. The constructor fixes the route, method and form content type, and creates
 * both the typed response object and an empty URL-encoded form. FormatToForm and FormatToJson then
 * serialize the same three values under the same keys and in the same order, one as form fields
 * and one as a JSON object.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class BindWechatReq : NHSender
    {
        /// <summary>
        /// Set only by the constructor; this value and the two below go into both encodings
        /// unchanged.
        /// </summary>
        public string mAccess_token { get; private set; }
        public string mUnionid { get; private set; }
        public string mOpenid { get; private set; }
        /// <summary>
        /// Declared with new, so it hides the base receiver and gives callers the reply typed as
        /// BindWechatRsp through GetReceiver.
        /// </summary>
        public new BindWechatRsp receiver
        {
            get
            {
                return GetReceiver<BindWechatRsp>();
            }
        }
        public BindWechatReq(string access_token, string unionid, string openid)
        {
            mApi = "/coding/bindWechat";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mAccess_token = access_token;
            mUnionid = unionid;
            mOpenid = openid;
			mReceiver = new BindWechatRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		/// <summary>
		/// Appends the three strings to the form created in the constructor, then returns whatever
		/// the base FormatToForm yields.
		/// </summary>
		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("access_token" ,  mAccess_token );
            mForm.AddField("unionid" ,  mUnionid );
            mForm.AddField("openid" ,  mOpenid );
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("access_token");
            jw.Write(mAccess_token);
            jw.WritePropertyName("unionid");
            jw.Write(mUnionid);
            jw.WritePropertyName("openid");
            jw.Write(mOpenid);
            jw.WriteObjectEnd();
            // The JSON text is stored in mSendData before the base FormatToJson runs, and the base
            // result is what this method returns.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
