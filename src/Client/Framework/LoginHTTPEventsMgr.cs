/*
 * Account requests for login, registration, password recovery and account deletion. Each is a POST
 * with form content type and sets mUrlType to ServerModule.warmUp instead of the literal 0 used by
 * the lobby requests. Constructors capture their arguments, create a url-encoded form where there
 * are parameters, and pick a typed response class or the plain NHReceiver. FormatToForm and
 * FormatToJson encode the same string fields under the same names, and the JSON variant stores its
 * text in mSendData before calling the base method. Registration and recovery use separate
 * send-code, check-code and final request classes, and each carries the mobile number on its own.
 */
using BestHTTP.Forms;
using LitJson;
using System.Text;
using UnityEngine;

namespace Client.Framework
{
    /// <summary>
    /// 登录
    /// </summary>
    public class LoginReq : NHSender
    {
        /// <summary>
        /// Login name and password are kept as plain strings and placed unchanged into the form or
        /// JSON; this class does not transform them.
        /// </summary>
        public string mLoginName { get; private set; }
        public string mPassword { get; private set; }

        public LoginRsp receiver
        {
            get
            {
                // Returns the LoginRsp created in the constructor, through GetReceiver.
                return GetReceiver<LoginRsp>();
            }
        }

        public LoginReq(string loginName, string password)
        {
            // The path lies under /poetry/student, like every other request in this file except
            // DelAccountReq.
            mApi = "/poetry/student/login";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mLoginName = loginName;
            mPassword = password;
            mReceiver = new LoginRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("loginName", mLoginName);
            mForm.AddField("password", mPassword);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // For loginName "u1" and password "pw", the body is
            // {"loginName":"u1","password":"pw"}.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("loginName");
            writer.Write(mLoginName);
            writer.WritePropertyName("password");
            writer.Write(mPassword);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 注册检测手机号是否已被注册
    /// </summary>
    public class RegisterMobileExistsReq : NHSender
    {
        public string mMobile { get; private set; }

        /// <summary>
        /// Sends only the mobile. No typed receiver property is defined, so the reply stays a plain
        /// NHReceiver.
        /// </summary>
        public RegisterMobileExistsReq(string mobile)
        {
            mApi = "/poetry/student/register-mobile-exists";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 注册创建账号
    /// </summary>
    public class RegisterCreateReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mUsername { get; private set; }
        public string mPassword { get; private set; }
        /// <summary>
        /// Sent under the name held by kCodeKey, not under passwordCode as in the check-code
        /// requests.
        /// </summary>
        public string mCode { get; private set; }

        public RegisterCreateRsp receiver
        {
            get
            {
                return GetReceiver<RegisterCreateRsp>();
            }
        }

        public RegisterCreateReq(string mobile, string username, string password, string code)
        {
            mApi = "/poetry/student/register-create";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mUsername = username;
            mPassword = password;
            mCode = code;
            mReceiver = new RegisterCreateRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            // The field order is mobile, username, password, then the code; FormatToJson writes
            // the same order.
            mForm.AddField("mobile", mMobile);
            mForm.AddField("username", mUsername);
            mForm.AddField("password", mPassword);
            mForm.AddField(kCodeKey, mCode);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // For mobile "138", username "u1", password "pw" and code "c", the body holds those
            // four string properties in the same order, with the code under the kCodeKey name.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("username");
            writer.Write(mUsername);
            writer.WritePropertyName("password");
            writer.Write(mPassword);
            writer.WritePropertyName(kCodeKey);
            writer.Write(mCode);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 删除账号
    /// </summary>
    public class DelAccountReq : NHSender
    {
        /// <summary>
        /// Declares no parameters and no form, so this class adds no account identifier of its own.
        /// Its path uses the /v1/user prefix, unlike the other account requests.
        /// </summary>
        public DelAccountReq()
        {
            mApi = "/v1/user/delAccount";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mReceiver = new NHReceiver();
        }
    }

    /// <summary>
    /// 注册发送验证码
    /// </summary>
    public class RegisterVerifyCodeReq : NHSender
    {
        public string mMobile { get; private set; }
        /// <summary>
        /// The send count is a string, so the JSON quotes it, as in {"mobile":"138","sendCnt":"1"}.
        /// The int smsType in SendMobileCodeReq is written as a number.
        /// </summary>
        public string mSendCnt { get; private set; }

        public RegisterVerifyCodeRsp receiver
        {
            get
            {
                return GetReceiver<RegisterVerifyCodeRsp>();
            }
        }

        /// <summary>
        /// Uses the typed RegisterVerifyCodeRsp, while ForgetVerifyCodeReq sends the same two
        /// fields but keeps a plain NHReceiver.
        /// </summary>
        public RegisterVerifyCodeReq(string mobile, string sendCnt)
        {
            mApi = "/poetry/student/register-verify-code";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mSendCnt = sendCnt;
            mReceiver = new RegisterVerifyCodeRsp();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("sendCnt", mSendCnt);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("sendCnt");
            writer.Write(mSendCnt);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 注册校验验证码
    /// </summary>
    public class RegisterCheckVerifyCodeReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mPasswordCode { get; private set; }

        public RegisterCheckVerifyCodeReq(string mobile, string passwordCode)
        {
            // The check-code step is its own request. Nothing in this class links it to an earlier
            // RegisterVerifyCodeReq object, so the mobile must be passed again.
            mApi = "/poetry/student/register-check-verify-code";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mPasswordCode = passwordCode;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            // The code goes out under the field name passwordCode, in both the form and the JSON.
            mForm.AddField("passwordCode", mPasswordCode);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("passwordCode");
            writer.Write(mPasswordCode);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 忘记密码修改密码
    /// </summary>
    public class ForgetModifyPasswordReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mPasswordCode { get; private set; }
        public string mNewPassword { get; private set; }

        /// <summary>
        /// Repeats the code together with the new password in one request. Nothing here ties it to
        /// an earlier ForgetCheckVerifyCodeReq object.
        /// </summary>
        public ForgetModifyPasswordReq(string mobile, string passwordCode, string newPassword)
        {
            mApi = "/poetry/student/forget-modify-password";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mPasswordCode = passwordCode;
            mNewPassword = newPassword;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("passwordCode", mPasswordCode);
            mForm.AddField("newPassword", mNewPassword);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            // For mobile "138", code "c" and new password "np", the body is
            // {"mobile":"138","passwordCode":"c","newPassword":"np"}.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("passwordCode");
            writer.Write(mPasswordCode);
            writer.WritePropertyName("newPassword");
            writer.Write(mNewPassword);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 忘记密码发送验证码
    /// </summary>
    public class ForgetVerifyCodeReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mSendCnt { get; private set; }

        /// <summary>
        /// Same fields as RegisterVerifyCodeReq, with the forget-verify-code path and a plain
        /// NHReceiver.
        /// </summary>
        public ForgetVerifyCodeReq(string mobile, string sendCnt)
        {
            mApi = "/poetry/student/forget-verify-code";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mSendCnt = sendCnt;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("sendCnt", mSendCnt);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("sendCnt");
            writer.Write(mSendCnt);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }

    /// <summary>
    /// 忘记密码校验验证码
    /// </summary>
    public class ForgetCheckVerifyCodeReq : NHSender
    {
        public string mMobile { get; private set; }
        public string mPasswordCode { get; private set; }

        /// <summary>
        /// Same two fields as RegisterCheckVerifyCodeReq; only the path differs.
        /// </summary>
        public ForgetCheckVerifyCodeReq(string mobile, string passwordCode)
        {
            mApi = "/poetry/student/forget-check-verify-code";
            mUrlType = ServerModule.warmUp;
            mHttpMethods = Method.Post;
            mContentType = ContentType.Form;

            mMobile = mobile;
            mPasswordCode = passwordCode;
            mReceiver = new NHReceiver();
            mForm = new HTTPUrlEncodedForm();
        }

        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField("passwordCode", mPasswordCode);
            return base.FormatToForm();
        }

        public override string FormatToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("mobile");
            writer.Write(mMobile);
            writer.WritePropertyName("passwordCode");
            writer.Write(mPasswordCode);
            writer.WriteObjectEnd();
            mSendData = sb.ToString();
            return base.FormatToJson();
        }
    }
}
