/*
 * Holds two POST requests to the pyThonWeb server module. One asks for city information by a
 * single integer id, and the other submits a postal address for a course prize. The constructor
 * sets the endpoint, method and form content type, stores the arguments in private-set properties,
 * and creates the matching response object and an empty URL-encoded form. FormatToForm and
 * FormatToJson then turn those properties into either form fields or a JSON object in mSendData,
 * in the same field order, before calling the base method.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    #region 获取城市信息
    public class GetCityInfoReq : NHSender
    {
        public int mId { get; private set; }

        public GetCityInfoRsp receiver
        {
            get
            {
                return GetReceiver<GetCityInfoRsp>();
            }
        }

        /// <summary>
        /// For id 12, FormatToForm adds id=12 and FormatToJson stores {"id":12}.
        /// </summary>
        public GetCityInfoReq(int id) 
        {
            mApi = "/prize/getCityInfo";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mId = id;

            mReceiver = new GetCityInfoRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("id", mId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("id");
            writer.Write(mId);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion

    #region 课程获取奖品的地址
     /// <summary>
     /// Carries the same fields as SubmitAddressReq plus a prizeIndex between courseId and
     /// coursePrizeId, and posts them to /prize/submitCoursePrizeAddress.
     /// </summary>
     public class SubmitCoursePrizeAddressReq : NHSender
    {
        public int mCourseId { get; private set; }
        public int mPrizeIndex { get; private set; }
        public int mCoursePrizeId { get; private set; }
        public int mCityId { get; private set; }
        public string mAddress { get; private set; }
        public string mMobile { get; private set; }
        public string mUsername { get; private set; }
        public string mStudentName { get; private set; }

        public SubmitCoursePrizeAddressRsp receiver
        {
            get
            {
                return GetReceiver<SubmitCoursePrizeAddressRsp>();
            }
        }

        /// <summary>
        /// The four string arguments are kept exactly as passed, with no trimming or empty check;
        /// the integers become text only when the form is built.
        /// </summary>
        public SubmitCoursePrizeAddressReq(
            int courseId,
            int prizeIndex,
            int coursePrizeId,
            int cityId,
            string address,
            string mobile,
            string username,
            string studentName) 
        {
            mApi = "/prize/submitCoursePrizeAddress";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mCourseId = courseId;
            mPrizeIndex = prizeIndex;
            mCoursePrizeId = coursePrizeId;
            mCityId = cityId;
            mAddress = address;
            mMobile = mobile;
            mUsername = username;
            mStudentName = studentName;

            mReceiver = new SubmitCoursePrizeAddressRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Integers are converted with ToString, while address, mobile, username and studentName
        /// are added unchanged, eight fields in all.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            mForm.AddField("prizeIndex", mPrizeIndex.ToString());
            mForm.AddField("coursePrizeId", mCoursePrizeId.ToString());
            mForm.AddField("cityId", mCityId.ToString());
            mForm.AddField("address", mAddress);
            mForm.AddField("mobile", mMobile);
            mForm.AddField("username", mUsername);
            mForm.AddField("studentName", mStudentName);
            return base.FormatToForm();
        }

        /// <summary>
        /// In JSON the ids stay numbers and the four strings become quoted JSON strings, so values
        /// that are typed here are all text in the form.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("courseId");
            writer.Write(mCourseId);
            writer.WritePropertyName("prizeIndex");
            writer.Write(mPrizeIndex);
            writer.WritePropertyName("coursePrizeId");
            writer.Write(mCoursePrizeId);
            writer.WritePropertyName("cityId");
            writer.Write(mCityId);
            writer.WritePropertyName("address");
            writer.Write(mAddress);
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("username");
            writer.Write(mUsername);
            writer.WritePropertyName("studentName");
            writer.Write(mStudentName);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion
}
