/*
 * Requests the details of one work from SchoolModule, by POST to getWorkInfo, identified by
 * workId. The constructor fixes the route and creates the form and response objects. FormatToForm
 * adds workId as text, and FormatToJson writes it as a JSON number into mSendData.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetWorkInfoReq : NHSender
    {
        public int mWorkId { get; private set; }
        public new GetWorkInfoRsp receiver
        {
            get
            {
                return GetReceiver<GetWorkInfoRsp>();
            }
        }
        public GetWorkInfoReq(int workId)
        {
            mApi = "/coding/getWorkInfo";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorkId = workId;
			mReceiver = new GetWorkInfoRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A workId of 42 is sent as workId=42 in the form and stored as {"workId":42} by
            // FormatToJson.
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
