/*
 * Parses the shop responses: a product exchange result, the map purchase offers and the list of
 * life products that can be exchanged. The map purchase response reads two nested objects, allMap
 * and oneMap, and the life product response reads a list under the literal key lifeProduct. Both
 * go through the generic MJson.Parse overloads into MJson subclasses. Every level logs and
 * swallows its own errors and keeps the fields it filled before the failure.
 */
using System;

namespace Client.Framework
{
	/// <summary>
	/// 代码生成器自动生成的数据列表，数据模块，请求 请注意不要修改导致不可预期的错误
	/// </summary>

	///ExchangeProduct(所有商品兑换)
	///
	public class ExchangeProductRsp : NHReceiver
	{
		//constructor
		public  ExchangeProductRsp() {
			
		}

							//lifeCount(lifeCount)
		//  生命数
		public int lifeCount;
				
				
				//learningCard(learningCard)
		//  剩余学习数
		public int learningCard;
				
				
				//rightAnswer(rightAnswer)
		//  正确答案
		public string rightAnswer;
				
				
				//videoUrl(videoUrl)
		//  视频解法
		public string videoUrl;
				
				
				//coin(coin)
		//  获取增总币值
		public int coin;
				
				
				//coinCount(coinCount)
		//  剩余代码币值
		public int coinCount;
				
		/// <summary>
		/// Reads six keys in field order. rightAnswer and videoUrl are strings, lifeCount,
		/// learningCard, coin and coinCount are ints, and each field's type picks the overload.
		/// </summary>
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("ExchangeProductRsp parse error. text is null. ");
				return;
			}

			try
			{
																					MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
							
																					MJson.Parse(mJsonData, "learningCard", ref learningCard);
							
																					MJson.Parse(mJsonData, "rightAnswer", ref rightAnswer);
							
																					MJson.Parse(mJsonData, "videoUrl", ref videoUrl);
							
																					MJson.Parse(mJsonData, "coin", ref coin);
							
																					MJson.Parse(mJsonData, "coinCount", ref coinCount);
							
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	
	///MapBuyProduct(所有商品兑换)
	///
	public class MapBuyProductRsp : NHReceiver
	{
		//constructor
		public  MapBuyProductRsp() {
			
		}

							//allMap(Data)
		//  数据（AllMapData）
		public  AllMapData allMap;
				
				
				//oneMap(Data)
		//  数据（OneMapData）
		public  OneMapData oneMap;
				
				
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("MapBuyProductRsp parse error. text is null. ");
				return;
			}

			try
			{
							// allMap is read before oneMap. An exception escaping the first read
							// leaves oneMap as it was, which is null on a fresh instance.
							MJson.Parse<AllMapData>(mJsonData, "allMap", ref allMap);
						
							MJson.Parse<OneMapData>(mJsonData, "oneMap", ref oneMap);
						
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	/// <summary>
	/// Holds the four integers of the allMap node. The null-node guard returns before base.Parse,
	/// but a failed read still reaches it.
	/// </summary>
	public class AllMapData : MJson
	{
		//discount
		public int discount;
								
		//discountCard
		public int discountCard;
								
		//leftMaps
		public int leftMaps;
								
		//productId
		public int productId;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("AllMapData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "discount", ref discount);
												
				MJson.Parse(jd, "discountCard", ref discountCard);
												
				MJson.Parse(jd, "leftMaps", ref leftMaps);
												
				MJson.Parse(jd, "productId", ref productId);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	/// <summary>
	/// Carries only discountCard and productId, the same key literals AllMapData reads, so a key
	/// change at the server touches both classes.
	/// </summary>
	public class OneMapData : MJson
	{
		//discountCard
		public int discountCard;
								
		//productId
		public int productId;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("OneMapData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "discountCard", ref discountCard);
												
				MJson.Parse(jd, "productId", ref productId);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}

	
	///LifeProduct(可兑换的生命值商品)
	///
	public class LifeProductRsp : NHReceiver
	{
		//constructor
		public  LifeProductRsp() {
			
		}

							//lifeProduct(List)
		//  数据（LifeProductData）
		public  System.Collections.Generic.List<LifeProductData> lifeProduct;
				
				
				
		public override void Parse(string text)
		{
			base.Parse(text);

			if (string.IsNullOrEmpty(text))
			{
				LogManager.LogError("LifeProductRsp parse error. text is null. ");
				return;
			}

			try
			{
							// The ref target is a List<LifeProductData>, so the list overload of
							// MJson.Parse is chosen and its items are typed as LifeProductData.
							MJson.Parse<LifeProductData>(mJsonData, "lifeProduct", ref lifeProduct);
						
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}
		}
		
	}

	/// <summary>
	/// Reads cardCount, lifeCount, productId and disCount in that order. The key is disCount with a
	/// capital C, unlike discount in AllMapData, and must match the server exactly.
	/// </summary>
	public class LifeProductData : MJson
	{
		//cardCount
		public int cardCount;
								
		//lifeCount
		public int lifeCount;
								
		//productId
		public int productId;
								
		//disCount
		public int disCount;
						
		public override void Parse(LitJson.JsonData jd)
		{
			if (jd == null)
			{
				LogManager.LogError("LifeProductData parse error. jd is null. ");
				return;
			}

			try
			{
												
				MJson.Parse(jd, "cardCount", ref cardCount);
												
				MJson.Parse(jd, "lifeCount", ref lifeCount);
												
				MJson.Parse(jd, "productId", ref productId);
												
				MJson.Parse(jd, "disCount", ref disCount);
											}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
			}

			base.Parse(jd);
		}
	}
}
