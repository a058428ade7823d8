/*
 * Groups six POST requests on the pyThonWeb server module around homework works and course prizes.
 * They read a work draft by worksType, read a work by id, update a work's sharing details, read
 * the latest prize of a course, accept a prize, and submit a delivery address. Every class stores
 * its constructor arguments in properties with private setters, so a request's payload is fixed
 * once it is built. Each also creates its own response object and URL-encoded form. FormatToForm
 * and FormatToJson then write the stored values, in matching order, into mForm or into mSendData
 * before calling the base method.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    #region 获取预览作品信息
    /// <summary>
    /// Posts to /homework/getFreeWorkDraft with worksType as its only field; the reply is read as a
    /// GetPreHomeWorkRsp.
    /// </summary>
    public class GetPreHomeWorkReq : NHSender
    {
        public int mWorksType { get; private set; }

        public GetPreHomeWorkRsp receiver
        {
            get
            {
                return GetReceiver<GetPreHomeWorkRsp>();
            }
        }

        public GetPreHomeWorkReq(
            int worksType) 
        {
            mApi = "/homework/getFreeWorkDraft";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mWorksType = worksType;

            mReceiver = new GetPreHomeWorkRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// worksType goes out as text, so 2 becomes worksType=2; the stored value is sent without
        /// any check.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("worksType", mWorksType.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("worksType");
            writer.Write(mWorksType);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion

    #region 接受奖品
    /// <summary>
    /// Accepts a course prize by posting four integers under courseId, coursePrizeId, terminalType
    /// and index to /course/acceptCoursePrize.
    /// </summary>
    public class AcceptCoursePrizeReq : NHSender
    {
        public int mCourseId { get; private set; }
        public int mCoursePrizeId { get; private set; }
        public int mTerminalType { get; private set; }
        public int mIndex { get; private set; }
        

        /// <summary>
        /// Typed access to the AcceptCoursePrizeRsp created in the constructor; GetReceiver hands
        /// back mReceiver as that type.
        /// </summary>
        public AcceptCoursePrizeRsp receiver
        {
            get
            {
                return GetReceiver<AcceptCoursePrizeRsp>();
            }
        }

        public AcceptCoursePrizeReq(
            int courseId,
            int coursePrizeId,
            int terminalType,
            int index) 
        {
            mApi = "/course/acceptCoursePrize";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mCourseId = courseId;
            mCoursePrizeId = coursePrizeId;
            mTerminalType = terminalType;
            mIndex = index;

            mReceiver = new AcceptCoursePrizeRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// All four values are integers, so every form field is a ToString result. For example,
        /// courseId 10 and index 0 give courseId=10 and index=0, and zero is sent like any other
        /// value.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            mForm.AddField("coursePrizeId", mCoursePrizeId.ToString());
            mForm.AddField("terminalType", mTerminalType.ToString());
            mForm.AddField("index", mIndex.ToString());
            return base.FormatToForm();
        }

        /// <summary>
        /// Writes the same four keys as numbers, in the same order, for example
        /// {"courseId":10,"coursePrizeId":4,"terminalType":1,"index":0}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("courseId");
            writer.Write(mCourseId);
            writer.WritePropertyName("coursePrizeId");
            writer.Write(mCoursePrizeId);
            writer.WritePropertyName("terminalType");
            writer.Write(mTerminalType);
            writer.WritePropertyName("index");
            writer.Write(mIndex);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion

    #region 提交地址
    /// <summary>
    /// Posts a delivery address for a course prize to /prize/submitAddress; it carries the same
    /// fields as SubmitCoursePrizeAddressReq except prizeIndex.
    /// </summary>
    public class SubmitAddressReq : NHSender
    {
        public int mCourseId { get; private set; }
        public int mCoursePrizeId { get; private set; }
        public int mCityId { get; private set; }
        public string mAddress { get; private set; }
        public string mMobile { get; private set; }
        public string mUsername { get; private set; }
        public string mStudentName { get; private set; }

        public SubmitAddressRsp receiver
        {
            get
            {
                return GetReceiver<SubmitAddressRsp>();
            }
        }

        /// <summary>
        /// Arguments are stored unchecked, so an empty address, mobile, username or studentName is
        /// passed to both writers as an empty value.
        /// </summary>
        public SubmitAddressReq(
            int courseId,
            int coursePrizeId,
            int cityId,
            string address,
            string mobile,
            string username,
            string studentName) 
        {
            mApi = "/prize/submitAddress";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mCourseId = courseId;
            mCoursePrizeId = coursePrizeId;
            mCityId = cityId;
            mAddress = address;
            mMobile = mobile;
            mUsername = username;
            mStudentName = studentName;

            mReceiver = new SubmitAddressRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// The three integer ids are turned into text and the four strings are added as they are,
        /// giving seven fields.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            mForm.AddField("coursePrizeId", mCoursePrizeId.ToString());
            mForm.AddField("cityId", mCityId.ToString());
            mForm.AddField("address", mAddress);
            mForm.AddField("mobile", mMobile);
            mForm.AddField("username", mUsername);
            mForm.AddField("studentName", mStudentName);
            return base.FormatToForm();
        }

        /// <summary>
        /// Writes seven JSON keys in the same order as the form, with numbers for the ids and
        /// quoted strings for the rest.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("courseId");
            writer.Write(mCourseId);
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

            // mSendData is filled before the base call, so the base method sees the finished JSON.
            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion
    #region 获取奖品信息

    /// <summary>
    /// Asks for the latest prize of one course by posting courseId to /course/getLastCoursePrize;
    /// the reply fills a GetLastCoursePrizeRsp.
    /// </summary>
    public class GetLastCoursePrizeReq : NHSender
    {
        public int mCourseId { get; private set; }

        public GetLastCoursePrizeRsp receiver
        {
            get
            {
                return GetReceiver<GetLastCoursePrizeRsp>();
            }
        }

        public GetLastCoursePrizeReq(
            int courseId) 
        {
            mApi = "/course/getLastCoursePrize";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mCourseId = courseId;

            mReceiver = new GetLastCoursePrizeRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// For course 10 this adds courseId=10, while FormatToJson below writes {"courseId":10}.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("courseId");
            writer.Write(mCourseId);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
    #endregion

    // 获取指定的作品
    public class GetHomeworkReq : NHSender
    {
        /// <summary>
        /// Id of the work to load, sent as workId in both encodings.
        /// </summary>
        public int mWorkId { get; private set; }

        public GetHomeworkRsp receiver
        {
            get
            {
                return GetReceiver<GetHomeworkRsp>();
            }
        }

        public GetHomeworkReq(int workId) 
        {
            mApi = "/homework/getHomework";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mWorkId = workId;

            mReceiver = new GetHomeworkRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // For work 8 this adds workId=8, and FormatToJson writes {"workId":8}.
            mForm.AddField("workId", mWorkId.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("workId");
            writer.Write(mWorkId);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    #region 分享作品
    /// <summary>
    /// Updates a work's details through /homework/updateWork, mixing text fields with integer
    /// state, keyboard and category values.
    /// </summary>
    public class UpdateWorkReq : NHSender
    {
        public int mWorkId { get; private set; }
        public string mOperationBrief { get; private set; }
        public string mWorksBrief { get; private set; }
        public string mComment { get; private set; }
        public string mWorkName { get; private set; }
        public string mWorksImage { get; private set; }
        /// <summary>
        /// Integer sent as showState; its value is not checked here.
        /// </summary>
        public int mShowState { get; private set; }
        public int mKeyboardType { get; private set; }
        public int mWorksCategory { get; private set; }

        public UpdateWorkRsp receiver
        {
            get
            {
                return GetReceiver<UpdateWorkRsp>();
            }
        }

        /// <summary>
        /// The nine arguments fill nine properties one to one; nothing is validated, so a null or
        /// empty string is passed to the writers as given.
        /// </summary>
        public UpdateWorkReq(
            int workId,
            string operationBrief,
            string worksBrief,
            string comment,
            string workName,
            string worksImage,
            int showState,
            int keyboardType,
            int worksCategory) 
        {
            mApi = "/homework/updateWork";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mWorkId = workId;
            mOperationBrief = operationBrief;
            mWorksBrief = worksBrief;
            mComment = comment;
            mWorkName = workName;
            mWorksImage = worksImage;
            mShowState = showState;
            mKeyboardType = keyboardType;
            mWorksCategory = worksCategory;

            mReceiver = new UpdateWorkRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Builds nine form fields: workId, showState, keyboardType and worksCategory go through
        /// ToString, and the five strings go in unchanged. The order matches FormatToJson.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("workId", mWorkId.ToString());
            mForm.AddField("operationBrief", mOperationBrief);
            mForm.AddField("worksBrief", mWorksBrief);
            mForm.AddField("comment", mComment);
            mForm.AddField("workName", mWorkName);
            mForm.AddField("worksImage", mWorksImage);
            mForm.AddField("showState", mShowState.ToString());
            mForm.AddField("keyboardType", mKeyboardType.ToString());
            mForm.AddField("worksCategory", mWorksCategory.ToString());
            return base.FormatToForm();
        }

        /// <summary>
        /// Uses the same nine keys as the form, but workId and the three state values are written
        /// as JSON numbers, so showState 1 appears as 1 and not "1"; the five strings are written
        /// as JSON strings.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("workId");
            writer.Write(mWorkId);
            writer.WritePropertyName("operationBrief");
            writer.Write(mOperationBrief);
            writer.WritePropertyName("worksBrief");
            writer.Write(mWorksBrief);
            writer.WritePropertyName("comment");
            writer.Write(mComment);
            writer.WritePropertyName("workName");
            writer.Write(mWorkName);
            writer.WritePropertyName("worksImage");
            writer.Write(mWorksImage);
            writer.WritePropertyName("showState");
            writer.Write(mShowState);
            writer.WritePropertyName("keyboardType");
            writer.Write(mKeyboardType);
            writer.WritePropertyName("worksCategory");
            writer.Write(mWorksCategory);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            // The base call comes last so that it sees mSendData already filled.
            return base.FormatToJson();
        }
    }
    #endregion
}
