/*
 * Sends a work id and an int operation code to the operateMyWork route on SchoolModule by POST.
 * The constructor captures both values and creates the form and response objects. FormatToForm
 * appends them as text fields and FormatToJson writes them as JSON numbers, in the order workId,
 * then operation.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class OperateMyWorkReq : NHSender
    {
        public int mWorkId { get; private set; }
        /// <summary>
        /// A plain int passed through as is; this class does not check its range.
        /// </summary>
        public int mOperation { get; private set; }
        public new OperateMyWorkRsp receiver
        {
            get
            {
                return GetReceiver<OperateMyWorkRsp>();
            }
        }
        public OperateMyWorkReq(int workId, int operation)
        {
            mApi = "/coding/operateMyWork";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorkId = workId;
            mOperation = operation;
			mReceiver = new OperateMyWorkRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("workId" , mWorkId .ToString ());
            mForm.AddField("operation" , mOperation .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("workId");
            jw.Write(mWorkId);
            jw.WritePropertyName("operation");
            jw.Write(mOperation);
            jw.WriteObjectEnd();
            // With workId 42 and operation 2, the stored JSON is {"workId":42,"operation":2}, and
            // the form carries workId=42 and operation=2.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
