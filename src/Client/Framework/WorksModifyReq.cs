/*
 * Posts a works id with a new name and a comment to the worksModify route under /works on
 * SchoolModule. The constructor captures all three values and creates the form and response
 * objects. FormatToForm appends them as fields, turning only the id into text, and FormatToJson
 * writes one JSON object in the order worksId, worksName, comment.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class WorksModifyReq : NHSender
    {
        /// <summary>
        /// Uses the worksId key, as MyWorksReq does, not the workId key of EditMyWorkReq.
        /// </summary>
        public int mWorksId { get; private set; }
        public string mWorksName { get; private set; }
        public string mComment { get; private set; }
        public new WorksModifyRsp receiver
        {
            get
            {
                return GetReceiver<WorksModifyRsp>();
            }
        }
        public WorksModifyReq(int worksId, string worksName, string comment)
        {
            mApi = "/works/worksModify";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorksId = worksId;
            mWorksName = worksName;
            mComment = comment;
			mReceiver = new WorksModifyRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("worksId" , mWorksId .ToString ());
            mForm.AddField("worksName" ,  mWorksName );
            mForm.AddField("comment" ,  mComment );
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("worksId");
            jw.Write(mWorksId);
            jw.WritePropertyName("worksName");
            jw.Write(mWorksName);
            jw.WritePropertyName("comment");
            jw.Write(mComment);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            // With worksId 7, worksName "A" and comment "B", mSendData holds
            // {"worksId":7,"worksName":"A","comment":"B"} when the base FormatToJson is called.
            return base.FormatToJson();
        }
    }
}
