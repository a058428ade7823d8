/*
 * Asks the pyThonWeb server, by POST, for the course list of one terminal id. The constructor
 * fixes the route, method and form type, and creates the response and form objects. The two
 * formatter overrides then emit terminalId either as a URL-encoded text field or as a JSON number
 * stored in mSendData.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetCourseListReq : NHSender
    {
        public int mTerminalId { get; private set; }
        public new GetCourseListRsp receiver
        {
            get
            {
                return GetReceiver<GetCourseListRsp>();
            }
        }
        public GetCourseListReq(int terminalId)
        {
            mApi = "/course/getCourseList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mTerminalId = terminalId;
			mReceiver = new GetCourseListRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A terminalId of 2 becomes the form field terminalId=2; in FormatToJson it becomes
            // {"terminalId":2}.
            mForm.AddField("terminalId" , mTerminalId .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("terminalId");
            jw.Write(mTerminalId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
