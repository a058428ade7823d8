/*
 * Fetches one course section from pyThonWeb by POST to the getSection route, identified by
 * sectionId. The constructor fixes the route and creates the form and the GetLessonSectionRsp.
 * FormatToForm adds sectionId as text, and FormatToJson writes it as a JSON number into mSendData.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetLessonSectionReq : NHSender
    {
        public int mSectionId { get; private set; }
        public new GetLessonSectionRsp receiver
        {
            get
            {
                return GetReceiver<GetLessonSectionRsp>();
            }
        }
        public GetLessonSectionReq(int sectionId)
        {
            mApi = "/course/getSection";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mSectionId = sectionId;
			mReceiver = new GetLessonSectionRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A sectionId of 9 goes out as the field sectionId=9, or as {"sectionId":9} from
            // FormatToJson.
            mForm.AddField("sectionId" , mSectionId .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("sectionId");
            jw.Write(mSectionId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
