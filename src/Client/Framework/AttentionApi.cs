/*
 * Builds four POST requests for the pyThonWeb server module. They page through new comment
 * messages, page through praise lists, and ask for a new-message count. Each class derives from
 * NHSender, fills mApi, mUrlType, mHttpMethods and mContentType in its constructor, and pairs
 * itself with a fresh response object in mReceiver. Requests that carry parameters also create a
 * URL-encoded form and override FormatToForm and FormatToJson. These write the same values either
 * as form fields or as a flat JSON object kept in mSendData, and then hand off to the base method.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    #region 新消息列表
    // 新消息列表请求
    public class GetNewCommentMsgListReq : NHSender
    {
        /// <summary>
        /// Page number sent as pageNum; it is stored as given with no range check, so zero or
        /// negative values go out unchanged.
        /// </summary>
        public int mPageNum { get; private set; }

        /// <summary>
        /// Typed access to the response: the constructor sets mReceiver to a
        /// GetNewCommentMsgListRsp, and GetReceiver returns it as that type.
        /// </summary>
        public GetNewCommentMsgListRsp receiver
        {
            get
            {
                return GetReceiver<GetNewCommentMsgListRsp>();
            }
        }

        public GetNewCommentMsgListReq(int pageNum)
        {
            mApi = "/display/getNewCommentMsgList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mPageNum = pageNum;

            mReceiver = new GetNewCommentMsgListRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Adds pageNum as text, so page 3 becomes the field pageNum=3, then defers to the base
        /// implementation; mForm is not cleared here before the field is added.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("pageNum", mPageNum.ToString());
            return base.FormatToForm();
        }

        /// <summary>
        /// Writes the same value as a JSON number, so page 3 gives {"pageNum":3}; the text is
        /// stored in mSendData before the base method runs.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("pageNum");
            writer.Write(mPageNum);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 获取点赞列表
    public class GetPraiseListReq : NHSender
    {
        public int mPageNum { get; private set; }
        public int mPraiseId { get; private set; }

        public GetPraiseListGRsp receiver
        {
            get
            {
                return GetReceiver<GetPraiseListGRsp>();
            }
        }

        /// <summary>
        /// Both ids go into read-only properties that the two writers read later, and both
        /// encodings emit them in the order pageNum then praiseId.
        /// </summary>
        public GetPraiseListReq(int pageNum, int praiseId)
        {
            mApi = "/littleApp/getPraiseList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mPageNum = pageNum;
            mPraiseId = praiseId;

            mReceiver = new GetPraiseListGRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("pageNum", mPageNum.ToString());
            mForm.AddField("praiseId", mPraiseId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("pageNum");
            writer.Write(mPageNum);
            writer.WritePropertyName("praiseId");
            writer.Write(mPraiseId);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 获取新消息点赞列表
    public class GetNewPraiseListReq : NHSender
    {
        public int mPageNum { get; private set; }

        public GetNewPraiseListGRsp receiver
        {
            get
            {
                return GetReceiver<GetNewPraiseListGRsp>();
            }
        }

        public GetNewPraiseListReq(int pageNum)
        {
            mApi = "/littleApp/getNewPraiseList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mPageNum = pageNum;

            mReceiver = new GetNewPraiseListGRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("pageNum", mPageNum.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("pageNum");
            writer.Write(mPageNum);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 获取新消息数量
    public class GetNewMsgNumReq : NHSender
    {
        public GetNewMsgNumRsp receiver
        {
            get
            {
                return GetReceiver<GetNewMsgNumRsp>();
            }
        }

        /// <summary>
        /// Takes no parameters: it creates no form and overrides neither formatting method, so it
        /// sends no fields of its own.
        /// </summary>
        public GetNewMsgNumReq()
        {
            mApi = "/display/getNewMsgNum";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetNewMsgNumRsp();
        }
    }
    #endregion
}
