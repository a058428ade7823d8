/*
 * Parses the version check response. GetVersionRsp reads a single GetVersionData object under the
 * inherited kDataKey plus a tourist string, and GetVersionData copies the version record's keys,
 * including the forced-update flag, into its fields.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///GetVersion(获取版本号)
	///
	public class GetVersionRsp : NHReceiver
	{
		//constructor
		public  GetVersionRsp() {
			
		}

							//data(Data)
		//  数据（VersionData）
		public  GetVersionData data;
				
				
				//tourist(tourist)
		public string tourist;
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("GetVersionRsp parse error. text is null. ");
				return;
			}

			try
			{
							// The data node is read before tourist, so an exception escaping the
							// nested parse leaves tourist unread.
							MJson.Parse<GetVersionData>(mJsonData, kDataKey, ref data);
						
																					MJson.Parse(mJsonData, "tourist", ref tourist);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	public class GetVersionData : MJson
	{
		//Versionid
		public int Versionid;
								
		//Versionnum
		public int Versionnum;
								
		//Devicetype
		public string Devicetype;
								
		//Downloadurl
		public string Downloadurl;
								
		//Newfeature
		public string Newfeature;
								
		//Addtime
		public string Addtime;
								
		//Isforceupdate
		public int Isforceupdate;
						
		/// <summary>
		/// Versionnum is an int and Addtime is a string, so each goes through the matching
		/// overload. Isforceupdate is an int flag, not a bool.
		/// </summary>
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("GetVersionData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "Versionid", ref Versionid);
												
				MJson.Parse(jd, "Versionnum", ref Versionnum);
												
				MJson.Parse(jd, "Devicetype", ref Devicetype);
												
				MJson.Parse(jd, "Downloadurl", ref Downloadurl);
												
				MJson.Parse(jd, "Newfeature", ref Newfeature);
												
				MJson.Parse(jd, "Addtime", ref Addtime);
												
				MJson.Parse(jd, "Isforceupdate", ref Isforceupdate);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			// This call is reached after the try block whether or not a read failed. Only a null
			// node skips it.
			base.Parse(jd);
		}
	}
	
}
