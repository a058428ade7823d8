/*
 * Response and payload types for the student client: each NHReceiver subclass turns a raw response
 * string into typed fields, and each MJson subclass fills its fields from one JsonData node. A
 * receiver's Parse first passes the text to its base. Unless the text is null or empty, it then
 * reads its payload out of mJsonData, usually under kDataKey, with the static MJson.Parse helpers;
 * the same generic call fills one nested object or a list, depending on the type of the field
 * passed by ref. Nested payloads chain the same way: CourseData holds CourseStruct lists,
 * LessonData holds LessonStruct and StarPrizeData lists, LessonStruct holds LessonSection items,
 * and HomeworkWorkData holds SectionListListData, which holds WorkListData. Every Parse override
 * wraps its field reads in a try that logs the exception, so a failed read leaves fields partly
 * filled instead of throwing to the caller.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using DG.Tweening;

namespace Client.Framework
{
	/// <summary>
	/// 获取作品信息
	/// </summary>
	public class GetWorkInfoRsp : NHReceiver {
		/// <summary>
		/// Read from under kDataKey; it keeps its previous value, which is null on a new instance,
		/// when the text is empty or the read throws.
		/// </summary>
		public WorkInfoData data;
		/// <summary>
		/// Read from kMsgKey inside the same try as data, so it is skipped whenever the data read
		/// throws first.
		/// </summary>
		public string msg;
		public GetWorkInfoRsp (): base () {
		}
		public override void Parse (string text) {
			// The base call comes before the empty check, so the base sees null or empty text too;
			// mJsonData is only read after it, inside the try.
			base.Parse (text);
			// On empty text the error is logged and both fields are left untouched, so callers
			// should check data for null.
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetWorkInfoRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
				MJson.Parse (mJsonData,kMsgKey,ref msg);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 当前热门
	/// </summary>
	public class GetPopularRsp : NHReceiver {
		/// <summary>
		/// Filled as a list because the field is a List, even though the generic argument matches
		/// the single-object form used in GetWorkInfoRsp.
		/// </summary>
		public List<WorkInfoData> data;
		public GetPopularRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetPopularRsp parse error. text is null. ");
				return;
			}
			try {
				// The ref argument is a List<WorkInfoData>, so overload resolution picks the
				// list-filling MJson.Parse rather than the single-object one.
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// Payload of a praise response, read from the node that WorkPraiseRsp finds under kDataKey.
	/// </summary>
	public class PraisedData : MJson {
		/// <summary>
		/// Kept as an int read from the "isPraised" key rather than a bool, so callers compare it
		/// numerically.
		/// </summary>
		public int isPraised;
		public override void Parse (JsonData jd)
		{
			// A null node is logged and returns before base.Parse, so the base never receives null
			// from this class.
			if (jd == null) {
				LogManager.LogError ("PraisedData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"isPraised",ref isPraised);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			// Runs after the field reads even when one of them threw and was logged, so every
			// non-null node reaches the base.
			base.Parse (jd);
		}
	}
	
	/// <summary>
	/// 点赞
	/// </summary>
	public class WorkPraiseRsp : NHReceiver {
		/// <summary>
		/// Single PraisedData object, parsed through the MJson subclass above.
		/// </summary>
		public PraisedData data;
		public WorkPraiseRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("WorkPraiseRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<PraisedData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 作品展示
	/// </summary>
	public class GetMyWorkRsp : NHReceiver {
		/// <summary>
		/// List of works under kDataKey, handled identically to GetPopularRsp.
		/// </summary>
		public List<WorkInfoData> data;
		public GetMyWorkRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetMyWorkRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// Profile summary payload; each of its 13 fields is read from a JSON key spelled exactly like
	/// the field.
	/// </summary>
	public class UserInfoData : MJson {
		public int studentId;
		public string studentName;
		public string headPhoto;
		public int score;
		public int isPurchase;
		public int isBindWeChat;
		public string designation;
		public int abilityLevel;
		public int workCount;
		public int totalPraiseCount;
		public int totalPraiseScore;
		public int nextLevelScore;
		/// <summary>
		/// Declared double, so its read uses the double overload while the other counters here use
		/// the int one.
		/// </summary>
		public double upgradeProgress;
		public override void Parse (JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("UserInfoData parse error. jd is null. ");
				return;
			}
			try {
				// Reads run top to bottom in one try: if "score" throws, studentId, studentName
				// and headPhoto are already set, but isPurchase through upgradeProgress keep their
				// old values.
				MJson.Parse (jd,"studentId",ref studentId);
				MJson.Parse (jd,"studentName",ref studentName);
				MJson.Parse (jd,"headPhoto",ref headPhoto);
				MJson.Parse (jd,"score",ref score);
				MJson.Parse (jd,"isPurchase",ref isPurchase);
				MJson.Parse (jd,"isBindWeChat",ref isBindWeChat);
				MJson.Parse (jd,"designation",ref designation);
				MJson.Parse (jd,"abilityLevel",ref abilityLevel);
				MJson.Parse (jd,"workCount",ref workCount);
				MJson.Parse (jd,"totalPraiseCount",ref totalPraiseCount);
				MJson.Parse (jd,"totalPraiseScore",ref totalPraiseScore);
				MJson.Parse (jd,"nextLevelScore",ref nextLevelScore);
				MJson.Parse (jd,"upgradeProgress",ref upgradeProgress);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 类 名：GetUserInfoRsp
	/// </summary>
	public class GetUserInfoRsp : NHReceiver {
		/// <summary>
		/// UserInfoData object read from under kDataKey; null until a successful Parse.
		/// </summary>
		public UserInfoData data;
		public GetUserInfoRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetUserInfoRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<UserInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 类 名：GetWorksMoreRsp
	/// </summary>
	public class GetWorksMoreRsp : NHReceiver {
		/// <summary>
		/// List of WorkInfoData under kDataKey, parsed the same way as the other work-list
		/// receivers here.
		/// </summary>
		public List<WorkInfoData> data;
		public GetWorksMoreRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetWorksMoreRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 免费创作url
	/// </summary>
	public class FreeCreationUrlData : MJson {
		/// <summary>
		/// Single string read from the "freeCreationUrl" key; GetConfigData reads a field of the
		/// same name from its own node.
		/// </summary>
		public string freeCreationUrl;
		public override void Parse (JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("FreeCreationUrlData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"freeCreationUrl",ref freeCreationUrl);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取免费创作url
	/// </summary>
	public class GetFreeCreateUrlRsp : NHReceiver {
		/// <summary>
		/// Holds the FreeCreationUrlData wrapper, so the URL is reached as data.freeCreationUrl
		/// after Parse.
		/// </summary>
		public FreeCreationUrlData data;
		public GetFreeCreateUrlRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetFreeCreateUrlRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<FreeCreationUrlData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 配置
	/// </summary>
	public class GetConfigData : MJson {
		/// <summary>
		/// List of BannerData items filled by the list overload from the "banner" array.
		/// </summary>
		public List<BannerData> banner;
		public string purchaseUrl;
		public string freeCreationUrl;
		public string shareContent;
		public string payResultUrl;
		public string codewebUrl;
		public override void Parse (JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("GetConfigData parse error. jd is null. ");
				return;
			}
			try {
				// The banner list is read first, so if it throws, all five URL and text strings
				// after it stay unset.
				MJson.Parse<BannerData> (jd,"banner",ref banner);
				MJson.Parse (jd,"purchaseUrl",ref purchaseUrl);
				MJson.Parse (jd,"freeCreationUrl",ref freeCreationUrl);
				MJson.Parse (jd,"shareContent",ref shareContent);
				MJson.Parse (jd,"payResultUrl",ref payResultUrl);
				MJson.Parse (jd,"codewebUrl",ref codewebUrl);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 配置
	/// </summary>
	public class BannerData : MJson {
		/// <summary>
		/// One banner entry: its own purchaseUrl plus a bannerImages string, both read by key name.
		/// </summary>
		public string purchaseUrl;
		public string bannerImages;
		public override void Parse (JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("BannerData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"purchaseUrl",ref purchaseUrl);
				MJson.Parse (jd,"bannerImages",ref bannerImages);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}
		
	/// <summary>
	/// 刷新配置
	/// </summary>
	public class GetConfigRsp : NHReceiver {
		/// <summary>
		/// Config payload object read from under kDataKey; its fields are null if the response text
		/// was empty.
		/// </summary>
		public GetConfigData data;
		public GetConfigRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetConfigRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<GetConfigData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// List of WorkInfoData under kDataKey, parsed exactly like GetPopularRsp.
	/// </summary>
	public class GetTopNewRsp : NHReceiver {
		public List<WorkInfoData> data;
		public GetTopNewRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetTopNewRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 排行榜
	/// </summary>
	public class GetTopPraiseRankRsp : NHReceiver {
		/// <summary>
		/// Rank list of WorkInfoData under kDataKey; the order of the list is whatever order
		/// MJson.Parse builds from the array.
		/// </summary>
		public List<WorkInfoData> data;
		public GetTopPraiseRankRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetTopPraiseRankRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkInfoData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// Unlike most receivers here, it reads its two strings straight from mJsonData by key, not
	/// from a node under kDataKey.
	/// </summary>
	public class GetPrivacyGRsp : NHReceiver {
		public string userPrivate;
		public string userService;
		public GetPrivacyGRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetPrivacyGRsp parse error. text is null. ");
				return;
			}
			try {
				// Both reads share one try, so a throw on "userPrivate" also leaves userService
				// unset.
				MJson.Parse (mJsonData,"userPrivate",ref userPrivate);
				MJson.Parse (mJsonData,"userService",ref userService);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 已阅读隐私协议
	/// </summary>
	public class ConfirmPrivacyRsp : NHReceiver {
		/// <summary>
		/// The only value this receiver keeps, an int read by the key "nouse" directly from
		/// mJsonData.
		/// </summary>
		public int nouse;
		public ConfirmPrivacyRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("ConfirmPrivacyRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse (mJsonData,"nouse",ref nouse);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// One entry of LessonStruct.sections, filled by the list overload from the "sections" array.
	/// </summary>
	public class LessonSection :MJson
	{
		//课时id
		public int sectionId;
		//课时期数，多少节课
		public int sectionNum;
		//课时完成状态：！0-未完成，1-已完成
		public int sectionStatus;
		//为1时是挑战作业
		public int isChallenge;
		/// <summary>
		/// The null check returns before base.Parse, matching the other MJson subclasses here.
		/// </summary>
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("LessonSection parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"sectionId",ref sectionId);
				MJson.Parse (jd,"sectionNum",ref sectionNum);
				MJson.Parse (jd,"sectionStatus",ref sectionStatus);
				// isChallenge is read last, so any earlier failed read leaves it at its previous
				// value.
				MJson.Parse(jd,"isChallenge",ref isChallenge);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}
	

	/// <summary>
	///个人中心
	/// </summary>
	public class UserProfile2Rsp : NHReceiver {
		/// <summary>
		/// All 24 fields are read directly from mJsonData, not under kDataKey, by keys identical to
		/// the field names.
		/// </summary>
		public int abilityLevel;
		public string abilityName;
		/// <summary>
		/// Kept as a double, as are avgStar, passRate and createUpgradeProgress; the matching
		/// MJson.Parse overload is chosen by each field's type.
		/// </summary>
		public double avgLosetimes;
		public double avgStar;
		public int avgTimes;
		public int isSelf;
		public int maxThroughTimes;
		public int nextAbilityValue;
		public int throughCount;
		public int throughTimes;
		public int totalCodeRows;
		public int totalCodeTime;
		public int totalStars;
		public int sex;
		public int abilityValue;
		public int modifyInfoCoins;
		public double passRate;
		public string bindImage;
		public int createAbilityLevel;
		public double createUpgradeProgress;
		public int isBuyBind;
		public int totalPraiseCount;
		public int workCount;
		public int isPurchase;
		public UserProfile2Rsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("UserProfile2Rsp parse error. text is null. ");
				return;
			}
			try {
				// One try covers all 24 reads: if "avgStar" throws, avgTimes and everything after
				// it keep their previous values.
				MJson.Parse (mJsonData,"abilityLevel",ref abilityLevel);
				MJson.Parse (mJsonData,"abilityName",ref abilityName);
				MJson.Parse (mJsonData,"avgLosetimes",ref avgLosetimes);
				MJson.Parse (mJsonData,"avgStar",ref avgStar);
				MJson.Parse (mJsonData,"avgTimes",ref avgTimes);
				MJson.Parse (mJsonData,"isSelf",ref isSelf);
				MJson.Parse (mJsonData,"maxThroughTimes",ref maxThroughTimes);
				MJson.Parse (mJsonData,"nextAbilityValue",ref nextAbilityValue);
				MJson.Parse (mJsonData,"throughCount",ref throughCount);
				MJson.Parse (mJsonData,"throughTimes",ref throughTimes);
				MJson.Parse (mJsonData,"totalCodeRows",ref totalCodeRows);
				MJson.Parse (mJsonData,"totalCodeTime",ref totalCodeTime);
				MJson.Parse (mJsonData,"totalStars",ref totalStars);
				MJson.Parse (mJsonData,"sex",ref sex);
				MJson.Parse (mJsonData,"abilityValue",ref abilityValue);
				MJson.Parse (mJsonData,"modifyInfoCoins",ref modifyInfoCoins);
				MJson.Parse (mJsonData,"passRate",ref passRate);
				MJson.Parse (mJsonData,"bindImage",ref bindImage);
				MJson.Parse (mJsonData,"createAbilityLevel",ref createAbilityLevel);
				MJson.Parse (mJsonData,"createUpgradeProgress",ref createUpgradeProgress);
				MJson.Parse (mJsonData,"isBuyBind",ref isBuyBind);
				MJson.Parse (mJsonData,"totalPraiseCount",ref totalPraiseCount);
				MJson.Parse (mJsonData,"workCount",ref workCount);
				MJson.Parse (mJsonData,"isPurchase",ref isPurchase);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 课程数据结构
	/// </summary>
	public class LessonStruct : MJson
	{
		/// <summary>
		/// A lesson as nested in LessonData.lessons, carrying its own list of LessonSection
		/// entries.
		/// </summary>
		public int lessonId;
		public string lessonName;
		public string brief;
		public int lessonNum;
		public string startTime;
		public int isStart;
		public int isAllFinish;
		/// <summary>
		/// Filled by the list overload, each element parsed by LessonSection.Parse.
		/// </summary>
		public List<LessonSection> sections;
		/// <summary>
		/// Kept as a single string as received, not split into numbers here.
		/// </summary>
		public string starSectionNumList;
		/// <summary>
		/// Unlike the int flags, this is a bool read from the "isSelect" key, so it can be
		/// overwritten by the response.
		/// </summary>
		public bool isSelect;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("LessonStruct parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"lessonId",ref lessonId);
				MJson.Parse (jd,"lessonName",ref lessonName);
				MJson.Parse (jd,"brief",ref brief);
				MJson.Parse (jd,"lessonNum",ref lessonNum);
				MJson.Parse (jd,"startTime",ref startTime);
				MJson.Parse (jd,"isStart",ref isStart);
				MJson.Parse (jd,"isAllFinish",ref isAllFinish);
				// The sections read comes before starSectionNumList and isSelect, so a failure
				// inside it leaves those two unset.
				MJson.Parse<LessonSection>(jd,"sections",ref sections);
				MJson.Parse (jd,"starSectionNumList",ref starSectionNumList);
				MJson.Parse (jd,"isSelect",ref isSelect);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	// 不登录仅获取生命数（未登陆的进入老师教室）
	public class StudentNoLoginRsp : NHReceiver {
		/// <summary>
		/// Read from the top level of mJsonData by the "lifeCount" key, not from under kDataKey.
		/// </summary>
		public int lifeCount;
		/// <summary>
		/// Created on each Parse that passes the empty check; null before that or when the text is
		/// empty.
		/// </summary>
		private WeixinLoginData mWeixinLoginData;
		/// <summary>
		/// Read-only access to the parsed login data; callers get null if Parse never got past the
		/// empty check.
		/// </summary>
		public WeixinLoginData weixinLoginData {
			get {
				return mWeixinLoginData;
			}
		}
		public StudentNoLoginRsp () : base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("StudentNoLoginRsp parse error. text is null. ");
				return;
			}
			try {
				// Assigned before the parse below, so even if parsing throws, the property returns
				// a new, unfilled object rather than null.
				mWeixinLoginData = new WeixinLoginData ();
				// The raw text is parsed a second time with LitJson into a fresh JsonData, and
				// WeixinLoginData reads from that whole root node rather than from mJsonData.
				mWeixinLoginData.Parse(JsonMapper.ToObject(text));
				// Skipped if the login data parse above throws, since both steps share one try.
				MJson.Parse (mJsonData,"lifeCount",ref lifeCount);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 课程结构
	/// </summary>
	public class CourseStruct : MJson
	{
		/// <summary>
		/// One course entry, used by all three course lists in CourseData.
		/// </summary>
		public int courseId;
		public string courseName;
		public string courseImage;
		public string stage;
		public int lessonNum;
		public int status;
		public int isBuy;
		public int productType;
		// 是否选中（游戏）
		public bool isSelect;
		/// <summary>
		/// Nine keys are read in declaration order; a throw stops the rest, with base.Parse still
		/// running afterwards.
		/// </summary>
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("CourseStruct parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"courseId",ref courseId);
				MJson.Parse (jd,"courseName",ref courseName);
				MJson.Parse (jd,"courseImage",ref courseImage);
				MJson.Parse (jd,"stage",ref stage);
				MJson.Parse (jd,"lessonNum",ref lessonNum);
				MJson.Parse (jd,"status",ref status);
				MJson.Parse (jd,"isBuy",ref isBuy);
				MJson.Parse (jd,"productType",ref productType);
				// isSelect is a bool read from JSON like the other fields, so a response can set
				// it.
				MJson.Parse (jd,"isSelect",ref isSelect);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	// token登录
	public class PCTokenLoginRsp : NHReceiver {
		/// <summary>
		/// Same shape as StudentNoLoginRsp: lifeCount comes from mJsonData's top level and the
		/// login data from a second parse of the raw text.
		/// </summary>
		public int lifeCount;
		private WeixinLoginData mWeixinLoginData;
		public WeixinLoginData weixinLoginData {
			get {
				return mWeixinLoginData;
			}
		}
		public PCTokenLoginRsp () : base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("PCTokenLoginRsp parse error. text is null. ");
				return;
			}
			try {
				// A new WeixinLoginData replaces any earlier one on each non-empty Parse, before
				// the fallible parse step.
				mWeixinLoginData = new WeixinLoginData ();
				// If JsonMapper.ToObject throws on this text, the exception is logged and
				// lifeCount below is not read.
				mWeixinLoginData.Parse(JsonMapper.ToObject(text));
				MJson.Parse (mJsonData,"lifeCount",ref lifeCount);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 课程数据
	/// </summary>
	public class CourseData : MJson
	{
		/// <summary>
		/// Current course id plus three separate CourseStruct lists, each filled from its own array
		/// key.
		/// </summary>
		public int currentCourseId;
		public List<CourseStruct> formalCourseList;
		public List<CourseStruct> experienceCourseList;
		public List<CourseStruct> courseList;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("CourseData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"currentCourseId",ref currentCourseId);
				// The three lists are independent arrays; a failure in formalCourseList skips both
				// lists after it.
				MJson.Parse<CourseStruct>(jd,"formalCourseList",ref formalCourseList);
				MJson.Parse<CourseStruct>(jd,"experienceCourseList",ref experienceCourseList);
				MJson.Parse<CourseStruct>(jd,"courseList",ref courseList);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 星星奖励
	/// </summary>
	public class StarPrizeData : MJson
	{
		/// <summary>
		/// One star prize entry from LessonData.starPrizeList.
		/// </summary>
		public int coursePrizeId;
		public string prizeName;
		public int index;
		public int prizeNum;
		public string prizeDetail;
		public string prizeImage;
		public int prizeType;
		public int prizeId;
		public int starCondition;
		// 是否已经领取
		public bool isAccept;
		/// <summary>
		/// Both isAccept and needAddress are bools read from their keys, unlike the int flags used
		/// elsewhere.
		/// </summary>
		public bool needAddress;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("StarPrizeData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"coursePrizeId",ref coursePrizeId);
				MJson.Parse (jd,"prizeName",ref prizeName);
				MJson.Parse (jd,"index",ref index);
				MJson.Parse (jd,"prizeNum",ref prizeNum);
				MJson.Parse (jd,"prizeDetail",ref prizeDetail);
				MJson.Parse (jd,"prizeImage",ref prizeImage);
				MJson.Parse (jd,"prizeType",ref prizeType);
				MJson.Parse (jd,"prizeId",ref prizeId);
				MJson.Parse (jd,"starCondition",ref starCondition);
				// Reads after index 9 in the sequence; any earlier failed read leaves isAccept and
				// needAddress at their previous values.
				MJson.Parse (jd,"isAccept",ref isAccept);
				MJson.Parse (jd,"needAddress",ref needAddress);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取课程列表
	/// </summary>
	public class GetCourseListRsp : NHReceiver {
		/// <summary>
		/// CourseData read from under kDataKey, parsed through CourseData.Parse with its nested
		/// lists.
		/// </summary>
		public CourseData data;
		public GetCourseListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetCourseListRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<CourseData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 课程列表数据
	/// </summary>
	public class LessonData : MJson
	{
		/// <summary>
		/// Lesson list payload: current lesson id, star counts, the lessons and the star prizes.
		/// </summary>
		public int currentLessonId;
		/// <summary>
		/// havenStarNum and totalStarNum are separate ints from the response; nothing here checks
		/// one against the other.
		/// </summary>
		public int havenStarNum;
		public int totalStarNum;
		public List<LessonStruct> lessons;
		public List<StarPrizeData> starPrizeList;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("LessonData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"currentLessonId",ref currentLessonId);
				MJson.Parse (jd,"havenStarNum",ref havenStarNum);
				MJson.Parse (jd,"totalStarNum",ref totalStarNum);
				// Lessons are read before starPrizeList, so an error while filling them leaves the
				// prize list unset.
				MJson.Parse<LessonStruct>(jd,"lessons",ref lessons);
				MJson.Parse<StarPrizeData>(jd,"starPrizeList",ref starPrizeList);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取课程
	/// </summary>
	public class GetLessonListRsp : NHReceiver {
		/// <summary>
		/// LessonData read from under kDataKey; its lessons in turn hold LessonSection lists.
		/// </summary>
		public LessonData data;
		public GetLessonListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetLessonListRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<LessonData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 课时
	/// </summary>
	public class LessonSectionData : MJson
	{
		/// <summary>
		/// Detail of one lesson section: flags, display names, video links and the linked work.
		/// </summary>
		public int isChallenge;
		public int isClockin;
		public int sectionId;
		public string sectionImage;
		public string sectionName;
		public int sectionNum;
		public int videoTime;
		/// <summary>
		/// videoUrl and videoUrl2 are two independent strings, each read from its own key.
		/// </summary>
		public string videoUrl;
		public string videoUrl2;
		public string workCover;
		public string qcodeUrl;
		public int workId;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("LessonSectionData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"isChallenge",ref isChallenge);
				MJson.Parse (jd,"isClockin",ref isClockin);
				MJson.Parse (jd,"sectionId",ref sectionId);
				MJson.Parse (jd,"sectionImage",ref sectionImage);
				MJson.Parse (jd,"sectionName",ref sectionName);
				MJson.Parse (jd,"sectionNum",ref sectionNum);
				MJson.Parse (jd,"videoTime",ref videoTime);
				MJson.Parse (jd,"videoUrl",ref videoUrl);
				MJson.Parse (jd,"videoUrl2",ref videoUrl2);
				MJson.Parse (jd,"workCover",ref workCover);
				MJson.Parse (jd,"qcodeUrl",ref qcodeUrl);
				// workId is the last read, so it is unset whenever any earlier key in this block
				// throws.
				MJson.Parse (jd,"workId",ref workId);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取课时
	/// </summary>
	public class GetLessonSectionRsp : NHReceiver {
		/// <summary>
		/// Single LessonSectionData object read from under kDataKey.
		/// </summary>
		public LessonSectionData data;
		public GetLessonSectionRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetLessonSectionRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<LessonSectionData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 老师回复的作品
	/// </summary>
	public class CommentMsgListData : MJson
	{
		/// <summary>
		/// One teacher comment entry, shared by both comment list receivers below.
		/// </summary>
		public int workId;
		public string teacherName;
		public string teacherHeadPhoto;
		public string workName;
		/// <summary>
		/// Kept as the raw string from the response; no date parsing is done here.
		/// </summary>
		public string correctTime;
		public string comment;
		public string workImg;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("CommentMsgListData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"workId",ref workId);
				MJson.Parse (jd,"teacherName",ref teacherName);
				MJson.Parse (jd,"teacherHeadPhoto",ref teacherHeadPhoto);
				MJson.Parse (jd,"workName",ref workName);
				MJson.Parse (jd,"correctTime",ref correctTime);
				MJson.Parse (jd,"comment",ref comment);
				MJson.Parse (jd,"workImg",ref workImg);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取已点评作品列表
	/// </summary>
	public class GetCommentMsgListRsp : NHReceiver {
		/// <summary>
		/// List of CommentMsgListData filled from the array under kDataKey.
		/// </summary>
		public List<CommentMsgListData> data;
		public GetCommentMsgListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetCommentMsgListRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<CommentMsgListData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// One row of the creation work list, read by key names identical to the field names.
	/// </summary>
	public class CreateWorkListData : MJson
	{
		/// <summary>
		/// Read from the "rownum" key as an int, alongside the separate workId.
		/// </summary>
		public int rownum;
		public int workId;
		public string workName;
		public string updateTime;
		public int praiseCount;
		public int showState;
		public int status;
		public string workImage;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("CreateWorkListData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"rownum",ref rownum);
				MJson.Parse (jd,"workId",ref workId);
				MJson.Parse (jd,"workName",ref workName);
				MJson.Parse (jd,"updateTime",ref updateTime);
				MJson.Parse (jd,"praiseCount",ref praiseCount);
				MJson.Parse (jd,"showState",ref showState);
				MJson.Parse (jd,"status",ref status);
				MJson.Parse (jd,"workImage",ref workImage);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取去创作作品列表
	/// </summary>
	public class GetCreateWorkListRsp : NHReceiver {
		/// <summary>
		/// List of CreateWorkListData from the array under kDataKey.
		/// </summary>
		public List<CreateWorkListData> data;
		public GetCreateWorkListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetCreateWorkListRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<CreateWorkListData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// Work counts by state, read from the node under kDataKey in GetWorkStateCountRsp.
	/// </summary>
	public class WorkStateCountData : MJson
	{
		// 草稿作品数量
		public int draftCount;
		// 已发布的所有条数
		public int publishCount;
		// 包括已发布和未发布的总条数
		public int totalCount;
		/// <summary>
		/// Read after totalCount, so it stays unset if any of the three earlier reads throws.
		/// </summary>
		public int unPublishCount;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("WorkStateCountData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"draftCount",ref draftCount);
				MJson.Parse (jd,"publishCount",ref publishCount);
				MJson.Parse (jd,"totalCount",ref totalCount);
				MJson.Parse (jd,"unPublishCount",ref unPublishCount);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 未发布总数、已发布总数、草稿总数
	/// </summary>
	public class GetWorkStateCountRsp : NHReceiver {
		/// <summary>
		/// WorkStateCountData object; null until a successful Parse.
		/// </summary>
		public WorkStateCountData data;
		public GetWorkStateCountRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetWorkStateCountRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<WorkStateCountData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// Homework payload for one lesson, containing sections that each carry their own work lists.
	/// </summary>
	public class HomeworkWorkData : MJson
	{
		public int lessonId;
		public int isStart;
		public string startTime;
		/// <summary>
		/// Second level of a three-level chain: HomeworkWorkData to SectionListListData to
		/// WorkListData.
		/// </summary>
		public List<SectionListListData> sectionList;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("HomeworkWorkData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"lessonId",ref lessonId);
				MJson.Parse (jd,"isStart",ref isStart);
				MJson.Parse (jd,"startTime",ref startTime);
				// The section list is read last, so the scalar fields above are set even if this
				// nested read fails.
				MJson.Parse<SectionListListData>(jd,"sectionList",ref sectionList);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// One section inside HomeworkWorkData.sectionList, with its id, name, number and work list.
	/// </summary>
	public class SectionListListData : MJson
	{
		public int sectionId;
		public string sectionName;
		public int sectionNum;
		/// <summary>
		/// Filled by the list overload, each element parsed by WorkListData.Parse.
		/// </summary>
		public List<WorkListData> workList;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("SectionListListData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"sectionId",ref sectionId);
				MJson.Parse (jd,"sectionName",ref sectionName);
				MJson.Parse (jd,"sectionNum",ref sectionNum);
				MJson.Parse<WorkListData>(jd,"workList",ref workList);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// One work entry inside a section's workList.
	/// </summary>
	public class WorkListData : MJson
	{
		public int workId;
		/// <summary>
		/// An int status read from "workStatus"; it is separate from the isStart flag read below
		/// it.
		/// </summary>
		public int workStatus;
		public string updateTime;
		public string workImage;
		public string sectionName;
		public int sectionId;
		public int isStart;
		public override void Parse(JsonData jd)
		{
			if (jd == null) {
				LogManager.LogError ("WorkListData parse error. jd is null. ");
				return;
			}
			try {
				MJson.Parse (jd,"workId",ref workId);
				MJson.Parse (jd,"workStatus",ref workStatus);
				MJson.Parse (jd,"updateTime",ref updateTime);
				MJson.Parse (jd,"workImage",ref workImage);
				MJson.Parse (jd,"sectionName",ref sectionName);
				MJson.Parse (jd,"sectionId",ref sectionId);
				MJson.Parse (jd,"isStart",ref isStart);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
			base.Parse (jd);
		}
	}

	/// <summary>
	/// 获取作业列表
	/// </summary>
	public class GetHomeworkListRsp : NHReceiver {
		/// <summary>
		/// HomeworkWorkData object read from under kDataKey; its nested lists are only as complete
		/// as their own Parse calls got.
		/// </summary>
		public HomeworkWorkData data;
		public GetHomeworkListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetHomeworkListRsp parse error. text is null. ");
				return;
			}
			try {
				MJson.Parse<HomeworkWorkData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}

	/// <summary>
	/// 新版点评列表(全部整体方法)
	/// </summary>
	public class GetNewCommentMsgListRsp : NHReceiver {
		/// <summary>
		/// Same element type and parsing as GetCommentMsgListRsp, but a separate receiver class.
		/// </summary>
		public List<CommentMsgListData> data;
		public GetNewCommentMsgListRsp (): base () {
		}
		public override void Parse (string text) {
			base.Parse (text);
			if (string.IsNullOrEmpty (text)) {
				LogManager.LogError ("GetNewCommentMsgListRsp parse error. text is null. ");
				return;
			}
			try {
				// Fills the list from the array under kDataKey; on a caught exception the list
				// keeps its previous value.
				MJson.Parse<CommentMsgListData> (mJsonData,kDataKey,ref data);
			} catch (Exception e) {
				LogManager.LogException (e);
			}
		}
	}
	
}
