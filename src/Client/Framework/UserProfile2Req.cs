/*
 * Requests a profile from the userProfile2 route on SchoolModule by POST, keyed by an int
 * studentId. The constructor fixes the route and creates the form and response objects.
 * FormatToForm adds the id as text, and FormatToJson writes it as a JSON number into mSendData.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class UserProfile2Req : NHSender
    {
        public int mStudentId { get; private set; }
        public new UserProfile2Rsp receiver
        {
            get
            {
                return GetReceiver<UserProfile2Rsp>();
            }
        }
        public UserProfile2Req(int studentId)
        {
            mApi = "/coding/userProfile2";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mStudentId = studentId;
			mReceiver = new UserProfile2Rsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A studentId of 5 goes out as studentId=5, or as {"studentId":5} from FormatToJson.
            mForm.AddField("studentId" , mStudentId .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("studentId");
            jw.Write(mStudentId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
