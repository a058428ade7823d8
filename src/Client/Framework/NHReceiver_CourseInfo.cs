/*
 * Holds the reply types for course purchase and the course list. BuyCourseData maps one course
 * object from a JsonData node. BuyCourseRsp reads purchase status fields plus one BuyCourseData
 * under kDataKey, and CourseListRsp reads a list of BuyCourseData under the same key. The response
 * classes start from raw text through NHReceiver, while BuyCourseData works on an already decoded
 * node, so a key change in BuyCourseData affects both replies.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    /** 活动课程内容  */
    public class BuyCourseData : MJson
    {
        public int CourseId;
        public string CourseName;
        public string CourseImage;
        public string Stage;
        public int LessonNum;
        public int OriginalPrice;
        /// <summary>
        /// Price is a double while OriginalPrice is an int, so a fractional price is kept only in
        /// Price.
        /// </summary>
        public double Price;
        public int LimitNum;
        public int BuyNum;
        public int MallProductid;
        /// <summary>
        /// Times arrive in two forms: text in StartTime and EndTime, and numbers in the Sec and
        /// Left fields. Both forms are copied as received, and neither is converted into the other.
        /// </summary>
        public string StartTime;
        public string EndTime;
        public string ChannelName;
        public long StartTimeSec;
        public int StartTimeLeft;
        public long EndTimeSec;
        public int EndTimeLeft;
        /// <summary>
        /// If jd is null, the method returns before base.Parse(jd). Otherwise base.Parse(jd) runs
        /// after the field reads, even when one of them threw and the exception was caught.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("BuyCourseData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "CourseId", ref CourseId);
                MJson.Parse(jd, "CourseName", ref CourseName);
                MJson.Parse(jd, "CourseImage", ref CourseImage);
                MJson.Parse(jd, "Stage", ref Stage);
                MJson.Parse(jd, "LessonNum", ref LessonNum);
                MJson.Parse(jd, "OriginalPrice", ref OriginalPrice);
                MJson.Parse(jd, "Price", ref Price);
                MJson.Parse(jd, "LimitNum", ref LimitNum);
                MJson.Parse(jd, "BuyNum", ref BuyNum);
                MJson.Parse(jd, "MallProductid", ref MallProductid);
                MJson.Parse(jd, "StartTime", ref StartTime);
                MJson.Parse(jd, "EndTime", ref EndTime);
                MJson.Parse(jd, "ChannelName", ref ChannelName);
                MJson.Parse(jd, "StartTimeSec", ref StartTimeSec);
                MJson.Parse(jd, "StartTimeLeft", ref StartTimeLeft);
                MJson.Parse(jd, "EndTimeSec", ref EndTimeSec);
                MJson.Parse(jd, "EndTimeLeft", ref EndTimeLeft);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    /** 购买课程  */
    public class BuyCourseRsp : NHReceiver
    {
        public int needPop;
        public int status;
        public string remindMsg;
        public int payStatus;
        public BuyCourseData data;
        public BuyCourseRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("BuyCourseRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "needPop", ref needPop);
                MJson.Parse(mJsonData, "status", ref status);
                MJson.Parse(mJsonData, "remindMsg", ref remindMsg);
                MJson.Parse(mJsonData, "payStatus", ref payStatus);
                // data is read last, so a failure on any earlier status key means the nested
                // course object is never read.
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    /** 课程列表接口 */
    public class CourseListRsp : NHReceiver
    {
        public List<BuyCourseData> data;
        public CourseListRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("CourseListRsp parse error. text is null. ");
                return;
            }
            try {
                // Only the list under kDataKey is read; this reply yields no status fields.
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
