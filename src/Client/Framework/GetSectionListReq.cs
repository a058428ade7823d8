/*
 * Requests the section list for one lesson by posting lessonId to /featurette/getSectionList, and
 * binds the reply to a GetSectionListRsp created in the constructor.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    // 获取课时列表数据
    public class GetSectionListReq : NHSender
    {
        public int mLessonId { get; private set; }

        public GetSectionListRsp receiver
        {
            get
            {
                return GetReceiver<GetSectionListRsp>();
            }
        }

        public GetSectionListReq(int lessonId)
        {
            mApi = "/featurette/getSectionList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mLessonId = lessonId;

            mReceiver = new GetSectionListRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// The form carries lessonId as text and the JSON body carries it as a number: lesson 7
        /// gives lessonId=7 or {"lessonId":7}. Both come from the same property, so the two
        /// encodings cannot disagree.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("lessonId", mLessonId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("lessonId");
            writer.Write(mLessonId);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
}
