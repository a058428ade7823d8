/*
 * Defines one request class per server endpoint, each deriving from NHSender. Every constructor
 * fixes the endpoint path, URL kind, POST method and content type, stores its arguments in
 * properties only the constructor can set, and puts a matching response object in mReceiver.
 * Classes that take arguments also create an HTTPUrlEncodedForm and override FormatToForm and
 * FormatToJson, which write the same keys either into that form or into a JSON string left in
 * mSendData, then hand over to NHSender's own version. Most classes expose a typed receiver
 * property that calls GetReceiver with the same type the constructor created. An instance must be
 * fully constructed before either formatting method runs, because the form and field values only
 * exist after the constructor.
 */
using System.Text;
using BestHTTP.Forms;
using LitJson;
namespace Client.Framework
{
    //解绑微信
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class UnWeixinBindReq : NHSender
    {
        /// <summary>
        /// These three credential values can only be set by the constructor, so an instance carries
        /// one fixed set for its whole life; sending other values means building a new request.
        /// </summary>
        public string mAccess_token { get; private set; }
        public string mOpenid { get; private set; }
        public string mUnionid { get; private set; }
        /// <summary>
        /// Adds the three credentials to the form created in the constructor, then returns whatever
        /// NHSender's FormatToForm produces from it. mForm is null until the constructor has run,
        /// and nothing here clears it between calls.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("access_token", mAccess_token);
            mForm.AddField("openid", mOpenid);
            mForm.AddField("unionid", mUnionid);
            return base.FormatToForm();
        }
        /// <summary>
        /// Writes a JSON object with the same three keys as the form, in the same order, and stores
        /// the text in mSendData before deferring to the base method. Which of the two formats is
        /// actually sent is decided outside this class, so the form and JSON keys must be kept in
        /// step.
        /// </summary>
        public override string FormatToJson()
        {
            // A new StringBuilder per call means a second call rebuilds the same string instead of
            // appending to the first one.
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            // Worked example: with access_token "a", openid "b" and unionid "c" the writer
            // produces {"access_token":"a","openid":"b","unionid":"c"}.
            mWriter.WriteObjectStart();      
            mWriter.WritePropertyName("access_token");
            mWriter.Write(mAccess_token);
            mWriter.WritePropertyName("openid");
            mWriter.Write(mOpenid);
            mWriter.WritePropertyName("unionid");
            mWriter.Write(mUnionid);
            mWriter.WriteObjectEnd();
                      
            // Has to run before base.FormatToJson; with the two lines swapped, the base would see
            // whatever mSendData held beforehand rather than this body.
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        /// <summary>
        /// Reads the response through GetReceiver with UnWeixinBindRsp, the same type the
        /// constructor places in mReceiver; if one of the two types is changed, the other has to
        /// change with it.
        /// </summary>
        public UnWeixinBindRsp receiver { get { return this.GetReceiver<UnWeixinBindRsp>(); } }
        

        public UnWeixinBindReq(string access_token,string openid,string unionid) :base()
        {
            // This path and the receiver type are the only differences from WeixinLoginReq, whose
            // fields, keys and formatting are identical.
            this.mApi = "/user/unWeixinBind";
            // DefaultURL is used by this class and the next three (WeixinLoginReq,
            // CheckBindCodeReq, CheckLoginCodeReq); the rest of the file uses ActiveURL, apart
            // from the two Apple payment classes on PayURL.
            this.mUrlType = Client.Framework.Net_URLType.DefaultURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mAccess_token = access_token;
            this.mOpenid = openid;
            this.mUnionid = unionid;

            // The response object exists from construction, before any reply, so the receiver
            // property has an object of the expected type to look up.
            this.mReceiver = new UnWeixinBindRsp();
   

            // Created last; FormatToForm writes into it. Classes in this file that take no
            // arguments never create a form and do not override FormatToForm, so adding a field to
            // one of them also needs this line.
            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //微信登录
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class WeixinLoginReq : NHSender
    {
        /// <summary>
        /// Same three credentials as UnWeixinBindReq, again settable only from the constructor.
        /// </summary>
        public string mAccess_token { get; private set; }
        public string mOpenid { get; private set; }
        public string mUnionid { get; private set; }
  
        /// <summary>
        /// The key strings are literals repeated in FormatToJson, so renaming a key means editing
        /// both methods or the two formats will disagree.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("access_token", mAccess_token);
            mForm.AddField("openid", mOpenid);
            mForm.AddField("unionid", mUnionid);
            return base.FormatToForm();
        }
        /// <summary>
        /// Same JSON shape as the unbind request; a fresh builder per call, with the result stored
        /// in mSendData ahead of the base call.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();      
            mWriter.WritePropertyName("access_token");
            mWriter.Write(mAccess_token);
            mWriter.WritePropertyName("openid");
            mWriter.Write(mOpenid);
            mWriter.WritePropertyName("unionid");
            mWriter.Write(mUnionid);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        /// <summary>
        /// Typed access to the login reply; WeixinLoginRsp must match the object created in the
        /// constructor.
        /// </summary>
        public WeixinLoginRsp receiver { get { return this.GetReceiver<WeixinLoginRsp>(); } }
        

        public WeixinLoginReq(string access_token, string openid, string unionid) : base()
        {
            // Login path; the request goes to the DefaultURL kind like the other Weixin and
            // code-check requests above and below it.
            this.mApi = "/user/weixinLogin";
            this.mUrlType = Client.Framework.Net_URLType.DefaultURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mAccess_token = access_token;
            this.mOpenid = openid;
            this.mUnionid = unionid;

            this.mReceiver = new WeixinLoginRsp();


            // Without this form, FormatToForm would fail on the first AddField.
            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //验证绑定验证码
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class CheckBindCodeReq : NHSender
    {
        /// <summary>
        /// Combines the mobile-and-code pair of CheckLoginCodeReq with the three Weixin
        /// credentials, so all five values travel in one body.
        /// </summary>
        public string mMobile { get; private set; }
        public string mCode { get; private set; }
        public string mAccess_token { get; private set; }
        public string mOpenid { get; private set; }
        public string mUnionid { get; private set; }

        /// <summary>
        /// Five fields in a fixed order: mobile, the code key, access_token, openid, unionid.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            // The key for the verification code comes from the shared constant NHSender.kCodeKey
            // instead of a literal, and FormatToJson uses the same constant, so both formats
            // follow any change to it.
            mForm.AddField(NHSender.kCodeKey, mCode);
            mForm.AddField("access_token", mAccess_token);
            mForm.AddField("openid", mOpenid);
            mForm.AddField("unionid", mUnionid);
            return base.FormatToForm();
        }
        /// <summary>
        /// JSON keys and order mirror FormatToForm exactly, including the kCodeKey constant for the
        /// code.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("mobile");
            mWriter.Write(mMobile);
            mWriter.WritePropertyName(NHSender.kCodeKey);
            mWriter.Write(mCode);
            mWriter.WritePropertyName("access_token");
            mWriter.Write(mAccess_token);
            mWriter.WritePropertyName("openid");
            mWriter.Write(mOpenid);
            mWriter.WritePropertyName("unionid");
            mWriter.Write(mUnionid);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        /// <summary>
        /// CheckBindCodeRsp here must match the object put in mReceiver by the constructor.
        /// </summary>
        public CheckBindCodeRsp receiver { get { return this.GetReceiver<CheckBindCodeRsp>(); } }
        

        /// <summary>
        /// All five parameters are strings in the order mobile, code, access_token, openid,
        /// unionid, so swapped arguments still compile and only show up in the sent body.
        /// </summary>
        public CheckBindCodeReq(string mobile,string code,string access_token,string openid,string unionid) :base()
        {
            this.mApi = "/user/checkBindCode";
            this.mUrlType = Client.Framework.Net_URLType.DefaultURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mMobile = mobile;
            this.mCode = code;
            this.mAccess_token = access_token;
            this.mOpenid = openid;
            this.mUnionid = unionid;

            this.mReceiver = new CheckBindCodeRsp();
 

            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //验证登录验证码
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class CheckLoginCodeReq : NHSender
    {
        /// <summary>
        /// Only the phone number and code; unlike CheckBindCodeReq no Weixin credentials are sent.
        /// </summary>
        public string mMobile { get; private set; }
        public string mCode { get; private set; }

        /// <summary>
        /// Two fields, with the code again keyed by NHSender.kCodeKey.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mobile", mMobile);
            mForm.AddField(NHSender.kCodeKey, mCode);
            return base.FormatToForm();
        }
        /// <summary>
        /// Example: mobile "m" and code "c" give {"mobile":"m",K:"c"}, where K is whatever kCodeKey
        /// holds.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("mobile");
            mWriter.Write(mMobile);
            mWriter.WritePropertyName(NHSender.kCodeKey);
            mWriter.Write(mCode);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public CheckLoginCodeRsp receiver { get { return this.GetReceiver<CheckLoginCodeRsp>(); } }
        

        /// <summary>
        /// mobile comes before code; both are strings, so the compiler cannot catch them reversed.
        /// </summary>
        public CheckLoginCodeReq(string mobile,string code) :base()
        {
            this.mApi = "/user/checkLoginCode";
            this.mUrlType = Client.Framework.Net_URLType.DefaultURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mMobile = mobile;
            this.mCode = code;

            this.mReceiver = new CheckLoginCodeRsp();
 

            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //应用商店评分
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class AppReviewReq : NHSender
    {

        /// <summary>
        /// Takes no arguments, creates no form and overrides neither formatting method, so what
        /// goes in the body is left entirely to NHSender.
        /// </summary>
        public AppReviewReq() :base()
        {
            this.mApi = "/user/appReview";
            // ActiveURL from here on, except for the two Apple payment requests further down.
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          

            // A plain NHReceiver with no typed receiver property, so callers get no
            // endpoint-specific response type for this request.
            this.mReceiver = new NHReceiver();
        }
    }
    //获取应用商店评分奖励
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class GetReviewPrizeReq : NHSender
    {
        /// <summary>
        /// Unlike AppReviewReq this review request has a typed reply, GetReviewPrizeRsp.
        /// </summary>
        public GetReviewPrizeRsp receiver { get { return this.GetReceiver<GetReviewPrizeRsp>(); } }
        

        /// <summary>
        /// No fields and no form; the constructor only configures the endpoint and response type.
        /// </summary>
        public GetReviewPrizeReq() :base()
        {
            this.mApi = "/user/getReviewPrize";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new GetReviewPrizeRsp();
        }
    }
    //兑换商品
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class ExchangeProductReq : NHSender
    {
        /// <summary>
        /// Three integer values, held as int and only turned into text when the form is filled.
        /// </summary>
        public int mProductId { get; private set; }
        public int mMapId { get; private set; }
        public int mExchangeType { get; private set; }

        public override HTTPFormBase FormatToForm()
        {
            // Integers become text for the form through ToString, while FormatToJson writes them
            // as JSON numbers: productId 12, mapId 3 and exchangeType 1 give form values "12",
            // "3", "1" but JSON {"productId":12,"mapId":3,"exchangeType":1}.
            mForm.AddField("productId", mProductId.ToString());
            mForm.AddField("mapId", mMapId.ToString());
            mForm.AddField("exchangeType", mExchangeType.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// Number-typed JSON properties, unlike the quoted form values; a server reading one format
        /// may not accept the other's types.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("productId");
            mWriter.Write(mProductId);
            mWriter.WritePropertyName("mapId");
            mWriter.Write(mMapId);
            mWriter.WritePropertyName("exchangeType");
            mWriter.Write(mExchangeType);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public ExchangeProductRsp receiver { get { return this.GetReceiver<ExchangeProductRsp>(); } }
        

        /// <summary>
        /// Argument order productId, mapId, exchangeType must match the property assignments below;
        /// all are int, so a swap compiles.
        /// </summary>
        public ExchangeProductReq(int productId,int mapId,int exchangeType) :base()
        {
            // Sits under /order, unlike the /user and /product paths around it.
            this.mApi = "/order/exchangeProduct";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mProductId = productId;
            this.mMapId = mapId;
            this.mExchangeType = exchangeType;

            this.mReceiver = new ExchangeProductRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //获取地图商品
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class MapBuyProductReq : NHSender
    {
        /// <summary>
        /// Typed reply for the map product listing; the request itself carries no parameters.
        /// </summary>
        public MapBuyProductRsp receiver { get { return this.GetReceiver<MapBuyProductRsp>(); } }
        

        public MapBuyProductReq() :base()
        {
            this.mApi = "/product/mapBuyProduct";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            // No mForm is created because there are no fields to add.
            this.mReceiver = new MapBuyProductRsp();
        }
    }
    //获取生活商品
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class LifeProductReq : NHSender
    {
        /// <summary>
        /// Same shape as MapBuyProductReq, differing only in path and reply type.
        /// </summary>
        public LifeProductRsp receiver { get { return this.GetReceiver<LifeProductRsp>(); } }
        

        public LifeProductReq() :base()
        {
            this.mApi = "/product/lifeProduct";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new LifeProductRsp();
        }
    }
    //获取他人资料
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class UserProfileReq : NHSender
    {
        /// <summary>
        /// Identifies the other user whose profile is requested; sent as text in the form and as a
        /// number in JSON.
        /// </summary>
        public int mStudentId { get; private set; }

        /// <summary>
        /// One field; studentId 42 becomes the form value "42".
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("studentId", mStudentId.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// Example: studentId 42 yields {"studentId":42}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("studentId");
            mWriter.Write(mStudentId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public UserProfileRsp receiver { get { return this.GetReceiver<UserProfileRsp>(); } }
        

        /// <summary>
        /// The only argument is the student id; the current user's identity is not added here.
        /// </summary>
        public UserProfileReq(int studentId) :base()
        {
            this.mApi = "/user/userProfile";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mStudentId = studentId;

            this.mReceiver = new UserProfileRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //解锁地图
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class UnLockMapReq : NHSender
    {
        /// <summary>
        /// All three values are strings, including mapId, which ExchangeProductReq and
        /// BestThroughResultReq hold as int, and inviteId, which GetPrizeReq holds as int; callers
        /// must convert to text themselves.
        /// </summary>
        public string mUnLockType { get; private set; }
        public string mMapId { get; private set; }
        public string mInviteId { get; private set; }

        /// <summary>
        /// String values go into the form unchanged, with no ToString conversion as in the
        /// integer-based classes.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("unLockType", mUnLockType);
            mForm.AddField("mapId", mMapId);
            mForm.AddField("inviteId", mInviteId);
            return base.FormatToForm();
        }
        /// <summary>
        /// Keys unLockType, mapId, inviteId in the same order as the form; because all are strings,
        /// the JSON values are quoted.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("unLockType");
            mWriter.Write(mUnLockType);
            mWriter.WritePropertyName("mapId");
            mWriter.Write(mMapId);
            mWriter.WritePropertyName("inviteId");
            mWriter.Write(mInviteId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public UnLockMapRsp receiver { get { return this.GetReceiver<UnLockMapRsp>(); } }
        

        /// <summary>
        /// Three string parameters in the order unLockType, mapId, inviteId.
        /// </summary>
        public UnLockMapReq(string unLockType,string mapId,string inviteId) :base()
        {
            this.mApi = "/user/unLockMap";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mUnLockType = unLockType;
            this.mMapId = mapId;
            this.mInviteId = inviteId;

            this.mReceiver = new UnLockMapRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //能力值排行
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class MyAlibityRankReq : NHSender
    {
        /// <summary>
        /// Typed reply for the ranking; the request sends no fields.
        /// </summary>
        public MyAlibityRankRsp receiver { get { return this.GetReceiver<MyAlibityRankRsp>(); } }
        

        /// <summary>
        /// The path literal below is the request target; changing its spelling changes which
        /// endpoint is called.
        /// </summary>
        public MyAlibityRankReq() :base()
        {
            this.mApi = "/user/myAlibityRank";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new MyAlibityRankRsp();
        }
    }
    //添加设备
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class AddDeviceReq : NHSender
    {
        /// <summary>
        /// Single string value identifying the device to add.
        /// </summary>
        public string mDeviceCode { get; private set; }

        /// <summary>
        /// One field, deviceCode, passed through as given.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("deviceCode", mDeviceCode);
            return base.FormatToForm();
        }
        /// <summary>
        /// Example: deviceCode "x" gives {"deviceCode":"x"}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("deviceCode");
            mWriter.Write(mDeviceCode);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public AddDeviceRsp receiver { get { return this.GetReceiver<AddDeviceRsp>(); } }
        

        /// <summary>
        /// Only argument is the device code; the reply type is AddDeviceRsp.
        /// </summary>
        public AddDeviceReq(string deviceCode) :base()
        {
            this.mApi = "/user/addDevice";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mDeviceCode = deviceCode;

            this.mReceiver = new AddDeviceRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //编辑个人信息
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class ModifyInfoReq : NHSender
    {
        /// <summary>
        /// All five profile values are strings, sex and guideProgress included, and every one is
        /// added on each send, so a caller changing one value must still supply the other four.
        /// </summary>
        public string mUserName { get; private set; }
        public string mHeadPhoto { get; private set; }
        public string mSex { get; private set; }
        public string mGuideProgress { get; private set; }
        public string mParentMobile { get; private set; }

        /// <summary>
        /// Five fields in the order userName, headPhoto, sex, guideProgress, parentMobile; none is
        /// skipped when empty or null.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("userName", mUserName);
            mForm.AddField("headPhoto", mHeadPhoto);
            mForm.AddField("sex", mSex);
            mForm.AddField("guideProgress", mGuideProgress);
            mForm.AddField("parentMobile", mParentMobile);
            return base.FormatToForm();
        }
        /// <summary>
        /// Writes the same five keys in the same order as the form, each as a JSON string.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("userName");
            mWriter.Write(mUserName);
            mWriter.WritePropertyName("headPhoto");
            mWriter.Write(mHeadPhoto);
            mWriter.WritePropertyName("sex");
            mWriter.Write(mSex);
            mWriter.WritePropertyName("guideProgress");
            mWriter.Write(mGuideProgress);
            mWriter.WritePropertyName("parentMobile");
            mWriter.Write(mParentMobile);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public ModifyInfoRsp receiver { get { return this.GetReceiver<ModifyInfoRsp>(); } }
        

        /// <summary>
        /// Five string parameters in a fixed order; mixing up positions, for example sex and
        /// guideProgress, compiles and only shows in the sent body.
        /// </summary>
        public ModifyInfoReq(string userName, string headPhoto, string sex, string guideProgress, string parentMobile) :base()
        {
            this.mApi = "/user/modifyInfo";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mUserName = userName;
            this.mHeadPhoto = headPhoto;
            this.mSex = sex;
            this.mGuideProgress = guideProgress;
            this.mParentMobile = parentMobile;

            this.mReceiver = new ModifyInfoRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //退出登录
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class LogoutReq : NHSender
    {
        /// <summary>
        /// Typed reply for logout; nothing is sent besides what NHSender adds itself.
        /// </summary>
        public LogoutRsp receiver { get { return this.GetReceiver<LogoutRsp>(); } }
        
        

        /// <summary>
        /// No arguments and no form; only the endpoint and response type are set.
        /// </summary>
        public LogoutReq() :base()
        {
            this.mApi = "/user/logout";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new LogoutRsp();

        }
    }
    //周排行
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class WeekRankReq : NHSender
    {
        /// <summary>
        /// Weekly ranking reply; the request has no parameters.
        /// </summary>
        public WeekRankRsp receiver { get { return this.GetReceiver<WeekRankRsp>(); } }
        

        /// <summary>
        /// Configures path, URL kind, method and content type only.
        /// </summary>
        public WeekRankReq() :base()
        {
            this.mApi = "/user/weekRank";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new WeekRankRsp();
        }
    }
    //总排行
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class AllRankReq : NHSender
    {
        /// <summary>
        /// Overall ranking reply, the counterpart of WeekRankReq with a different path and type.
        /// </summary>
        public AllRankRsp receiver { get { return this.GetReceiver<AllRankRsp>(); } }
        

        /// <summary>
        /// No arguments, so no form and no formatting overrides.
        /// </summary>
        public AllRankReq() :base()
        {
            this.mApi = "/user/allRank";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new AllRankRsp();
        }
    }
    //获取邀请记录
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class InviteLogReq : NHSender
    {
        /// <summary>
        /// Typed reply for the invitation log; the request takes no fields.
        /// </summary>
        public InviteLogRsp receiver { get { return this.GetReceiver<InviteLogRsp>(); } }
        

        /// <summary>
        /// Like the other parameterless requests, relies on NHSender for any body.
        /// </summary>
        public InviteLogReq() :base()
        {
            this.mApi = "/user/inviteLog";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new InviteLogRsp();
        }
    }
    //获取七牛token
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class GetQiniuUpTokenReq : NHSender
    {
        /// <summary>
        /// Typed reply holding the upload token; the request itself sends no fields.
        /// </summary>
        public GetQiniuUpTokenRsp receiver { get { return this.GetReceiver<GetQiniuUpTokenRsp>(); } }
        

        /// <summary>
        /// No arguments; the reply type is GetQiniuUpTokenRsp.
        /// </summary>
        public GetQiniuUpTokenReq() :base()
        {
            this.mApi = "/user/getQiniuUpToken";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new GetQiniuUpTokenRsp();
        }
    }
    //获取奖励列表
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class UserPrizeReq : NHSender
    {
        /// <summary>
        /// Typed reply listing prizes; the request sends no fields.
        /// </summary>
        public UserPrizeRsp receiver { get { return this.GetReceiver<UserPrizeRsp>(); } }
        

        /// <summary>
        /// Parameterless request; no form is created.
        /// </summary>
        public UserPrizeReq() :base()
        {
            this.mApi = "/user/userPrize";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new UserPrizeRsp();
        }
    }
    //领取奖励
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class GetPrizeReq : NHSender
    {
        /// <summary>
        /// All three are int, so inviteId here is numeric, unlike the string inviteId of
        /// UnLockMapReq.
        /// </summary>
        public int mPrizeType { get; private set; }
        public int mId { get; private set; }
        public int mInviteId { get; private set; }

        /// <summary>
        /// Example: prizeType 2, id 7 and inviteId 0 give form values "2", "7" and "0"; a zero is
        /// sent as "0", not left out.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("prizeType", mPrizeType.ToString());
            mForm.AddField("id", mId.ToString());
            mForm.AddField("inviteId", mInviteId.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// Same three values as JSON numbers, for example {"prizeType":2,"id":7,"inviteId":0}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("prizeType");
            mWriter.Write(mPrizeType);
            mWriter.WritePropertyName("id");
            mWriter.Write(mId);
            mWriter.WritePropertyName("inviteId");
            mWriter.Write(mInviteId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public GetPrizeRsp receiver { get { return this.GetReceiver<GetPrizeRsp>(); } }
        

        /// <summary>
        /// Three int parameters in the order prizeType, id, inviteId; a swap compiles.
        /// </summary>
        public GetPrizeReq(int prizeType,int id,int inviteId) :base()
        {
            this.mApi = "/user/getPrize";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mPrizeType = prizeType;
            this.mId = id;
            this.mInviteId = inviteId;

            this.mReceiver = new GetPrizeRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //获取最佳通关排名
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class BestThroughResultReq : NHSender
    {
        /// <summary>
        /// The map whose best clear ranking is requested, held as int.
        /// </summary>
        public int mMapId { get; private set; }

        /// <summary>
        /// mapId 5 becomes the form value "5".
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("mapId", mMapId.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// mapId 5 becomes {"mapId":5}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("mapId");
            mWriter.Write(mMapId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public BestThroughResultRsp receiver { get { return this.GetReceiver<BestThroughResultRsp>(); } }
        

        /// <summary>
        /// Only argument is the map id; the reply type is BestThroughResultRsp.
        /// </summary>
        public BestThroughResultReq(int mapId) :base()
        {
            this.mApi = "/user/bestThroughResult";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mMapId = mapId;

            this.mReceiver = new BestThroughResultRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //对内苹果支付验收
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class AppleInnerVerifyReq : NHSender
    {
        /// <summary>
        /// Three string values sent unchanged; the data field is keyed by NHSender.kDataKey instead
        /// of a literal.
        /// </summary>
        public string mKey { get; private set; }
        public string mData { get; private set; }
        public string mSignature { get; private set; }

        /// <summary>
        /// Fields key, the kDataKey constant, and signature, in that order.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("key", mKey);
            mForm.AddField(NHSender.kDataKey, mData);
            mForm.AddField("signature", mSignature);
            return base.FormatToForm();
        }
        /// <summary>
        /// JSON mirrors the form, using the same kDataKey constant so both formats stay in step if
        /// it changes.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("key");
            mWriter.Write(mKey);
            mWriter.WritePropertyName(NHSender.kDataKey);
            mWriter.Write(mData);
            mWriter.WritePropertyName("signature");
            mWriter.Write(mSignature);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public AppleInnerVerifyRsp receiver { get { return this.GetReceiver<AppleInnerVerifyRsp>(); } }
        

        /// <summary>
        /// Parameters key, data, signature are stored as given, with no encoding or checking here.
        /// </summary>
        public AppleInnerVerifyReq(string key,string data,string signature) :base()
        {
            this.mApi = "/game/pay/pay-verify";
            // PayURL is used only by this class and AppleInnerPayLiveReq.
            this.mUrlType = Client.Framework.Net_URLType.PayURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            // Also the only two classes with x_www_form_urlencoded instead of default_type.
            this.mContentType = Client.Framework.Net_Content_Type.x_www_form_urlencoded;
          
            this.mKey = key;
            this.mData = data;
            this.mSignature = signature;

            this.mReceiver = new AppleInnerVerifyRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //苹果创建账单
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class AppleInnerPayLiveReq : NHSender
    {
        /// <summary>
        /// Same three string fields as AppleInnerVerifyReq; only the path and reply type differ.
        /// </summary>
        public string mKey { get; private set; }
        public string mData { get; private set; }
        public string mSignature { get; private set; }

        /// <summary>
        /// Same keys and order as the verify request, with data under NHSender.kDataKey.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("key", mKey);
            mForm.AddField(NHSender.kDataKey, mData);
            mForm.AddField("signature", mSignature);
            return base.FormatToForm();
        }
        /// <summary>
        /// JSON shape identical to AppleInnerVerifyReq's.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("key");
            mWriter.Write(mKey);
            mWriter.WritePropertyName(NHSender.kDataKey);
            mWriter.Write(mData);
            mWriter.WritePropertyName("signature");
            mWriter.Write(mSignature);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public AppleInnerPayLiveRsp receiver { get { return this.GetReceiver<AppleInnerPayLiveRsp>(); } }
        

        public AppleInnerPayLiveReq(string key,string data,string signature) :base()
        {
            // Bill-creation path on the PayURL kind, sent with x_www_form_urlencoded.
            this.mApi = "/game/pay/create-bill";
            this.mUrlType = Client.Framework.Net_URLType.PayURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.x_www_form_urlencoded;
          
            this.mKey = key;
            this.mData = data;
            this.mSignature = signature;

            this.mReceiver = new AppleInnerPayLiveRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //用户签到
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class UserSignReq : NHSender
    {
        /// <summary>
        /// Typed sign-in reply; no request fields.
        /// </summary>
        public UserSignRsp receiver { get { return this.GetReceiver<UserSignRsp>(); } }
        

        /// <summary>
        /// Parameterless; only endpoint settings and the reply type.
        /// </summary>
        public UserSignReq() :base()
        {
            this.mApi = "/user/userSign";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new UserSignRsp();

        }
    }
    //购买课程
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class BuyCourseReq : NHSender
    {
        /// <summary>
        /// Typed reply for the course purchase; the request itself sends no course id.
        /// </summary>
        public BuyCourseRsp receiver { get { return this.GetReceiver<BuyCourseRsp>(); } }
        

        /// <summary>
        /// No arguments and no form.
        /// </summary>
        public BuyCourseReq() :base()
        {
            this.mApi = "/course/buyCourse";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new BuyCourseRsp();
        }
    }
    //公开课程列表
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class CourseListReq : NHSender
    {
        /// <summary>
        /// Typed reply with the course list; no request fields.
        /// </summary>
        public CourseListRsp receiver { get { return this.GetReceiver<CourseListRsp>(); } }
        

        /// <summary>
        /// Parameterless request under /course.
        /// </summary>
        public CourseListReq() :base()
        {
            this.mApi = "/course/courseList";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new CourseListRsp();
        }
    }
    //付款成功
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class BuySuccessReq : NHSender
    {
        /// <summary>
        /// courseId is int and mobile is a string, so the form gets ToString of the id while JSON
        /// writes it as a number.
        /// </summary>
        public int mCourseId { get; private set; }
        public string mMobile { get; private set; }

        /// <summary>
        /// Example: courseId 9 and mobile "m" give form values "9" and "m".
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            mForm.AddField("mobile", mMobile);
            return base.FormatToForm();
        }
        /// <summary>
        /// Gives {"courseId":9,"mobile":"m"} for the same values.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("courseId");
            mWriter.Write(mCourseId);
            mWriter.WritePropertyName("mobile");
            mWriter.Write(mMobile);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        /// <summary>
        /// No typed receiver property exists for this class; the constructor installs a plain
        /// NHReceiver.
        /// </summary>
        public BuySuccessReq(int courseId,string mobile) :base()
        {
            this.mApi = "/course/buySuccess";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mCourseId = courseId;
            this.mMobile = mobile;

            // Callers only get the general NHReceiver, not an endpoint-specific type.
            this.mReceiver = new NHReceiver();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //设置课程开始提醒
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class ReciveRemindReq : NHSender
    {
        /// <summary>
        /// Single int course id for the reminder.
        /// </summary>
        public int mCourseId { get; private set; }

        /// <summary>
        /// courseId 9 becomes "9" in the form.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("courseId", mCourseId.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// courseId 9 becomes {"courseId":9}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("courseId");
            mWriter.Write(mCourseId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        /// <summary>
        /// Like BuySuccessReq, it has no typed receiver and uses a plain NHReceiver.
        /// </summary>
        public ReciveRemindReq(int courseId) :base()
        {
            this.mApi = "/course/reciveRemind";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mCourseId = courseId;

            this.mReceiver = new NHReceiver();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //生成聊天工具token
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class GenerateTokenReq : NHSender
    {
        /// <summary>
        /// Typed reply holding the generated token; no request fields.
        /// </summary>
        public GenerateTokenRsp receiver { get { return this.GetReceiver<GenerateTokenRsp>(); } }
        

        /// <summary>
        /// Parameterless request under /course.
        /// </summary>
        public GenerateTokenReq() :base()
        {
            this.mApi = "/course/generateToken";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new GenerateTokenRsp();
        }
    }
    //获取版本地址
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class GetVersionUrlReq : NHSender
    {
        /// <summary>
        /// version is an int and deviceType a string; both are passed through without checking.
        /// </summary>
        public int mVersion { get; private set; }
        public string mDeviceType { get; private set; }

        /// <summary>
        /// version 103 becomes the form value "103"; deviceType goes in as given.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("version", mVersion.ToString());
            mForm.AddField("deviceType", mDeviceType);
            return base.FormatToForm();
        }
        /// <summary>
        /// Example: version 103 and deviceType "d" give {"version":103,"deviceType":"d"}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("version");
            mWriter.Write(mVersion);
            mWriter.WritePropertyName("deviceType");
            mWriter.Write(mDeviceType);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public GetVersionUrlRsp receiver { get { return this.GetReceiver<GetVersionUrlRsp>(); } }
        

        /// <summary>
        /// Argument order is version then deviceType; the reply type is GetVersionUrlRsp.
        /// </summary>
        public GetVersionUrlReq(int version,string deviceType) :base()
        {
            this.mApi = "/version/getVersionUrl";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mVersion = version;
            this.mDeviceType = deviceType;

            this.mReceiver = new GetVersionUrlRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //热门作品
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class PopularRankReq : NHSender
    {
        /// <summary>
        /// Typed reply for the popular works list; no fields are sent.
        /// </summary>
        public PopularRankRsp receiver { get { return this.GetReceiver<PopularRankRsp>(); } }
        

        /// <summary>
        /// Parameterless request under /works.
        /// </summary>
        public PopularRankReq() :base()
        {
            this.mApi = "/works/popularRank";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new PopularRankRsp();
        }
    }
    //最新作品
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class NewWorksReq : NHSender
    {
        /// <summary>
        /// Typed reply for the newest works; no request fields.
        /// </summary>
        public NewWorksRsp receiver { get { return this.GetReceiver<NewWorksRsp>(); } }
        

        /// <summary>
        /// Same shape as PopularRankReq with a different path and reply type.
        /// </summary>
        public NewWorksReq() :base()
        {
            this.mApi = "/works/newWorks";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new NewWorksRsp();
        }
    }
    //热门明星
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class PopularStarReq : NHSender
    {
        /// <summary>
        /// Typed reply; the request takes no arguments.
        /// </summary>
        public PopularStarRsp receiver { get { return this.GetReceiver<PopularStarRsp>(); } }
        

        /// <summary>
        /// No form and no formatting overrides.
        /// </summary>
        public PopularStarReq() :base()
        {
            this.mApi = "/works/PopularStar";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new PopularStarRsp();
        }
    }
    //为作品点赞
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class PraiseWorksReq : NHSender
    {
        /// <summary>
        /// The work to praise, held as int.
        /// </summary>
        public int mWorksId { get; private set; }

        /// <summary>
        /// worksId 15 becomes "15" in the form.
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("worksId", mWorksId.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// worksId 15 becomes {"worksId":15}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("worksId");
            mWriter.Write(mWorksId);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public PraiseWorksRsp receiver { get { return this.GetReceiver<PraiseWorksRsp>(); } }
        

        /// <summary>
        /// Single int argument; the reply type is PraiseWorksRsp.
        /// </summary>
        public PraiseWorksReq(int worksId) :base()
        {
            this.mApi = "/works/praiseWorks";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mWorksId = worksId;

            this.mReceiver = new PraiseWorksRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //设置作品状态
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class WorksStatusReq : NHSender
    {
        /// <summary>
        /// Both values are int; status is passed through without a range check.
        /// </summary>
        public int mWorksId { get; private set; }
        public int mStatus { get; private set; }

        /// <summary>
        /// Two fields; worksId 15 and status 1 give "15" and "1".
        /// </summary>
        public override HTTPFormBase FormatToForm()
        {
            mForm.AddField("worksId", mWorksId.ToString());
            mForm.AddField("status", mStatus.ToString());
            return base.FormatToForm();
        }
        /// <summary>
        /// Same values as JSON numbers: {"worksId":15,"status":1}.
        /// </summary>
        public override string FormatToJson()
        {
            StringBuilder mStringBuilder = new StringBuilder();
            JsonWriter mWriter = new JsonWriter(mStringBuilder);

            mWriter.WriteObjectStart();
            mWriter.WritePropertyName("worksId");
            mWriter.Write(mWorksId);
            mWriter.WritePropertyName("status");
            mWriter.Write(mStatus);
            mWriter.WriteObjectEnd();
                      
            mSendData = mStringBuilder.ToString();
            return base.FormatToJson();
        }
        public WorksStatusRsp receiver { get { return this.GetReceiver<WorksStatusRsp>(); } }
        

        /// <summary>
        /// Argument order worksId then status; both int, so a swap compiles.
        /// </summary>
        public WorksStatusReq(int worksId,int status) :base()
        {
            this.mApi = "/works/worksStatus";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mWorksId = worksId;
            this.mStatus = status;

            this.mReceiver = new WorksStatusRsp();


            this.mForm = new HTTPUrlEncodedForm();
        }
    }
    //获取学员主页列表
    /////////////////////////////////     外部接口      /////////////////////////////////
    public class CreationListReq : NHSender
    {
        /// <summary>
        /// Typed reply for the student home page list; the request sends no fields.
        /// </summary>
        public CreationListRsp receiver { get { return this.GetReceiver<CreationListRsp>(); } }
        

        /// <summary>
        /// Parameterless request under /course, with no form created.
        /// </summary>
        public CreationListReq() :base()
        {
            this.mApi = "/course/creationList";
            this.mUrlType = Client.Framework.Net_URLType.ActiveURL;
            this.mHttpMethods = Client.Framework.Net_HttpMethods.PostType;         
            this.mContentType = Client.Framework.Net_Content_Type.default_type;
          
            this.mReceiver = new CreationListRsp();
        }
    }
}
