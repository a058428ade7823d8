/*
 * Defines the replies for the works shelf: popular ranking, new works, popularity star, praise,
 * publish status, creation list, my works, work edits, WeChat binding and the programming
 * workshop. The item types (DIYRankListData, PopularStarData, CreationListData, CourseListData,
 * WorkInfoData, GetWorkFactoryData) extend MJson, read their fields from a JsonData node and call
 * base.Parse(jd) last. The response types extend NHReceiver, run base.Parse(text) first and then
 * read from mJsonData. Three responses share DIYRankListData for their lists, and
 * GetWorkFactoryData nests a list of CourseListData, so a change to a shared item type affects
 * every reply that holds it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    /// <summary>
    /// Maps one work entry as it appears in the ranking, new-works and my-works lists. Nineteen
    /// fields are read one key at a time in declaration order, and a throw on any key leaves the
    /// fields after it with their prior values.
    /// </summary>
    public class DIYRankListData : MJson
    {
        public int WorksId;
        public int StudentId;
        public int WorksType;
        public string WorksName;
        public int ClassId;
        public int SectionId;
        public int CourseId;
        public string WorksFile;
        public string Comment;
        public int PraiseCount;
        public int ReviewCount;
        public int Status;
        public string AddTime;
        public int IsPraise;
        public string UserName;
        public string CourseImage;
        public string CourseName;
        public string PreviewUrl;
        public int Rank;
        /// <summary>
        /// A null jd is logged and returns early, which also skips base.Parse(jd). A non-null node
        /// reaches base.Parse(jd) after the reads, even when one of them threw.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("DIYRankListData parse error. jd is null. ");
                return;
            }
            try {
                // Only the string key picks the JSON member, because the field is passed by ref
                // and its name never reaches the helper. Renaming a field is therefore harmless,
                // but editing a key string changes what is read.
                MJson.Parse(jd, "WorksId", ref WorksId);
                MJson.Parse(jd, "StudentId", ref StudentId);
                MJson.Parse(jd, "WorksType", ref WorksType);
                MJson.Parse(jd, "WorksName", ref WorksName);
                MJson.Parse(jd, "ClassId", ref ClassId);
                MJson.Parse(jd, "SectionId", ref SectionId);
                MJson.Parse(jd, "CourseId", ref CourseId);
                MJson.Parse(jd, "WorksFile", ref WorksFile);
                MJson.Parse(jd, "Comment", ref Comment);
                MJson.Parse(jd, "PraiseCount", ref PraiseCount);
                MJson.Parse(jd, "ReviewCount", ref ReviewCount);
                MJson.Parse(jd, "Status", ref Status);
                MJson.Parse(jd, "AddTime", ref AddTime);
                MJson.Parse(jd, "IsPraise", ref IsPraise);
                MJson.Parse(jd, "UserName", ref UserName);
                MJson.Parse(jd, "CourseImage", ref CourseImage);
                MJson.Parse(jd, "CourseName", ref CourseName);
                MJson.Parse(jd, "PreviewUrl", ref PreviewUrl);
                // Rank is an int here, while WorkInfoData.rank is a string, so code that compares
                // the two must convert one of them.
                MJson.Parse(jd, "Rank", ref Rank);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 作品架列表接口/总——热门作品排行榜
    public class PopularRankRsp : NHReceiver {
        /// <summary>
        /// Filled only from the kDataKey member. On empty text the list stays as it was, which is
        /// null for a new object.
        /// </summary>
        public List<DIYRankListData> data;
        public PopularRankRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("PopularRankRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 新作推荐
    public class NewWorksRsp : NHReceiver {
        /// <summary>
        /// Has the same shape as PopularRankRsp and is parsed the same way; the two classes differ
        /// only in name and log text.
        /// </summary>
        public List<DIYRankListData> data;
        public NewWorksRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("NewWorksRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    /// <summary>
    /// Maps one student's popularity entry: id, photo, name and praise count. The photo is read
    /// from the member named HeahPhoto, unlike the HeadPhoto key used in RankListData and
    /// InviteLogListData, so the two keys cannot be swapped between these types.
    /// </summary>
    public class PopularStarData : MJson
    {
        public int StudentId;
        public string HeahPhoto;
        public string UserName;
        public int PraiseCount;
        /// <summary>
        /// Uses the same null guard and ordering as the other item types: early return on null,
        /// then the field reads, then base.Parse(jd).
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("PopularStarData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "StudentId", ref StudentId);
                MJson.Parse(jd, "HeahPhoto", ref HeahPhoto);
                MJson.Parse(jd, "UserName", ref UserName);
                MJson.Parse(jd, "PraiseCount", ref PraiseCount);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 作品架列表接口/总——人气之星
    public class PopularStarRsp : NHReceiver {
        /// <summary>
        /// Holds a single PopularStarData object under kDataKey, not a list, unlike the ranking
        /// replies.
        /// </summary>
        public PopularStarData data;
        public PopularStarRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("PopularStarRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 作品架点赞
    public class PraiseWorksRsp : NHReceiver {
        /// <summary>
        /// The only field read from the praise reply. It holds whatever integer the server puts
        /// under "nouse".
        /// </summary>
        public int nouse;
        public PraiseWorksRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("PraiseWorksRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "nouse", ref nouse);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 作品架作品是否已被发布
    public class WorksStatusRsp : NHReceiver {
        /// <summary>
        /// Read as a plain integer under "status"; the code here attaches no meaning to particular
        /// values.
        /// </summary>
        public int status;
        public WorksStatusRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("WorksStatusRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "status", ref status);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }


    /// <summary>
    /// Maps one entry of the creation list: course identity, prices, image and file names, a
    /// purchase flag and two URLs. As in BuyCourseData, Price is a double and OriginalPrice an int.
    /// </summary>
    public class CreationListData : MJson
    {
        public int CourseId;
        public string CourseName;
        public string CourseImage;
        public int OriginalPrice;
        public double Price;
        public int MallProductid;
        public string ListImage;
        public string ScratchFile;
        public int IsBuy;
        public string PreviewUrl;
        public string CreationUrl;
        /// <summary>
        /// The eleven keys are read in declaration order inside one try block, so CreationUrl, read
        /// last, is lost if any earlier key throws.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("CreationListData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "CourseId", ref CourseId);
                MJson.Parse(jd, "CourseName", ref CourseName);
                MJson.Parse(jd, "CourseImage", ref CourseImage);
                MJson.Parse(jd, "OriginalPrice", ref OriginalPrice);
                MJson.Parse(jd, "Price", ref Price);
                MJson.Parse(jd, "MallProductid", ref MallProductid);
                MJson.Parse(jd, "ListImage", ref ListImage);
                MJson.Parse(jd, "ScratchFile", ref ScratchFile);
                MJson.Parse(jd, "IsBuy", ref IsBuy);
                MJson.Parse(jd, "PreviewUrl", ref PreviewUrl);
                MJson.Parse(jd, "CreationUrl", ref CreationUrl);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 创作列表接口
    public class CreationListRsp : NHReceiver
    {
        /// <summary>
        /// Holds the creation list from kDataKey; every element goes through CreationListData's own
        /// key set.
        /// </summary>
        public List<CreationListData> data;
        public CreationListRsp () : base () { }

        public override void Parse (string text) {
            base.Parse (text);
            if (string.IsNullOrEmpty (text)) {
                LogManager.LogError ("CreationListRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse (mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException (e);
            }
        }
    }

    // 获取我的作品列表接口
    public class MyWorksRsp : NHReceiver {
        /// <summary>
        /// Reuses DIYRankListData, so my-works entries carry the same nineteen fields as the
        /// ranking entries.
        /// </summary>
        public List<DIYRankListData> data;
        public MyWorksRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("MyWorksRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
    
    // 作品管理——作品资料修改/上传
    public class WorksModifyRsp : NHReceiver {
        /// <summary>
        /// Unlike PraiseWorksRsp.nouse, this field is a string, so the same key is read with a
        /// string target instead of an int.
        /// </summary>
        public string nouse;
        public WorksModifyRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("WorksModifyRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "nouse", ref nouse);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 作品绑定微信公众号自动发送微信消息通知
    public class BindWechatRsp : NHReceiver {
        /// <summary>
        /// Has one string field under kDataKey, which is also the shape of OperateMyWorkRsp and
        /// EditMyWorkRsp below; each one's sample reply shows a boolean there.
        /// </summary>
        public string data;
        public BindWechatRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("BindWechatRsp parse error. text is null. ");
                return;
            }
            try {
                // {"data":false}
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 作品互动操作
    public class OperateMyWorkRsp : NHReceiver {
        public string data;
        public OperateMyWorkRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("OperateMyWorkRsp parse error. text is null. ");
                return;
            }
            try {
                // {"data":true}
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 编辑作品资料
    public class EditMyWorkRsp : NHReceiver {
        public string data;
        public EditMyWorkRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("EditMyWorkRsp parse error. text is null. ");
                return;
            }
            try {
                // {"data":true}
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    
    /// <summary>
    /// Maps the workshop payload: two integer flags and a list of CourseListData under
    /// "CourseVoList". The list is read inside the same try block after the flags, so a throw on
    /// either flag leaves CourseVoList unread.
    /// </summary>
    public class GetWorkFactoryData : MJson
    {
        public int isJoinCodeWeb;
        public int isFinishCourse;
        public List<CourseListData> CourseVoList;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("GetWorkFactoryData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "isJoinCodeWeb", ref isJoinCodeWeb);
                MJson.Parse(jd, "isFinishCourse", ref isFinishCourse);
                MJson.Parse(jd, "CourseVoList", ref CourseVoList);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    /// <summary>
    /// The keys here start in lower case (courseId, courseName), unlike BuyCourseData's CourseId
    /// and CourseName, so the two course types do not share a key set.
    /// </summary>
    public class CourseListData : MJson
    {
        public int courseId;
        public string courseName;
        public string courseImage;
        public int isSpecial;
        public string coursePreviewUrl;
        public string courseCreateUrl;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("CourseListData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "courseId", ref courseId);
                MJson.Parse(jd, "courseName", ref courseName);
                MJson.Parse(jd, "courseImage", ref courseImage);
                MJson.Parse(jd, "isSpecial", ref isSpecial);
                MJson.Parse(jd, "coursePreviewUrl", ref coursePreviewUrl);
                MJson.Parse(jd, "courseCreateUrl", ref courseCreateUrl);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 获取编程工坊数据
    public class GetWorkFactoryRsp : NHReceiver {
        /// <summary>
        /// Holds the single nested GetWorkFactoryData under kDataKey; its own Parse(JsonData)
        /// handles the flags and the course list.
        /// </summary>
        public GetWorkFactoryData data;
        public GetWorkFactoryRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("GetWorkFactoryRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
    
    /// <summary>
    /// Maps one work's details: ids, names, images, praise numbers, ability level, praise and
    /// publish flags, two URLs, rank and type. It reads seventeen lower-camel keys in declaration
    /// order and then calls base.Parse(jd) when jd is not null.
    /// </summary>
    public class WorkInfoData : MJson
    {
        public int workId;
        public string workName;
        public string workImage;
        public string headPhoto;
        public string authorName;
        public int praiseScore;
        public int praiseCount;
        public string createDate;
        public string summary;
        public int abilityLevel;
        public int isPraised;
        public int isPublish;
        public string workViewUrl;
        public string modifyUrl;
        /// <summary>
        /// rank is text here, while DIYRankListData.Rank and RankListData.Rank are integers.
        /// </summary>
        public string rank;
        public int worksType;
        public string courseName;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("WorkInfoData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "workId", ref workId);
                MJson.Parse(jd, "workName", ref workName);
                MJson.Parse(jd, "workImage", ref workImage);
                MJson.Parse(jd, "headPhoto", ref headPhoto);
                MJson.Parse(jd, "authorName", ref authorName);
                MJson.Parse(jd, "praiseScore", ref praiseScore);
                MJson.Parse(jd, "praiseCount", ref praiseCount);
                MJson.Parse(jd, "createDate", ref createDate);
                MJson.Parse(jd, "summary", ref summary);
                MJson.Parse(jd, "abilityLevel", ref abilityLevel);
                MJson.Parse(jd, "isPraised", ref isPraised);
                MJson.Parse(jd, "isPublish", ref isPublish);
                MJson.Parse(jd, "workViewUrl", ref workViewUrl);
                MJson.Parse(jd, "modifyUrl", ref modifyUrl);
                MJson.Parse(jd, "rank", ref rank);
                MJson.Parse(jd, "worksType", ref worksType);
                MJson.Parse(jd, "courseName", ref courseName);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

}
