/*
 * Has the same shape as GetTopNewReq but targets the getPraiseRank route on pyThonWeb, with the
 * reply read as GetTopPraiseRankRsp. The constructor fixes num and lastRow and also creates the
 * form. FormatToForm emits the values as text fields, and FormatToJson writes them as JSON numbers
 * into mSendData.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetTopPraiseRankReq : NHSender
    {
        public int mNum { get; private set; }
        public int mLastRow { get; private set; }
        public new GetTopPraiseRankRsp receiver
        {
            get
            {
                return GetReceiver<GetTopPraiseRankRsp>();
            }
        }
        public GetTopPraiseRankReq(int num, int lastRow)
        {
            mApi = "/display/getPraiseRank";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mNum = num;
            mLastRow = lastRow;
			mReceiver = new GetTopPraiseRankRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A num of 10 and a lastRow of 0 become the fields num=10 and lastRow=0, and the JSON
            // {"num":10,"lastRow":0}.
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
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
