/*
 * Fetches a page from the getNewRank route on pyThonWeb by POST, paged by num and lastRow. The
 * constructor records both values and creates the form and the response object. FormatToForm sends
 * them as text fields and FormatToJson as JSON numbers, with the keys in the order num, then
 * lastRow.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetTopNewReq : NHSender
    {
        public int mNum { get; private set; }
        public int mLastRow { get; private set; }
        public new GetTopNewRsp receiver
        {
            get
            {
                return GetReceiver<GetTopNewRsp>();
            }
        }
        public GetTopNewReq(int num, int lastRow)
        {
            mApi = "/display/getNewRank";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mNum = num;
            mLastRow = lastRow;
			mReceiver = new GetTopNewRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("num" , mNum .ToString ());
            mForm.AddField("lastRow" , mLastRow .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("num");
            jw.Write(mNum);
            jw.WritePropertyName("lastRow");
            jw.Write(mLastRow);
            jw.WriteObjectEnd();
            // With num 20 and lastRow 40, the JSON is {"num":20,"lastRow":40}, and the form
            // carries num=20 and lastRow=40.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
