/*
 * Parses the two registration responses. Creating a user yields a LoginUserData under the
 * inherited kDataKey, and requesting a verification code yields a RegisterVerfyData holding
 * mobileCode. Each response passes its data node to the nested type's Parse through the generic
 * MJson.Parse overload.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///RegisterCreate(注册-创建用户)
	///
	public class RegisterCreateRsp : NHReceiver
	{
		//constructor
		public  RegisterCreateRsp() {
			
		}

							//data(Data)
		//  数据（UserData）
		public  LoginUserData data;
				
				
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("RegisterCreateRsp parse error. text is null. ");
				return;
			}

			try
			{
							// The ref target is a single object, not a list, so the whole data
							// node becomes one LoginUserData.
							MJson.Parse<LoginUserData>(mJsonData, kDataKey, ref data);
						
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	///RegisterVerifyCode(注册-验证码)
	///
	public class RegisterVerifyCodeRsp : NHReceiver
	{
		//constructor
		public  RegisterVerifyCodeRsp() {
			
		}

							//data(Data)
		//  数据（RegisterVerfyData）
		public  RegisterVerfyData data;
				
				
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("RegisterVerifyCodeRsp parse error. text is null. ");
				return;
			}

			try
			{
							MJson.Parse<RegisterVerfyData>(mJsonData, kDataKey, ref data);
						
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	public class RegisterVerfyData : MJson
	{
		//mobileCode
		public string mobileCode;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("RegisterVerfyData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "mobileCode", ref mobileCode);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			// base.Parse runs after the try block, so it still sees the node when the mobileCode
			// read fails. Only a null node skips it.
			base.Parse(jd);
		}
	}
	
}
