/*
 * Holds four response receivers: device binding, the user profile, the ability-title popup and
 * quick map unlocking. Each one copies top-level JSON values into public fields. Every Parse
 * passes the text to the base receiver first, returns with a logged error on null or empty text,
 * then reads keys one by one from the inherited mJsonData. A read that throws is logged and ends
 * that Parse, so the remaining fields keep their earlier values.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///AddDevice(绑定客户端设备)
	///
	public class AddDeviceRsp : NHReceiver
	{
		//constructor
		public  AddDeviceRsp() {
			
		}

							//useless(useless)
		//  无用数据，后端原因报错，没什么用的
		public int useless;
				
		/// <summary>
		/// Only one key is read. A failed read is logged and leaves useless at its previous value,
		/// which is zero for a new instance.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("AddDeviceRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "useless", ref useless);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///UserProfile(拉取我的个人信息)
	///
	public class UserProfileRsp : NHReceiver
	{
		//constructor
		public  UserProfileRsp() {
			
		}

							//abilityLevel(abilityLevel)
		//  能力等级
		public int abilityLevel;
				
				
				//abilityName(abilityName)
		//  能力等级名称
		public string abilityName;
				
				
				//avgLosetimes(avgLosetimes)
		//  平均失败次数
		public double avgLosetimes;
				
				
				//avgStar(avgStar)
		//  平均星星数
		public double avgStar;
				
				
				//avgTimes(avgTimes)
		//  平均闯关时间
		public int avgTimes;
				
				
				//isSelf(isSelf)
		//  是否为本用户个人中心1是0否
		public int isSelf;
				
				
				//maxThroughTimes(maxThroughTimes)
		//  最长闯关时间
		public int maxThroughTimes;
				
				
				//nextAbilityValue(nextAbilityValue)
		//  距离下一级能力值
		public int nextAbilityValue;
				
				
				//throughCount(throughCount)
		//  通关地图数
		public int throughCount;
				
				
				//throughTimes(throughTimes)
		//  闯关次数
		public int throughTimes;
				
				
				//totalCodeRows(totalCodeRows)
		//  总代码行数
		public int totalCodeRows;
				
				
				//totalCodeTime(totalCodeTime)
		//  总代码用时
		public int totalCodeTime;
				
				
				//totalStars(totalStars)
		//  总星星数
		public int totalStars;
				
				
				//sex(sex)
		//  性别1男，0女
		public int sex;
				
				
				//abilityValue(abilityValue)
		//  能力值
		public int abilityValue;
				
				
				//modifyInfoCoins(modifyInfoCoins)
		//  修改个人信息所用代码币数
		public int modifyInfoCoins;
				
				
				//passRate(passRate)
		//  通关率
		public double passRate;
				
		public override void Parse(string text)
		{
			base.Parse(text);

			// This check runs after base.Parse, so the base class has already seen the text even
			// when it is null or empty.
			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("UserProfileRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// Reads seventeen keys in declaration order.
																					// avgLosetimes, avgStar and passRate are double
																					// fields and go through the double overload, while
																					// avgTimes and the other counts use the int
																					// overload.
																					MJson.Parse(mJsonData, "abilityLevel", ref abilityLevel);
							
																					MJson.Parse(mJsonData, "abilityName", ref abilityName);
							
																					MJson.Parse(mJsonData, "avgLosetimes", ref avgLosetimes);
							
																					MJson.Parse(mJsonData, "avgStar", ref avgStar);
							
																					MJson.Parse(mJsonData, "avgTimes", ref avgTimes);
							
																					// isSelf and sex are int fields, so they go through
																					// the integer overload rather than a boolean one.
																					MJson.Parse(mJsonData, "isSelf", ref isSelf);
							
																					MJson.Parse(mJsonData, "maxThroughTimes", ref maxThroughTimes);
							
																					MJson.Parse(mJsonData, "nextAbilityValue", ref nextAbilityValue);
							
																					MJson.Parse(mJsonData, "throughCount", ref throughCount);
							
																					MJson.Parse(mJsonData, "throughTimes", ref throughTimes);
							
																					MJson.Parse(mJsonData, "totalCodeRows", ref totalCodeRows);
							
																					MJson.Parse(mJsonData, "totalCodeTime", ref totalCodeTime);
							
																					MJson.Parse(mJsonData, "totalStars", ref totalStars);
							
																					MJson.Parse(mJsonData, "sex", ref sex);
							
																					MJson.Parse(mJsonData, "abilityValue", ref abilityValue);
							
																					MJson.Parse(mJsonData, "modifyInfoCoins", ref modifyInfoCoins);
							
																					// passRate is read last, so any earlier exception
																					// leaves it at its previous value.
																					MJson.Parse(mJsonData, "passRate", ref passRate);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///称号弹框
	///
	public class MyAlibityRankRsp : NHReceiver
	{
		//constructor
		public  MyAlibityRankRsp() {
			
		}

							//abilityLevel(abilityLevel)
		//  能力等级
		public int abilityLevel;
				
				
				//abilityName(abilityName)
		//  能力等级名称
		public string abilityName;
				
				
				//nextAbilityValue(nextAbilityValue)
		//  距离下一级能力值
		public int nextAbilityValue;
				
				
				//rank(rank)
		//  排名
		public int rank;
				
				
				//abilityValue(abilityValue)
		//  能力值
		public int abilityValue;
				
				
				//nextAbilityName(nextAbilityName)
		//  下一级能力名称
		public string nextAbilityName;
				
				
				//abilityMemo(abilityMemo)
		//  备注
		public string abilityMemo;
				
		/// <summary>
		/// Reads the ability level, name and values that UserProfileRsp also reads, plus rank, the
		/// next level's name and a memo. Both classes use the same key literals, so a server rename
		/// must be mirrored in each.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("MyAlibityRankRsp parse error. text is null. ");
				return;
			}

			try
			{
																					// Read order matches field order, and one throwing
																					// read skips every later key.
																					MJson.Parse(mJsonData, "abilityLevel", ref abilityLevel);
							
																					MJson.Parse(mJsonData, "abilityName", ref abilityName);
							
																					MJson.Parse(mJsonData, "nextAbilityValue", ref nextAbilityValue);
							
																					MJson.Parse(mJsonData, "rank", ref rank);
							
																					MJson.Parse(mJsonData, "abilityValue", ref abilityValue);
							
																					MJson.Parse(mJsonData, "nextAbilityName", ref nextAbilityName);
							
																					MJson.Parse(mJsonData, "abilityMemo", ref abilityMemo);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///UnLockMap（快捷解锁当前知识点）
	///
	public class UnLockMapRsp : NHReceiver
	{
		//constructor
		public  UnLockMapRsp() {
			
		}

							//mapId(mapId)
		public int mapId;
				
				
				//coinCount(coinCount)
		public int coinCount;
				
		/// <summary>
		/// mapId is read before coinCount. If mapId's read throws, coinCount keeps the value from
		/// any earlier Parse on this instance.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("UnLockMapRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "mapId", ref mapId);
							
																					MJson.Parse(mJsonData, "coinCount", ref coinCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
	
}
