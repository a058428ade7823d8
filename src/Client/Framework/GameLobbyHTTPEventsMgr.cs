/*
 * Request objects for the lobby endpoints under /user. Each constructor fixes the endpoint path,
 * the URL type, POST and form content type, and creates a fresh response object; a typed receiver
 * property, where present, hands that object back through GetReceiver. Requests that take
 * parameters keep them in read-only properties, create an HTTPUrlEncodedForm, and offer two
 * encodings of the same fields. FormatToForm adds the fields to that form, and FormatToJson writes
 * them as one flat JSON object into mSendData; each then calls the base implementation. Requests
 * without parameters create no form and override neither method.
 */
using System.Text;
using LitJson;

using BestHTTP.Forms;

namespace Client.Framework
{
    /// <summary>
    /// 获取场景
    /// </summary>
    public class MyScenesReq : NHSender
    {
        /// <summary>
        /// Returns the object the constructor stored in mReceiver, typed as MyScenesRsp through
        /// GetReceiver. Every typed receiver property in this file names the same class that its
        /// constructor creates.
        /// </summary>
        public MyScenesRsp receiver
        {
            get
            {
                return GetReceiver<MyScenesRsp>();
            }
        }

        /// <summary>
        /// Takes no arguments and creates no form, and the class overrides neither FormatToForm nor
        /// FormatToJson. This class adds no fields of its own to the request.
        /// </summary>
        public MyScenesReq()
        {
            mApi = "/user/myScenes";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new MyScenesRsp();
        }
    }

    /// <summary>
    /// 每日打开APP
    /// </summary>
    public class OpenAppReq : NHSender
    {
        public OpenAppRsp receiver
        {
            get
            {
                return GetReceiver<OpenAppRsp>();
            }
        }

        public OpenAppReq()
        {
            mApi = "/user/openApp";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new OpenAppRsp();
        }
    }

    /// <summary>
    /// 四个爱心
    /// </summary>
    public class LifeReq : NHSender
    {
        public LifeRsp receiver
        {
            get
            {
                return GetReceiver<LifeRsp>();
            }
        }

        public LifeReq()
        {
            mApi = "/user/life";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new LifeRsp();
        }
    }

    /// <summary>
    /// 获取我的闯关记录
    /// </summary>
    public class MyMapListReq : NHSender
    {
        /// <summary>
        /// Kept as a string, so it goes into the form as is and is written as a quoted JSON string.
        /// AddThroughReq holds its scenesId as an int and writes a JSON number instead.
        /// </summary>
        public string mScenesId { get; private set; }

        public MyMapListRsp receiver
        {
            get
            {
                return GetReceiver<MyMapListRsp>();
            }
        }

        /// <summary>
        /// The scene id is stored unchecked; it is only sent once one of the two format methods
        /// runs.
        /// </summary>
        public MyMapListReq(string scenesId)
        {
            mApi = "/user/myMapList";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mScenesId = scenesId;
            mReceiver = new MyMapListRsp();
            // The form is created once per request object and is filled only when FormatToForm
            // runs.
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // Adds to the form made in the constructor, before base.FormatToForm is called; every
            // override in these files keeps that order.
            mForm.AddField("scenesId", mScenesId);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // Builds the one-property object in a fresh StringBuilder and assigns the text to
            // mSendData before calling base.FormatToJson. For id "7" the text is {"scenesId":"7"},
            // quoted because the property is a string.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("scenesId");
            writer.Write(mScenesId);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 添加兄弟弟弟妹妹
    /// </summary>
    public class AddStudentReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mStudentId { get; private set; }

        public AddStudentRsp receiver
        {
            get
            {
                return GetReceiver<AddStudentRsp>();
            }
        }

        /// <summary>
        /// Both values are strings and are sent in the order mobile, then studentId, in both
        /// encodings.
        /// </summary>
        public AddStudentReq(string mobile, string studentId)
        {
            mApi = "/user/addStudent";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mMobile = mobile;
            mStudentId = studentId;
            mReceiver = new AddStudentRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("studentId", mStudentId);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("studentId");
            writer.Write(mStudentId);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 添加邀请
    /// </summary>
    public class AddInviteReq : NHSender
    {
        public string mCode { get; private set; }

        public AddInviteRsp receiver
        {
            get
            {
                return GetReceiver<AddInviteRsp>();
            }
        }

        public AddInviteReq(string code)
        {
            mApi = "/user/addInvite";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mCode = code;
            mReceiver = new AddInviteRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // The field name is the constant kCodeKey, which is not declared in this class, rather
            // than a literal. The form field and the JSON property therefore share whatever name
            // that constant holds, as in RegisterCreateReq.
            mForm.AddField(kCodeKey, mCode);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName(kCodeKey);
            writer.Write(mCode);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 答题闯关
    /// </summary>
    public class AddThroughReq : NHSender
    {
        public int mScenesId { get; private set; }
        public int mMapNo { get; private set; }
        public string mAnswer { get; private set; }
        public int mIsPass { get; private set; }
        public int mAnswerCount { get; private set; }
        public int mRightCount { get; private set; }
        public long mSpendTime { get; private set; }

        public AddThroughRsp receiver
        {
            get
            {
                return GetReceiver<AddThroughRsp>();
            }
        }

        /// <summary>
        /// Captures seven values. The ints and the long become decimal text in the form but JSON
        /// numbers in the body, while answer stays a string in both.
        /// </summary>
        public AddThroughReq(int scenesId, int mapNo, string answer, int isPass, int answerCount, int rightCount, long spendTime)
        {
            mApi = "/user/addThrough";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mScenesId = scenesId;
            mMapNo = mapNo;
            mAnswer = answer;
            mIsPass = isPass;
            mAnswerCount = answerCount;
            mRightCount = rightCount;
            mSpendTime = spendTime;
            mReceiver = new AddThroughRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // Example: scenesId 3, mapNo 12, isPass 1 and spendTime 4500 become the form text
            // fields scenesId=3, mapNo=12, isPass=1 and spendTime=4500, each via ToString.
            mForm.AddField("scenesId", mScenesId.ToString());
            mForm.AddField("mapNo", mMapNo.ToString());
            mForm.AddField("answer", mAnswer);
            mForm.AddField("isPass", mIsPass.ToString());
            mForm.AddField("answerCount", mAnswerCount.ToString());
            mForm.AddField("rightCount", mRightCount.ToString());
            mForm.AddField("spendTime", mSpendTime.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // With the same values and answer "A", the body reads
            // {"scenesId":3,"mapNo":12,"answer":"A","isPass":1,...,"spendTime":4500}. The numbers
            // are unquoted, and spendTime goes through the long overload of Write.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("scenesId");
            writer.Write(mScenesId);
            writer.WritePropertyName("mapNo");
            writer.Write(mMapNo);
            writer.WritePropertyName("answer");
            writer.Write(mAnswer);
            writer.WritePropertyName("isPass");
            writer.Write(mIsPass);
            writer.WritePropertyName("answerCount");
            writer.Write(mAnswerCount);
            writer.WritePropertyName("rightCount");
            writer.Write(mRightCount);
            writer.WritePropertyName("spendTime");
            writer.Write(mSpendTime);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 获取邀请列表
    /// </summary>
    public class GetInviteReq : NHSender
    {
        public int mInviteType { get; private set; }

        public GetInviteRsp receiver
        {
            get
            {
                return GetReceiver<GetInviteRsp>();
            }
        }

        public GetInviteReq(int inviteType)
        {
            mApi = "/user/getInvite";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;
            mInviteType = inviteType;
            mReceiver = new GetInviteRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // The int is converted to text for the form, so inviteType 2 becomes inviteType=2 here
            // and {"inviteType":2} in the JSON body.
            mForm.AddField("inviteType", mInviteType.ToString());
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("inviteType");
            writer.Write(mInviteType);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    public class ShareReq : NHSender
    {
        /// <summary>
        /// Declares no typed receiver property; the response stays in a plain NHReceiver and has no
        /// share-specific type in this file.
        /// </summary>
        public ShareReq()
        {
            mApi = "/user/share";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new NHReceiver();
        }
    }

    /// <summary>
    /// 获取分享列表
    /// </summary>
    public class GetShareReq : NHSender
    {
        public GetShareRsp receiver
        {
            get
            {
                return GetReceiver<GetShareRsp>();
            }
        }

        /// <summary>
        /// Same shape as MyScenesReq: no parameters and no form, with the answer read back as
        /// GetShareRsp.
        /// </summary>
        public GetShareReq()
        {
            mApi = "/user/getShare";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetShareRsp();
        }
    }

    /// <summary>
    /// 击败所有人
    /// </summary>
    public class BeatAllRateReq : NHSender
    {

        public BeatAllRateRsp receiver
        {
            get
            {
                return GetReceiver<BeatAllRateRsp>();
            }
        }

        /// <summary>
        /// Sends no fields of its own; only the response type, BeatAllRateRsp, sets it apart from
        /// the other parameterless requests.
        /// </summary>
        public BeatAllRateReq()
        {
            mApi = "/user/beatAllRate";
            mUrlType = 0;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new BeatAllRateRsp();
        }
    }
}
