/*
 * Parses the WeChat login responses. Unbinding, login, the teacher bind code check and the
 * authorization code check each build a WeixinLoginData from the whole response text and also read
 * lifeCount, while the review prize response reads only lifeCount. WeixinLoginData is parsed
 * straight from the raw text with LitJson rather than from the inherited mJsonData, so its keys
 * are looked up at the top level of the response. Each receiver keeps its WeixinLoginData private
 * behind a get-only property and replaces it with a new object on every Parse.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///UnWeixinBind(解绑微信)
	///
	public class UnWeixinBindRsp : NHReceiver
	{
		//constructor
		public  UnWeixinBindRsp() {
			
		}

							//lifeCount(lifeCount)
		//  小黑板生命数
		public int lifeCount;
				
				
				//userToken(userToken)
		//  用户信息
		WeixinLoginData mWeixinLoginData;
				/// <summary>
				/// Read-only view of the object built in Parse. It stays null until a Parse call
				/// gets past the empty-text guard.
				/// </summary>
				public WeixinLoginData weixinLoginData
		{
			get {
				return mWeixinLoginData;
			}
		}
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("UnWeixinBindRsp parse error. text is null. ");
				return;
			}

			try
			{
												

																					// The new object is assigned before parsing. If
																					// ToObject throws on the text, the property returns
																					// a fresh, unfilled instance rather than the
																					// previous one.
																					mWeixinLoginData = new WeixinLoginData();
								// LitJson parses the raw text a second time instead of reusing
								// mJsonData, so the user keys come from the top level of the
								// response. Text that LitJson cannot parse throws here and skips
								// the lifeCount read below.
								mWeixinLoginData.Parse(LitJson.JsonMapper.ToObject(text));
							
																					// This lifeCount comes from mJsonData, while
																					// WeixinLoginData read its own lifeCount from the
																					// raw text's top level, and the two need not be the
																					// same node.
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	/// <summary>
	/// User record built by the four responses in this file. Parse fills each field from its own
	/// key. isBuy and isInCollage are bools, while the other flags, such as isBind and isEdit, are
	/// ints.
	/// </summary>
	public class WeixinLoginData : MJson
	{
		//token
		public string token;
								
		//mobile
		public string mobile;
								
		//userName
		public string userName;
								
		//headPhoto
		public string headPhoto;
								
		//userId
		public int userId;
								
		//lifeCount
		public int lifeCount;
								
		//learningCard
		public int learningCard;
								
		//inviteCode
		public string inviteCode;
								
		//parentMobile
		public string parentMobile;
								
		//masterWeixin
		public string masterWeixin;
								
		//studentId
		public int studentId;
								
		//nickname
		public string nickname;
								
		//sex
		public int sex;
								
		//age
		public int age;
								
		//isBuy
		public bool isBuy;
								
		//groupId
		public int groupId;
								
		//isSummerGroup
		public int isSummerGroup;
								
		//isExperience
		public int isExperience;
								
		//isEdit
		public int isEdit;
								
		//coreMobile
		public string coreMobile;
								
		//abilityLevel
		public int abilityLevel;
								
		//teacherQrCode
		public string teacherQrCode;
								
		//studentNo
		public string studentNo;
								
		//isBind
		public int isBind;
								
		//isInCollage
		public bool isInCollage;
						
		/// <summary>
		/// Reads twenty-five keys in field order. A key that throws stops the rest, and base.Parse
		/// still runs afterward on the node.
		/// </summary>
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("WeixinLoginData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "token", ref token);
												
				MJson.Parse(jd, "mobile", ref mobile);
												
				MJson.Parse(jd, "userName", ref userName);
												
				MJson.Parse(jd, "headPhoto", ref headPhoto);
												
				MJson.Parse(jd, "userId", ref userId);
												
				MJson.Parse(jd, "lifeCount", ref lifeCount);
												
				MJson.Parse(jd, "learningCard", ref learningCard);
												
				MJson.Parse(jd, "inviteCode", ref inviteCode);
												
				MJson.Parse(jd, "parentMobile", ref parentMobile);
												
				MJson.Parse(jd, "masterWeixin", ref masterWeixin);
												
				MJson.Parse(jd, "studentId", ref studentId);
												
				MJson.Parse(jd, "nickname", ref nickname);
												
				MJson.Parse(jd, "sex", ref sex);
												
				MJson.Parse(jd, "age", ref age);
												
				// isBuy goes through the boolean overload while isSummerGroup, isExperience and
				// isEdit below are ints, so the server's value type must match each field.
				MJson.Parse(jd, "isBuy", ref isBuy);
												
				MJson.Parse(jd, "groupId", ref groupId);
												
				MJson.Parse(jd, "isSummerGroup", ref isSummerGroup);
												
				MJson.Parse(jd, "isExperience", ref isExperience);
												
				MJson.Parse(jd, "isEdit", ref isEdit);
												
				MJson.Parse(jd, "coreMobile", ref coreMobile);
												
				MJson.Parse(jd, "abilityLevel", ref abilityLevel);
												
				MJson.Parse(jd, "teacherQrCode", ref teacherQrCode);
												
				MJson.Parse(jd, "studentNo", ref studentNo);
												
				MJson.Parse(jd, "isBind", ref isBind);
												
				MJson.Parse(jd, "isInCollage", ref isInCollage);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	
	///WeixinLogin(微信登录)
	///
	public class WeixinLoginRsp : NHReceiver
	{
		//constructor
		public  WeixinLoginRsp() {
			
		}

							//lifeCount(lifeCount)
		//  小黑板生命数
		public int lifeCount;
				
				
				//userToken(userToken)
		//  用户信息
		WeixinLoginData mWeixinLoginData;
				public WeixinLoginData weixinLoginData
		{
			get {
				return mWeixinLoginData;
			}
		}
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("WeixinLoginRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// Follows the same sequence as UnWeixinBindRsp: a
																					// new WeixinLoginData is built from the raw text,
																					// then lifeCount is read from mJsonData.
																					mWeixinLoginData = new WeixinLoginData();
								mWeixinLoginData.Parse(LitJson.JsonMapper.ToObject(text));
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///CheckBindCode(验证绑定教师码)
	///
	public class CheckBindCodeRsp : NHReceiver
	{
		//constructor
		public  CheckBindCodeRsp() {
			
		}

							//lifeCount(lifeCount)
		public int lifeCount;
				
				
				//userToken(userToken)
		//  用户信息
		WeixinLoginData mWeixinLoginData;
				public WeixinLoginData weixinLoginData
		{
			get {
				return mWeixinLoginData;
			}
		}
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("CheckBindCodeRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// Uses the same two-step read as the login response,
																					// so the user record and lifeCount come from one
																					// response text parsed twice.
																					mWeixinLoginData = new WeixinLoginData();
								mWeixinLoginData.Parse(LitJson.JsonMapper.ToObject(text));
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///CheckLoginCode(验证微信授权码)
	///
	public class CheckLoginCodeRsp : NHReceiver
	{
		//constructor
		public  CheckLoginCodeRsp() {
			
		}

							//lifeCount(lifeCount)
		//  小黑板生命数
		public int lifeCount;
				
				
				//userToken(userToken)
		//  用户信息
		WeixinLoginData mWeixinLoginData;
				public WeixinLoginData weixinLoginData
		{
			get {
				return mWeixinLoginData;
			}
		}
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("CheckLoginCodeRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// As in the other three responses, a throw inside
																					// this block is logged and leaves the property
																					// pointing at a freshly created, possibly empty
																					// object.
																					mWeixinLoginData = new WeixinLoginData();
								mWeixinLoginData.Parse(LitJson.JsonMapper.ToObject(text));
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///GetReviewPrize(领取评论奖励)
	///
	public class GetReviewPrizeRsp : NHReceiver
	{
		//constructor
		public  GetReviewPrizeRsp() {
			
		}

							//lifeCount(lifeCount)
		//  最新生命数
		public int lifeCount;
				
		/// <summary>
		/// Reads only lifeCount and builds no user record, unlike the four responses above.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("GetReviewPrizeRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
	
}
