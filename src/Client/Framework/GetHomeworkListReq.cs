/*
 * Asks pyThonWeb, by POST, for the homework list of one lesson id. The constructor sets the route
 * and content type and creates the response and an empty form. FormatToForm appends lessonId as
 * text and FormatToJson writes it as a JSON number into mSendData; each then returns the base
 * result.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetHomeworkListReq : NHSender
    {
        public int mLessonId { get; private set; }
        public new GetHomeworkListRsp receiver
        {
            get
            {
                return GetReceiver<GetHomeworkListRsp>();
            }
        }
        public GetHomeworkListReq(int lessonId)
        {
            mApi = "/display/getHomeworkList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mLessonId = lessonId;
			mReceiver = new GetHomeworkListRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A lessonId of 15 is sent as lessonId=15 in the form and as {"lessonId":15} in JSON.
            mForm.AddField("lessonId" , mLessonId .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("lessonId");
            jw.Write(mLessonId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
