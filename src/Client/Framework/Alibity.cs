/*
 * Two response receivers copy named top-level JSON values into public fields: AddStudentRsp reads
 * inviteCode and lifeCount, and AddInviteRsp reads fromUserName. Each Parse passes the text to the
 * base receiver, returns with a logged error on null or empty text, then reads each key from the
 * inherited mJsonData, logging any failure instead of rethrowing it.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>


	
	///AddStudent(开启编程之旅，输入邀请邀请码触发)
	///
	public class AddStudentRsp : NHReceiver
	{
		//constructor
		public  AddStudentRsp() {
			
		}

							//inviteCode(inviteCode)
		//  保留字段
		public string inviteCode;
				
				
				//lifeCount(lifeCount)
		public int lifeCount;
				
		/// <summary>
		/// Fields are read in declaration order. If the inviteCode read throws, lifeCount keeps its
		/// previous value, because the catch only logs.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			// The guard comes after base.Parse, so the base receiver gets the text even when it is
			// null or empty.
			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("AddStudentRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "inviteCode", ref inviteCode);
							
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///AddInvite(邀请来源)
	///
	public class AddInviteRsp : NHReceiver
	{
		//constructor
		public  AddInviteRsp() {
			
		}

							//fromUserName(fromUserName)
		//  邀请来源
		public string fromUserName;
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("AddInviteRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "fromUserName", ref fromUserName);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
}
