/*
 * Parses the daily sign-in reply. UserSignRsp reads a day count and a nested WeekSignData that
 * holds the period bounds and seven prize entries. Each prize arrives as a string that itself
 * contains JSON, as the sample shows, and it is stored without being parsed.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class WeekSignData : MJson
    {
        public int Id;
        public string Starttime;
        public string Endtime;
        /// <summary>
        /// Each DayNprize keeps its embedded JSON as raw text, for example {"type":1,"count":10}.
        /// Reading type and count needs a second parse, and PrizedetailData has exactly those two
        /// keys.
        /// </summary>
        public string Day1prize;
        public string Day2prize;
        public string Day3prize;
        public string Day4prize;
        public string Day5prize;
        public string Day6prize;
        public string Day7prize;
        /// <summary>
        /// A null jd returns before base.Parse(jd). Otherwise all ten keys are read in order, and
        /// base.Parse(jd) runs even if a read threw.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("WeekSignData parse error. jd is null. ");
                return;
            }
            try {
                // {"Id":1,"Starttime":"2017-11-27","Endtime":"2017-01-01","Day1prize":"{\"type\":1,\"count\":10}","Day2prize":"{\"type\":4,\"count\":10}","Day3prize":"{\"type\":1,\"count\":10}","Day4prize":"{\"type\":4,\"count\":10}","Day5prize":"{\"type\":1,\"count\":10}","Day6prize":"{\"type\":4,\"count\":10}","Day7prize":"{\"type\":1,\"count\":10}"}
                MJson.Parse(jd, "Id", ref Id);
                // Starttime and Endtime are kept as text; nothing here turns them into dates or
                // checks their order.
                MJson.Parse(jd, "Starttime", ref Starttime);
                MJson.Parse(jd, "Endtime", ref Endtime);
                MJson.Parse(jd, "Day1prize", ref Day1prize);
                MJson.Parse(jd, "Day2prize", ref Day2prize);
                MJson.Parse(jd, "Day3prize", ref Day3prize);
                MJson.Parse(jd, "Day4prize", ref Day4prize);
                MJson.Parse(jd, "Day5prize", ref Day5prize);
                MJson.Parse(jd, "Day6prize", ref Day6prize);
                MJson.Parse(jd, "Day7prize", ref Day7prize);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 请求签到
    public class UserSignRsp : NHReceiver {
        /// <summary>
        /// Holds the integer from "days", 2 in the sample reply. It is read before weekSign, so a
        /// throw on it leaves weekSign unread.
        /// </summary>
        public int days;
        public WeekSignData weekSign;
        public UserSignRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("UserSignRsp parse error. text is null. ");
                return;
            }
            try {
                // {"days":2,"weekSign":{"Id":1,"Starttime":"2017-11-27","Endtime":"2017-01-01","Day1prize":"{\"type\":1,\"count\":10}","Day2prize":"{\"type\":4,\"count\":10}","Day3prize":"{\"type\":1,\"count\":10}","Day4prize":"{\"type\":4,\"count\":10}","Day5prize":"{\"type\":1,\"count\":10}","Day6prize":"{\"type\":4,\"count\":10}","Day7prize":"{\"type\":1,\"count\":10}"}}
                MJson.Parse(mJsonData, "days", ref days);
                MJson.Parse(mJsonData, "weekSign", ref weekSign);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
