/*
 * Requests one page of comment messages from the pyThonWeb server by POST, sending a single
 * pageNum value. The constructor sets the route and creates the form. FormatToForm adds pageNum as
 * text, and FormatToJson writes it as a number into mSendData before handing off to the base.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetCommentMsgListReq : NHSender
    {
        public int mPageNum { get; private set; }
        public new GetCommentMsgListRsp receiver
        {
            get
            {
                return GetReceiver<GetCommentMsgListRsp>();
            }
        }
        public GetCommentMsgListReq(int pageNum)
        {
            mApi = "/display/getCommentMsgList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mPageNum = pageNum;
			mReceiver = new GetCommentMsgListRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // A pageNum of 3 is sent as the form field pageNum=3, while FormatToJson stores
            // {"pageNum":3} with the number unquoted.
            mForm.AddField("pageNum" , mPageNum .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("pageNum");
            jw.Write(mPageNum);
            jw.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
