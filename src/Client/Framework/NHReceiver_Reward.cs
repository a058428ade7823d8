/*
 * Holds three reply types and two item types. GetQiniuUpTokenRsp reads the upload token, bucket
 * and domain as strings. UserPrizeRsp reads a list of PrizedetailListData, whose Prizedetail
 * member is itself a JSON string. PrizedetailData has the type and count keys that this embedded
 * text carries, so it can hold the result of a second parse. GetPrizeRsp reads the amounts granted
 * when a gift is claimed.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 获取七牛UpToken、bucket、domain
    public class GetQiniuUpTokenRsp : NHReceiver {
        public string upToken;
        public string bucket;
        public string domain;
        public GetQiniuUpTokenRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("GetQiniuUpTokenRsp parse error. text is null. ");
                return;
            }
            try {
                // The reads run in the order upToken, bucket, domain, so a throw on one key leaves
                // the later ones unread.
                MJson.Parse(mJsonData, "upToken", ref upToken);
                MJson.Parse(mJsonData, "bucket", ref bucket);
                MJson.Parse(mJsonData, "domain", ref domain);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    /// <summary>
    /// Maps one gift row. With the sample reply, Id becomes 27, Title becomes "4", Status becomes
    /// 1, and Prizedetail holds the text {"type":4,"count":10}.
    /// </summary>
    public class PrizedetailListData : MJson
    {
        public int Id;
        public int Userid;
        public string Title;
        public string Prizedetail;
        public int Status;
        public string Addtime;
        public string Gettime;
        public string Reason;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("PrizedetailListData parse error. jd is null. ");
                return;
            }
            try {
                // {"Id":27,"Userid":26596,"Title":"4","Prizedetail":"{\"type\":4,\"count\":10}","Status":1,"Addtime":"2018-01-25 15:06:03","Gettime":null,"Reason":null}
                MJson.Parse(jd, "Id", ref Id);
                MJson.Parse(jd, "Userid", ref Userid);
                MJson.Parse(jd, "Title", ref Title);
                // Prizedetail stays a string. For the sample, parsing it again into
                // PrizedetailData would give type 4 and count 10.
                MJson.Parse(jd, "Prizedetail", ref Prizedetail);
                MJson.Parse(jd, "Status", ref Status);
                MJson.Parse(jd, "Addtime", ref Addtime);
                // In the sample reply, Gettime and Reason are JSON null for a gift that has not
                // been claimed.
                MJson.Parse(jd, "Gettime", ref Gettime);
                MJson.Parse(jd, "Reason", ref Reason);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Holds two integers. Given {"type":1,"count":10}, it ends with type 1 and count 10; a null
    /// node returns before base.Parse(jd).
    /// </summary>
    public class PrizedetailData : MJson
    {
        public int type;
        public int count;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("PrizedetailData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "type", ref type);
                MJson.Parse(jd, "count", ref count);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 获取用户的礼包信息
    public class UserPrizeRsp : NHReceiver {
        /// <summary>
        /// Filled from kDataKey. The list's elements carry the embedded prize text, not parsed type
        /// and count values.
        /// </summary>
        public List<PrizedetailListData> data;
        public UserPrizeRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("UserPrizeRsp parse error. text is null. ");
                return;
            }
            try {
                // {"data":[{"Id":27,"Userid":26596,"Title":"4","Prizedetail":"{\"type\":4,\"count\":10}","Status":1,"Addtime":"2018-01-25 15:06:03","Gettime":null,"Reason":null}]}
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 礼包领取
    public class GetPrizeRsp : NHReceiver {
        /// <summary>
        /// With the sample reply, coin becomes 10, lifeCount 0 and learningCard 10. They are read
        /// in that order, so a throw on coin leaves the other two unread.
        /// </summary>
        public int coin;
        public int lifeCount;
        public int learningCard;
        
        public GetPrizeRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("GetPrizeRsp parse error. text is null. ");
                return;
            }
            try {
                // {"coin":10,"lifeCount":0,"learningCard":10}
                MJson.Parse(mJsonData, "coin", ref coin);
                MJson.Parse(mJsonData, "lifeCount", ref lifeCount);
                MJson.Parse(mJsonData, "learningCard", ref learningCard);
            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
