/*
 * Parses the map list response. MyMapListRsp reads the list under the inherited kDataKey into
 * MapListData items, and each item's Parse copies one map's fields by exact key name. The item
 * parser checks for a null node, reads every key in order and logs any exception. It then calls
 * the base MJson.Parse, which runs even after a failed read.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///MyMapList（我地图内容列表）
	///
	public class MyMapListRsp : NHReceiver
	{
		//constructor
		public  MyMapListRsp() {
			
		}

							//data(List)
		//  数据（MapListData）
		public  System.Collections.Generic.List<MapListData> data;
				
				
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("MyMapListRsp parse error. text is null. ");
				return;
			}

			try
			{
							// The generic overload fills a List<MapListData>. Its key is the
							// inherited kDataKey rather than a literal, so changing that constant
							// affects every response here that reads under it.
							MJson.Parse<MapListData>(mJsonData, kDataKey, ref data);
						
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}
	
	public class MapListData : MJson
	{
		//Mapid
		public int Mapid;
								
		//Star
		public int Star;
								
		//Isbuy
		public int Isbuy;
								
		//Scenesid
		public int Scenesid;
								
		//Maptitle
		public string Maptitle;
								
		//Mapno
		public int Mapno;
								
		//Bestcoderows
		public int Bestcoderows;
								
		//Rightanswer
		public string Rightanswer;
								
		//Videourl
		public string Videourl;
								
		//Openstars
		public int Openstars;
								
		//Passnum
		public int Passnum;
								
		//Islock
		public int Islock;
								
		//Videoprice
		public int Videoprice;
								
		//Coinprice
		public int Coinprice;
								
		//Maptips
		public string Maptips;
								
		//Coins
		public int Coins;
								
		//Difficulty
		public int Difficulty;
								
		//Isfree
		public int Isfree;
						
		/// <summary>
		/// A null node returns before base.Parse, so neither this class's fields nor the base class
		/// see it.
		/// </summary>
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("MapListData parse error. jd is null. ");
				return;
			}

			try
			{
												
				// Keys are string literals that must match the server's exact capitalisation, so
				// renaming a field leaves its key unchanged. The type of each ref field picks the
				// MJson.Parse overload, which means Isbuy, Islock and Isfree are read as integers,
				// not booleans.
				MJson.Parse(jd, "Mapid", ref Mapid);
												
				MJson.Parse(jd, "Star", ref Star);
												
				MJson.Parse(jd, "Isbuy", ref Isbuy);
												
				MJson.Parse(jd, "Scenesid", ref Scenesid);
												
				MJson.Parse(jd, "Maptitle", ref Maptitle);
												
				MJson.Parse(jd, "Mapno", ref Mapno);
												
				MJson.Parse(jd, "Bestcoderows", ref Bestcoderows);
												
				MJson.Parse(jd, "Rightanswer", ref Rightanswer);
												
				MJson.Parse(jd, "Videourl", ref Videourl);
												
				MJson.Parse(jd, "Openstars", ref Openstars);
												
				MJson.Parse(jd, "Passnum", ref Passnum);
												
				MJson.Parse(jd, "Islock", ref Islock);
												
				MJson.Parse(jd, "Videoprice", ref Videoprice);
												
				MJson.Parse(jd, "Coinprice", ref Coinprice);
												
				MJson.Parse(jd, "Maptips", ref Maptips);
												
				MJson.Parse(jd, "Coins", ref Coins);
												
				MJson.Parse(jd, "Difficulty", ref Difficulty);
												
				MJson.Parse(jd, "Isfree", ref Isfree);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}
}
