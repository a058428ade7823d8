/*
 * Parses the app-open response, the life status response and their nested item types. OpenAppRsp
 * and LifeRsp read top-level keys from the inherited mJsonData. LifeRsp also passes the buy array
 * to UserBuyData and the prize object to UserPrizeData through the generic MJson.Parse overloads.
 * Every parser logs and swallows exceptions, so a bad value leaves the fields after it unread
 * while the earlier ones stay set.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///OpenApp(打开app)
	///
	public class OpenAppRsp : NHReceiver
	{
		//constructor
		public  OpenAppRsp() {
			
		}

							//lifeCount(lifeCount)
		//  生命数
		public int lifeCount;
				
				
				//learningCard(learningCard)
		//  学习卡数量
		public int learningCard;
				
				
				//coin(coin)
		//  代码币
		public int coin;
				
				
				//abilityValue(abilityValue)
		//  能力值
		public int abilityValue;
				
				
				//nextAbilityValue(nextAbilityValue)
		//  距离下一级能力值
		public int nextAbilityValue;
				
				
				//guideProgress(guideProgress)
		//  引导进度
		public string guideProgress;
				
				
				//openMapLearningCardNum(openMapLearningCardNum)
		//  开放地图的学习卡数量
		public int openMapLearningCardNum;
				
				
				//applePayType(applePayType)
		//  所有地图是否打折类型
		public string applePayType;
				
				
				//shareImageList(shareImageList)
		//  分享图列表
		public string shareImageList;
				
				
				//updateFileList(updateFileList)
		//  更新文件列表
		public string updateFileList;
				
		public override void Parse(string text)
		{
			// Ten keys are read in field order after the base parse. The empty-text guard returns
			// before any of them, so a fresh instance keeps zeros and nulls.
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("OpenAppRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
																					MJson.Parse(mJsonData, "learningCard", ref learningCard);
							
																					MJson.Parse(mJsonData, "coin", ref coin);
							
																					MJson.Parse(mJsonData, "abilityValue", ref abilityValue);
							
																					MJson.Parse(mJsonData, "nextAbilityValue", ref nextAbilityValue);
							
																					MJson.Parse(mJsonData, "guideProgress", ref guideProgress);
							
																					MJson.Parse(mJsonData, "openMapLearningCardNum", ref openMapLearningCardNum);
							
																					MJson.Parse(mJsonData, "applePayType", ref applePayType);
							
																					// This Parse stores shareImageList and
																					// updateFileList as plain strings. Nothing here
																					// splits them into ShareImageData or UpdateFileData
																					// entries.
																					MJson.Parse(mJsonData, "shareImageList", ref shareImageList);
							
																					MJson.Parse(mJsonData, "updateFileList", ref updateFileList);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	/// <summary>
	/// Describes one share image entry by type and url. Like the other MJson types, it logs and
	/// returns on a null node and calls base.Parse after its own reads.
	/// </summary>
	public class ShareImageData : MJson
	{
		//type
		public string type;
								
		//url
		public string url;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("ShareImageData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "type", ref type);
												
				MJson.Parse(jd, "url", ref url);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	public class UpdateFileData : MJson
	{
		//type
		public string type;
								
		//version
		public int version;
								
		//path
		public string path;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("UpdateFileData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "type", ref type);
												
				// version is an int, so the integer overload reads it, while type and path use the
				// string overload.
				MJson.Parse(jd, "version", ref version);
												
				MJson.Parse(jd, "path", ref path);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			// base.Parse(jd) follows the catch, so the base class sees the node whether or not the
			// reads succeeded.
			base.Parse(jd);
		}
	}
	

	
	///GetLife(生命申请)
	///
	public class LifeRsp : NHReceiver
	{
		//constructor
		public  LifeRsp() {
			
		}

							//buy(List)
		//  数据（UserBuyData）
		public  System.Collections.Generic.List<UserBuyData> buy;
				
				
				//prize(Data)
		//  数据（UserPrizeData）
		public  UserPrizeData prize;
				
				
				//inviteCount(inviteCount)
		//  邀请次数
		public int inviteCount;
				
				
				//inviteState(inviteState)
		//  1-未领取，2-已领取
		public int inviteState;
				
				
				//lifeCount(lifeCount)
		//  生命次数
		public int lifeCount;
				
				
				//shareState(shareState)
		//  1-未领取，2-已领取
		public int shareState;
				
				
				//useCount(useCount)
		//  生命使用次数
		public int useCount;
				
				
				//lifeCountDown(lifeCountDown)
		//  倒计时
		public int lifeCountDown;
				
				
				//maxLifeCount(maxLifeCount)
		//  最大生命数
		public int maxLifeCount;
				
				
				//reviewStatus(reviewStatus)
		//  有无可领取的评论生命奖励，1.有，2.无
		public int reviewStatus;
				
				
				//learningCard(learningCard)
		//  剩余学习卡数量
		public int learningCard;
				
		/// <summary>
		/// Reads the buy list and the prize object first, then nine integer counters and states in
		/// field order. An exception escaping either nested read skips every counter after it.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("LifeRsp parse error. text is null. ");
				return;
			}

			try
			{
							// This list sits under the literal key buy, unlike the list responses
							// that use kDataKey.
							MJson.Parse<UserBuyData>(mJsonData, "buy", ref buy);
						
							// This is the same generic overload as the list above, but the ref
							// target is a single UserPrizeData, so prize is parsed as one object.
							MJson.Parse<UserPrizeData>(mJsonData, "prize", ref prize);
						
																					MJson.Parse(mJsonData, "inviteCount", ref inviteCount);
							
																					// inviteState, shareState and reviewStatus are int
																					// codes, so callers compare them against 1 and 2
																					// rather than testing them as booleans.
																					MJson.Parse(mJsonData, "inviteState", ref inviteState);
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
																					MJson.Parse(mJsonData, "shareState", ref shareState);
							
																					MJson.Parse(mJsonData, "useCount", ref useCount);
							
																					MJson.Parse(mJsonData, "lifeCountDown", ref lifeCountDown);
							
																					MJson.Parse(mJsonData, "maxLifeCount", ref maxLifeCount);
							
																					MJson.Parse(mJsonData, "reviewStatus", ref reviewStatus);
							
																					MJson.Parse(mJsonData, "learningCard", ref learningCard);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	public class UserBuyData : MJson
	{
		//disCount
		public int disCount;
								
		//card
		public int card;
								
		//price
		public int price;
								
		//productId
		public int productId;
								
		//appleId
		public string appleId;
						
		/// <summary>
		/// One entry from the buy array. disCount, card, price and productId are ints and appleId
		/// is a string, each read by the overload that matches its field type.
		/// </summary>
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("UserBuyData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "disCount", ref disCount);
												
				MJson.Parse(jd, "card", ref card);
												
				MJson.Parse(jd, "price", ref price);
												
				MJson.Parse(jd, "productId", ref productId);
												
				MJson.Parse(jd, "appleId", ref appleId);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	public class UserPrizeData : MJson
	{
		//sharePrizeLife
		public string sharePrizeLife;
								
		//invitePrizeLife
		public string invitePrizeLife;
								
		//bindPrizeLife
		public string bindPrizeLife;
								
		//appReviewPrizeLife
		public string appReviewPrizeLife;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("UserPrizeData parse error. jd is null. ");
				return;
			}

			try
			{
												
				// All four prize amounts are strings, not numbers, so a caller that needs
				// arithmetic must convert them.
				MJson.Parse(jd, "sharePrizeLife", ref sharePrizeLife);
												
				MJson.Parse(jd, "invitePrizeLife", ref invitePrizeLife);
												
				MJson.Parse(jd, "bindPrizeLife", ref bindPrizeLife);
												
				MJson.Parse(jd, "appReviewPrizeLife", ref appReviewPrizeLife);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}
	
}
