/*
 * Asks SchoolModule, by POST to getWorksMore, for works of one type. The constructor stores
 * workType and creates the form and response objects. FormatToForm appends the type as text, and
 * FormatToJson writes it as a JSON number into mSendData before returning the base result.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetWorksMoreReq : NHSender
    {
        public int mWorkType { get; private set; }
        public new GetWorksMoreRsp receiver
        {
            get
            {
                return GetReceiver<GetWorksMoreRsp>();
            }
        }
        public GetWorksMoreReq(int workType)
        {
            mApi = "/coding/getWorksMore";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mWorkType = workType;
			mReceiver = new GetWorksMoreRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A workType of 1 becomes the field workType=1 and, in JSON, {"workType":1}.
            mForm.AddField("workType" , mWorkType .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("workType");
            jw.Write(mWorkType);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
