/*
 * Parses the ranking replies. RankListData maps one student row. WeekRankRsp reads the week's
 * list, the caller's own row under "myRank" and the period as start and end strings, while
 * AllRankRsp reads only the list and the own row. Both lists come from kDataKey and use the same
 * item type, so a key change in RankListData affects both boards.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class RankListData : MJson
    {
        public int Rank;
        public int StudentId;
        public string UserName;
        public string HeadPhoto;
        public int ThroughCount;
        public int AbilityValue;
        public int AbilityLevel;
        /// <summary>
        /// A null jd is logged and skips base.Parse(jd). Otherwise the seven keys are read in
        /// order, and base.Parse(jd) follows even after a caught exception.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("RankListData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "Rank", ref Rank);
                MJson.Parse(jd, "StudentId", ref StudentId);
                MJson.Parse(jd, "UserName", ref UserName);
                MJson.Parse(jd, "HeadPhoto", ref HeadPhoto);
                MJson.Parse(jd, "ThroughCount", ref ThroughCount);
                MJson.Parse(jd, "AbilityValue", ref AbilityValue);
                MJson.Parse(jd, "AbilityLevel", ref AbilityLevel);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 周排行榜
    public class WeekRankRsp : NHReceiver
    {
        public List<RankListData> data;
        /// <summary>
        /// A separate RankListData for the requesting student. It is read after the list, so a
        /// throw while reading data leaves it unread.
        /// </summary>
        public RankListData myRank;
        /// <summary>
        /// The period bounds are kept as text; nothing here parses them into dates.
        /// </summary>
        public string startTime;
        public string endTime;
        public WeekRankRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("WeekRankRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);
                MJson.Parse(mJsonData, "myRank", ref myRank);
                MJson.Parse(mJsonData, "startTime", ref startTime);
                MJson.Parse(mJsonData, "endTime", ref endTime);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
    
    // 总排行榜
    public class AllRankRsp : NHReceiver
    {
        /// <summary>
        /// Unlike WeekRankRsp, this reply reads no period bounds, only the list and the own row.
        /// </summary>
        public List<RankListData> data;
        public RankListData myRank;
        public AllRankRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("AllRankRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);
                MJson.Parse(mJsonData, "myRank", ref myRank);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
