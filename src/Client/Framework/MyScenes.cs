/*
 * Parses the scene list response into MySceneData entries plus a rule string, and each entry
 * carries a nested SceneInfoData. The parsing is layered: MyScenesRsp reads the list, each
 * MySceneData reads its own keys and passes the ScenesInfo node to SceneInfoData. Every level logs
 * its own errors and keeps whatever it had already filled.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///MyScenes(我的地图章节列表)
	///
	public class MyScenesRsp : NHReceiver
	{
		//constructor
		public  MyScenesRsp() {
			
		}

							//data(List)
		//  数据（MySceneData）
		public  System.Collections.Generic.List<MySceneData> data;
				
				
				//rule(rule)
		//  规则
		public string rule;
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("MyScenesRsp parse error. text is null. ");
				return;
			}

			try
			{
							// The list is read before rule, so an exception escaping the list read
							// leaves rule at its prior value.
							MJson.Parse<MySceneData>(mJsonData, kDataKey, ref data);
						
																					MJson.Parse(mJsonData, "rule", ref rule);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
	
	public class MySceneData : MJson
	{
		//ScenesId
		public int Scenesid;
								
		//ScenesInfo
		public SceneInfoData ScenesInfo;
								
		//Stars
		public int Stars;
								
		//ThroughMapCount
		public int ThroughMapCount;
								
		//IsLock
		public bool IsLock;
								
		//Needstars
		public int Needstars;
								
		//Version
		public int Version;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("MySceneData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "Scenesid", ref Scenesid);
												
				// The generic overload fills the single ScenesInfo object through
				// SceneInfoData.Parse, which logs and returns if it is handed a null node.
				MJson.Parse<SceneInfoData>(jd, "ScenesInfo", ref ScenesInfo);
												
				MJson.Parse(jd, "Stars", ref Stars);
												
				MJson.Parse(jd, "ThroughMapCount", ref ThroughMapCount);
												
				// IsLock is a bool, so the boolean overload reads it, unlike the integer Islock
				// flag in MapListData.
				MJson.Parse(jd, "IsLock", ref IsLock);
												
				MJson.Parse(jd, "Needstars", ref Needstars);
												
				MJson.Parse(jd, "Version", ref Version);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	public class SceneInfoData : MJson
	{
		//ScenesId
		public int ScenesId;
								
		//Secnesname
		public string Secnesname;
								
		//Description
		public string Description;
								
		//Ordernum
		public int Ordernum;
								
		//Mapcount
		public int Mapcount;
								
		//Startanimation
		public string Startanimation;
								
		//Resourceurl
		public string Resourceurl;
								
		//Addtime
		public string Addtime;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("SceneInfoData parse error. jd is null. ");
				return;
			}

			try
			{
												
				// Key case differs from the parent class. Here the key is "ScenesId", while
				// MySceneData reads "Scenesid", and each literal must match the server exactly.
				MJson.Parse(jd, "ScenesId", ref ScenesId);
												
				MJson.Parse(jd, "Secnesname", ref Secnesname);
												
				MJson.Parse(jd, "Description", ref Description);
												
				MJson.Parse(jd, "Ordernum", ref Ordernum);
												
				MJson.Parse(jd, "Mapcount", ref Mapcount);
												
				MJson.Parse(jd, "Startanimation", ref Startanimation);
												
				MJson.Parse(jd, "Resourceurl", ref Resourceurl);
												
				MJson.Parse(jd, "Addtime", ref Addtime);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}
}
