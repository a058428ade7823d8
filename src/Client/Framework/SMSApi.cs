/*
 * Defines five POST requests on pyThonWeb for verification-code login and student data. They
 * request a code for a phone number, log in with mobile and checkCode, fetch student info or
 * student-and-game info by token, and fetch a recommend list. Each constructor sets the endpoint,
 * method and form content type and creates the response object; all of them except
 * GetRecommendListReq also create a URL-encoded form. Their FormatToForm and FormatToJson
 * overrides write the stored strings under fixed keys, or under kTokenKey for the two token
 * requests, and then call the base method.
 */
using System.Text;
using LitJson;
using BestHTTP;
using BestHTTP.Forms;

namespace Client.Framework
{
    // 验证码获取
    public class GetVerificationCodeReq : NHSender
    {
        /// <summary>
        /// The phone number is kept as a string, so leading zeros or a plus sign pass through
        /// unchanged; it is not validated here.
        /// </summary>
        public string mPhoneNum { get; private set; }

        public GetVerificationCodeRsp receiver
        {
            get
            {
                return GetReceiver<GetVerificationCodeRsp>();
            }
        }

        public GetVerificationCodeReq(string phoneNum)
        {
            mApi = "/sms/getVerificationCode";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mPhoneNum = phoneNum;

            mReceiver = new GetVerificationCodeRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // Adds the number as the single field phoneNum, and FormatToJson writes it as
            // {"phoneNum":"..."} with the value quoted.
            mForm.AddField("phoneNum", mPhoneNum);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("phoneNum");
            writer.Write(mPhoneNum);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 手机注册，验证码登录
    public class LoginByMobileReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mCheckCode { get; private set; }

        public LoginByMobileRsp receiver
        {
            get
            {
                return GetReceiver<LoginByMobileRsp>();
            }
        }

        /// <summary>
        /// Stores mobile and checkCode exactly as passed, and both formatters send them in that
        /// order.
        /// </summary>
        public LoginByMobileReq(
            string mobile,
            string checkCode) 
        {
            mApi = "/student/loginByMobile";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mCheckCode = checkCode;

            mReceiver = new LoginByMobileRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("checkCode", mCheckCode);
            return base.FormatToForm();
        }

        /// <summary>
        /// Writes {"mobile":...,"checkCode":...} with both values as JSON strings, even if the code
        /// is all digits.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("checkCode");
            writer.Write(mCheckCode);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 获得用户信息
    public class GetStudentInfoReq : NHSender
    {
        public string mToken { get; private set; }

        public GetStudentInfoRsp receiver
        {
            get
            {
                return GetReceiver<GetStudentInfoRsp>();
            }
        }

        public GetStudentInfoReq(
            string token) 
        {
            mApi = "/student/getStudentInfo";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mToken = token;

            mReceiver = new GetStudentInfoRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Uses kTokenKey as the field name rather than a literal, so the key matches whatever that
        /// constant holds; the token value is added unchanged.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField(kTokenKey, mToken);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            // Uses the same kTokenKey name in JSON, giving an object with one string property that
            // holds the token.
            writer.WritePropertyName(kTokenKey);
            writer.Write(mToken);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }

    // 获取推荐列新
    public class GetRecommendListReq : NHSender
    {
        /// <summary>
        /// Typed access to the GetRecommendListGGRsp built in the constructor.
        /// </summary>
        public GetRecommendListGGRsp receiver
        {
            get
            {
                return GetReceiver<GetRecommendListGGRsp>();
            }
        }

        /// <summary>
        /// Takes no parameters, creates no form and overrides no formatter, so the endpoint alone
        /// distinguishes this call.
        /// </summary>
        public GetRecommendListReq()
        {
            mApi = "/advertPut/getRecommendList";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mReceiver = new GetRecommendListGGRsp();
        }
    }

    // 获取用户信息
    public class GetStudentAndGameInfoReq : NHSender
    {
        public string mToken { get; private set; }

        public GetStudentAndGameInfoRsp receiver
        {
            get
            {
                return GetReceiver<GetStudentAndGameInfoRsp>();
            }
        }

        /// <summary>
        /// Same shape as GetStudentInfoReq, but it posts to /student/getStudentAndGameInfo and
        /// reads its reply as a GetStudentAndGameInfoRsp.
        /// </summary>
        public GetStudentAndGameInfoReq(string token)
        {
            mApi = "/student/getStudentAndGameInfo";
            mUrlType = ServerModule.pyThonWeb;
            mHttpMethods = (int)HTTPMethods.Post;
            mContentType = ContentType.Form;

            mToken = token;

            mReceiver = new GetStudentAndGameInfoRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        /// <summary>
        /// Sends the token under kTokenKey as the only form field, and FormatToJson mirrors it as a
        /// single JSON string property.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField(kTokenKey, mToken);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();
            writer.WritePropertyName(kTokenKey);
            writer.Write(mToken);
            writer.WriteObjectEnd();

            mSendData = sb.ToString();
            
            return base.FormatToJson();
        }
    }
}
