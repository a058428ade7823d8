/*
 * Posts one work id to the workPraise route on SchoolModule. The constructor stores the id and
 * creates the form and the WorkPraiseRsp. FormatToForm appends workId as text, and FormatToJson
 * writes it as a JSON number into mSendData before returning the base result.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class WorkPraiseReq : NHSender
    {
        public int mWorkId { get; private set; }
        public new WorkPraiseRsp receiver
        {
            get
            {
                return GetReceiver<WorkPraiseRsp>();
            }
        }
        public WorkPraiseReq(int workId)
        {
            mApi = "/coding/workPraise";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorkId = workId;
			mReceiver = new WorkPraiseRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A workId of 42 is sent as workId=42 in the form and as {"workId":42} in JSON.
            mForm.AddField("workId" , mWorkId .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("workId");
            jw.Write(mWorkId);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
