/*
 * Asks SchoolModule, by POST to getMyWork, for a page of works, carrying isSelf, pageNum, lastId
 * and worksType. The constructor stores the four ints and creates the form and response objects.
 * FormatToForm appends them as text fields and FormatToJson writes them as JSON numbers, both in
 * the order isSelf, pageNum, lastId, worksType.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetMyWorkReq : NHSender
    {
        /// <summary>
        /// An int rather than a bool; whatever number the caller gives is sent unchanged.
        /// </summary>
        public int mIsSelf { get; private set; }
        public int mPageNum { get; private set; }
        public int mLastId { get; private set; }
        public int mWorksType { get; private set; }
        public new GetMyWorkRsp receiver
        {
            get
            {
                return GetReceiver<GetMyWorkRsp>();
            }
        }
        public GetMyWorkReq(int isSelf, int pageNum, int lastId, int worksType)
        {
            mApi = "/coding/getMyWork";
            mUrlType = ServerModule.SchoolModule;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mIsSelf = isSelf;
            mPageNum = pageNum;
            mLastId = lastId;
            mWorksType = worksType;
			mReceiver = new GetMyWorkRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("isSelf" , mIsSelf .ToString ());
            mForm.AddField("pageNum" , mPageNum .ToString ());
            mForm.AddField("lastId" , mLastId .ToString ());
            mForm.AddField("worksType" , mWorksType .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("isSelf");
            jw.Write(mIsSelf);
            jw.WritePropertyName("pageNum");
            jw.Write(mPageNum);
            jw.WritePropertyName("lastId");
            jw.Write(mLastId);
            jw.WritePropertyName("worksType");
            jw.Write(mWorksType);
            jw.WriteObjectEnd();
            // With isSelf 1, pageNum 2, lastId 40 and worksType 0, the stored text is
            // {"isSelf":1,"pageNum":2,"lastId":40,"worksType":0}; the form carries the same names
            // with string values.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
