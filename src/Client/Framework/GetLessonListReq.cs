/*
 * Requests the lessons of a course from pyThonWeb by POST. The course id is a string, while
 * terminalType, needStarInfo and needPrizeInfo are ints. The constructor stores all four, and the
 * two formatters emit them in one fixed order, either as form text or as a JSON object.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class GetLessonListReq : NHSender
    {
        public string mCourseId { get; private set; }
        public int mTerminalType { get; private set; }
        /// <summary>
        /// This value and needPrizeInfo are plain ints, not bools, so whatever number the caller
        /// passes is sent through as is.
        /// </summary>
        public int mNeedStarInfo { get; private set; }
        public int mNeedPrizeInfo { get; private set; }
        public new GetLessonListRsp receiver
        {
            get
            {
                return GetReceiver<GetLessonListRsp>();
            }
        }
        public GetLessonListReq(string courseId, int terminalType, int needStarInfo, int needPrizeInfo)
        {
            mApi = "/course/getLessonList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods =	 Method.Post;
			mContentType = ContentType.Form;
            mCourseId = courseId;
            mTerminalType = terminalType;
            mNeedStarInfo = needStarInfo;
            mNeedPrizeInfo = needPrizeInfo;
			mReceiver = new GetLessonListRsp();
			mForm = new HTTPUrlEncodedForm();
		}

		public override HTTPFormBase FormatToForm()
        {
            // courseId is already a string and goes into the form unchanged; only the three ints
            // pass through ToString.
            mForm.AddField("courseId" ,  mCourseId );
            mForm.AddField("terminalType" , mTerminalType .ToString ());
            mForm.AddField("needStarInfo" , mNeedStarInfo .ToString ());
            mForm.AddField("needPrizeInfo" , mNeedPrizeInfo .ToString ());
            return base.FormatToForm();
        }

		public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            var jw = new LitJson.JsonWriter(sb);
            jw.WriteObjectStart();
            jw.WritePropertyName("courseId");
            jw.Write(mCourseId);
            jw.WritePropertyName("terminalType");
            jw.Write(mTerminalType);
            jw.WritePropertyName("needStarInfo");
            jw.Write(mNeedStarInfo);
            jw.WritePropertyName("needPrizeInfo");
            jw.Write(mNeedPrizeInfo);
            jw.WriteObjectEnd();
            // With courseId "7", terminalType 1, needStarInfo 1 and needPrizeInfo 0, the stored
            // JSON is {"courseId":"7","terminalType":1,"needStarInfo":1,"needPrizeInfo":0}; only
            // courseId is quoted, because it is the one string.
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
