/*
 * Parses the responses for clearing a level, claiming invite and share rewards and fetching the
 * beat-all rate. Each receiver runs the base parse, returns with a logged error on null or empty
 * text, then reads named top-level keys from the inherited mJsonData into its fields. Any
 * exception is logged instead of rethrown.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///AddThrough(通关)
	///
	public class AddThroughRsp : NHReceiver
	{
		//constructor
		public  AddThroughRsp() {
			
		}

							//star(star)
		//  获取星星数
		public int star;
				
				
				//lifeCount(lifeCount)
		//  可用生命数
		public int lifeCount;
				
				
				//lifeCountDown(lifeCountDown)
		//  倒计时
		public int lifeCountDown;
				
				
				//codeRows(codeRows)
		//  代码行数
		public int codeRows;
				
				
				//spendTime(spendTime)
		//  花费时间
		public int spendTime;
				
				
				//abilityValue(abilityValue)
		//  能力值
		public int abilityValue;
				
				
				//addAbilityValue(addAbilityValue)
		//  增加的能力值
		public int addAbilityValue;
				
				
				//addCoin(addCoin)
		//  增加的代码币
		public int addCoin;
				
				
				//beatRate(beatRate)
		//  超过用户比例
		public int beatRate;
				
				
				//currAbilityValue(currAbilityValue)
		//  当前能力值
		public int currAbilityValue;
				
				
				//starScore(starScore)
		//  获取星星数评价
		public string starScore;
				
				
				//timeScore(timeScore)
		//  花费时间评价
		public string timeScore;
				
				
				//abilityScore(abilityScore)
		//  能力值评价
		public string abilityScore;
				
		/// <summary>
		/// Thirteen keys are read in field order: ten integer results first, then the three score
		/// strings. A failure on any integer read leaves all three scores at their previous values.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("AddThroughRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "star", ref star);
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
																					MJson.Parse(mJsonData, "lifeCountDown", ref lifeCountDown);
							
																					MJson.Parse(mJsonData, "codeRows", ref codeRows);
							
																					MJson.Parse(mJsonData, "spendTime", ref spendTime);
							
																					// abilityValue and currAbilityValue are separate
																					// keys. Both are read, and nothing here derives one
																					// from the other or from addAbilityValue.
																					MJson.Parse(mJsonData, "abilityValue", ref abilityValue);
							
																					MJson.Parse(mJsonData, "addAbilityValue", ref addAbilityValue);
							
																					MJson.Parse(mJsonData, "addCoin", ref addCoin);
							
																					MJson.Parse(mJsonData, "beatRate", ref beatRate);
							
																					MJson.Parse(mJsonData, "currAbilityValue", ref currAbilityValue);
							
																					MJson.Parse(mJsonData, "starScore", ref starScore);
							
																					MJson.Parse(mJsonData, "timeScore", ref timeScore);
							
																					MJson.Parse(mJsonData, "abilityScore", ref abilityScore);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///GetInvite(领取邀请奖励)
	///
	public class GetInviteRsp : NHReceiver
	{
		//constructor
		public  GetInviteRsp() {
			
		}

							//lifeCount(lifeCount)
		public int lifeCount;
				
		/// <summary>
		/// Reads only lifeCount. GetShareRsp and GetReviewPrizeRsp read the same key the same way.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("GetInviteRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// If MJson.Parse throws on this key, the catch logs
																					// it and lifeCount keeps its earlier value.
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///GetShare(领取分享奖励)
	///
	public class GetShareRsp : NHReceiver
	{
		//constructor
		public  GetShareRsp() {
			
		}

							//lifeCount(lifeCount)
		public int lifeCount;
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("GetShareRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// This is the same single read as GetInviteRsp. The
																					// exception is logged and never passed to the
																					// caller.
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///BeatAllRate(获取超过所有用户的比率)
	///
	public class BeatAllRateRsp : NHReceiver
	{
		//constructor
		public  BeatAllRateRsp() {
			
		}

							//rate(rate)
		public int rate;
				
		/// <summary>
		/// The rate is read into an int, so the integer overload handles it. On empty text it stays
		/// at its earlier value, which is zero for a new instance.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("BeatAllRateRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "rate", ref rate);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
	
}
