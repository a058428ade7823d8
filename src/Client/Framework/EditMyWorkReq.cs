/*
 * Builds a POST to the editMyWork route on SchoolModule that sends a work id plus a new name and
 * summary. The constructor fixes all three values and creates the form and the response object.
 * FormatToForm appends them as URL-encoded fields, and FormatToJson writes them as a single JSON
 * object; both use the order workId, workName, summary.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class EditMyWorkReq : NHSender
    {
        public int mWorkId { get; private set; }
        public string mWorkName { get; private set; }
        public string mSummary { get; private set; }
        public new EditMyWorkRsp receiver
        {
            get
            {
                return GetReceiver<EditMyWorkRsp>();
            }
        }
        public EditMyWorkReq(int workId, string workName, string summary)
        {
            mApi = "/coding/editMyWork";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorkId = workId;
            mWorkName = workName;
            mSummary = summary;
			mReceiver = new EditMyWorkRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // The int id is turned into text for the form, so 42 is sent as the field value "42",
            // while FormatToJson writes it as the bare number 42.
            mForm.AddField("workId" , mWorkId .ToString ());
            mForm.AddField("workName" ,  mWorkName );
            mForm.AddField("summary" ,  mSummary );
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("workId");
            jw.Write(mWorkId);
            jw.WritePropertyName("workName");
            jw.Write(mWorkName);
            jw.WritePropertyName("summary");
            jw.Write(mSummary);
            jw.WriteObjectEnd();
            // With workId 42, workName "A" and summary "B", the stored text is
            // {"workId":42,"workName":"A","summary":"B"}.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
