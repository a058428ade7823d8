/*
 * Fetches a page of created works from pyThonWeb by POST, using num, lastId and showState. The
 * constructor captures all three ints and also creates the form and response objects. FormatToForm
 * sends the values as text fields and FormatToJson sends them as JSON numbers, both in the same
 * key order.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetCreateWorkListReq : NHSender
    {
        /// <summary>
        /// Set only by the constructor and read by both formatters, as are lastId and showState.
        /// </summary>
        public int mNum { get; private set; }
        public int mLastId { get; private set; }
        public int mShowState { get; private set; }
        public new GetCreateWorkListRsp receiver
        {
            get
            {
                return GetReceiver<GetCreateWorkListRsp>();
            }
        }
        public GetCreateWorkListReq(int num, int lastId, int showState)
        {
            mApi = "/display/getCreateWorkList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mNum = num;
            mLastId = lastId;
            mShowState = showState;
			mReceiver = new GetCreateWorkListRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("num" , mNum .ToString ());
            mForm.AddField("lastId" , mLastId .ToString ());
            mForm.AddField("showState" , mShowState .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("num");
            jw.Write(mNum);
            jw.WritePropertyName("lastId");
            jw.Write(mLastId);
            jw.WritePropertyName("showState");
            jw.Write(mShowState);
            jw.WriteObjectEnd();
            // With num 20, lastId 0 and showState 1, the stored JSON is
            // {"num":20,"lastId":0,"showState":1}, and the form carries the same names with the
            // values "20", "0" and "1".
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
