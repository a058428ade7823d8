/*
 * Maps JSON reply text onto typed fields and downloads files to disk. Each NHReceiver subclass
 * first passes the raw text to its base Parse, then reads mJsonData. Most of them hand the value
 * under kDataKey to one of the static MJson.Parse overloads, and the overload is picked by the
 * field's static type. Scalars go through UJson converters, nested objects through new T() and
 * their own Parse, and lists through ParseArray. A key that is missing leaves its field unchanged,
 * and exceptions are logged and swallowed, so a caller can get a partly filled object.
 * NHDownloadFile sends a GET request, tracks streaming progress, writes the body to
 * message.localUrl, sets message.succ and then invokes the message callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Client.Framework
{
    /// <summary>
    /// Each public field is filled from the JSON key spelled exactly like it, so renaming a field
    /// does not change which key is read. A field whose key is absent keeps its current value,
    /// which is the type default on a new instance.
    /// </summary>
    public class PraiseListData : MJson
    {
        public string StudentName;
        public int StudentId;
        public string HeadPhoto;
        public int WorkId;
        public string WorkName;
        public string WorkImg;
        public int AddTime;
        public int PraiseId;

        public override void Parse(LitJson.JsonData jd)
        {
            // A null node logs an error and returns before any field is touched, so a reused
            // instance keeps whatever it held before.
            if (jd == null)
            {
                LogManager.LogError("PraiseListData parse error. jd is null. ");
                return;
            }
            // Fields are read in order inside one try. If a conversion throws, the fields above it
            // keep their new values, the ones below keep their old values, and the exception is
            // only logged.
            try
            {
                Parse(jd, "StudentName", ref StudentName);
                Parse(jd, "StudentId", ref StudentId);
                Parse(jd, "HeadPhoto", ref HeadPhoto);
                Parse(jd, "WorkId", ref WorkId);
                Parse(jd, "WorkName", ref WorkName);
                Parse(jd, "WorkImg", ref WorkImg);
                Parse(jd, "AddTime", ref AddTime);
                Parse(jd, "PraiseId", ref PraiseId);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            // MJson does not override Parse(JsonData), so this call resolves to the empty virtual
            // in MPackage.
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Holds a list of PraiseListData read from the kDataKey node of the reply.
    /// </summary>
    public class GetPraiseListGRsp : NHReceiver
    {
        public List<PraiseListData> data;

        public override void Parse(string text)
        {
            // Runs before the empty-text check, so the base class sees the text even when it is
            // null or empty. The fields below are then read from mJsonData.
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetPraiseListGRsp parse error. text is null. ");
                return;
            }
            try
            {
                // Resolves to the generic list overload because PraiseListData derives from MJson
                // and has a parameterless constructor. When the key is present the list is created
                // if needed and cleared before it is filled. When the key is absent, data stays as
                // it was, which is null on a new object.
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Same parsing path as GetPraiseListGRsp, with the same element type read from kDataKey.
    /// </summary>
    public class GetNewPraiseListGRsp : NHReceiver
    {
        public List<PraiseListData> data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetNewPraiseListGRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Two counters read as ints through UJson.ToInt. A missing key leaves the counter at 0 on a
    /// new instance.
    /// </summary>
    public class NewMsgNumData : MJson
    {
        public int praiseNum;
        public int commentNum;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("NewMsgNumData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "praiseNum", ref praiseNum);
                Parse(jd, "commentNum", ref commentNum);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one NewMsgNumData object from kDataKey.
    /// </summary>
    public class GetNewMsgNumRsp : NHReceiver
    {
        public NewMsgNumData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetNewMsgNumRsp parse error. text is null. ");
                return;
            }
            try
            {
                // The single-object overload creates data only when it is null. Parsing into the
                // same response object again therefore overwrites fields in place and keeps old
                // values for keys the new reply lacks.
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Thirteen fields, each read from the key with the same spelling, including "classStarTime",
    /// so any change to a key string must match the server's JSON exactly.
    /// </summary>
    public class RemindListData : MJson
    {
        public int id;
        public string title;
        public int remindType;
        public string image;
        public int jumpType;
        public string jumpUrl;
        public int jumpId;
        public int jumpPlat;
        public string drift;
        public int jumpPlatId;
        public string littleAppUserName;
        public int classEndTime;
        public int classStarTime;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("RemindListData parse error. jd is null. ");
                return;
            }
            // The fields are a mix of ints and strings, and each one goes to the overload that
            // matches its declared type. A JSON value of the wrong kind is handled by the matching
            // UJson converter, and any exception it throws aborts the remaining fields.
            try
            {
                Parse(jd, "id", ref id);
                Parse(jd, "title", ref title);
                Parse(jd, "remindType", ref remindType);
                Parse(jd, "image", ref image);
                Parse(jd, "jumpType", ref jumpType);
                Parse(jd, "jumpUrl", ref jumpUrl);
                Parse(jd, "jumpId", ref jumpId);
                Parse(jd, "jumpPlat", ref jumpPlat);
                Parse(jd, "drift", ref drift);
                Parse(jd, "jumpPlatId", ref jumpPlatId);
                Parse(jd, "littleAppUserName", ref littleAppUserName);
                Parse(jd, "classEndTime", ref classEndTime);
                Parse(jd, "classStarTime", ref classStarTime);

            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Holds a list of RemindListData, rebuilt from kDataKey on each successful parse in which the
    /// key is present.
    /// </summary>
    public class GetRemindListRsp : NHReceiver
    {
        public List<RemindListData> data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetRemindListRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// startTime and endTime are kept as strings via UJson.ToString, with no date parsing here,
    /// while lessonId is read as an int.
    /// </summary>
    public class GetConfData : MJson
    {
        public string backgroundImage;
        public string decorateImage;
        public string endTime;
        public int lessonId;
        public string startTime;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("GetConfData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "backgroundImage", ref backgroundImage);
                Parse(jd, "decorateImage", ref decorateImage);
                Parse(jd, "endTime", ref endTime);
                Parse(jd, "lessonId", ref lessonId);
                Parse(jd, "startTime", ref startTime);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads a single GetConfData object from kDataKey, reusing data if it already exists.
    /// </summary>
    public class GetConfRsp : NHReceiver
    {
        public GetConfData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetConfRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Combines a nested list with scalar fields. sections uses the generic list overload, which
    /// requires LessonSectionData to derive from MJson and to have a parameterless constructor.
    /// </summary>
    public class GetSectionListData : MJson
    {
        public List<LessonSectionData> sections;
        public int lessonId;
        public string lessonName;
        public int lessonNum;
        public string lessonStartTime;
        public int currentSectionId;
        public int isStart;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("GetSectionListData parse error. jd is null. ");
                return;
            }
            try
            {
                // sections is read first. If building the list throws, none of the scalar fields
                // after it are read in this call.
                Parse(jd, "sections", ref sections);
                Parse(jd, "lessonId", ref lessonId);
                Parse(jd, "lessonName", ref lessonName);
                Parse(jd, "lessonNum", ref lessonNum);
                Parse(jd, "lessonStartTime", ref lessonStartTime);
                Parse(jd, "currentSectionId", ref currentSectionId);
                // isStart is an int, not a bool, so it goes through UJson.ToInt rather than
                // UJson.ToBool.
                Parse(jd, "isStart", ref isStart);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one GetSectionListData from kDataKey, which in turn fills its sections list.
    /// </summary>
    public class GetSectionListRsp : NHReceiver
    {
        public GetSectionListData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetSectionListRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// The single flag is read with UJson.ToBool, and a missing key leaves it false on a new
    /// instance.
    /// </summary>
    public class IsBindWxData : MJson
    {
        public bool isBind;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("IsBindWxData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "isBind", ref isBind);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one IsBindWxData object from kDataKey.
    /// </summary>
    public class IsBindWxRsp : NHReceiver
    {
        public IsBindWxData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("IsBindWxRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Holds one string read through UJson.ToString. A missing key leaves it null on a new
    /// instance.
    /// </summary>
    public class TicketData : MJson
    {
        public string ticket;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("TicketData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "ticket", ref ticket);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one TicketData object from kDataKey.
    /// </summary>
    public class GetLoginTicketRsp : NHReceiver
    {
        public TicketData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetLoginTicketRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Holds one string field named token, filled from the key of the same name.
    /// </summary>
    public class WXTokenData : MJson
    {
        public string token;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("WXTokenData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "token", ref token);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one WXTokenData object from kDataKey.
    /// </summary>
    public class SubscribeLoginRsp : NHReceiver
    {
        public WXTokenData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("SubscribeLoginRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Holds an int status, a string and a nested WxUserInfoData. The nested object goes through
    /// the single-object overload, which creates it only if the field is null and then calls its
    /// Parse.
    /// </summary>
    public class WXBindStatusData : MJson
    {
        public int bindStatus;
        public string token;
        public WxUserInfoData wxUserInfo;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("WXBindStatusData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "bindStatus", ref bindStatus);
                Parse(jd, "token", ref token);
                // Declaring WxUserInfoData further down the file does not matter to C#. Its own
                // null check and try block run inside this call, so its parse errors are logged
                // there and do not reach this catch.
                Parse(jd, "wxUserInfo", ref wxUserInfo);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Seven fields: one string and six ints, each read from the key of the same name.
    /// </summary>
    public class WxUserInfoData : MJson
    {
        public int studentId;
        public string mobile;
        public int learningCard;
        public int coin;
        public int throughCount;
        public int freeWorkCount;
        public int homeworkCount;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("WxUserInfoData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "studentId", ref studentId);
                Parse(jd, "mobile", ref mobile);
                Parse(jd, "learningCard", ref learningCard);
                Parse(jd, "coin", ref coin);
                Parse(jd, "throughCount", ref throughCount);
                Parse(jd, "freeWorkCount", ref freeWorkCount);
                Parse(jd, "homeworkCount", ref homeworkCount);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads the whole bind result, including the nested user info, from kDataKey.
    /// </summary>
    public class BindMobileToWxRsp : NHReceiver
    {
        public WXBindStatusData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("BindMobileToWxRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Carries a single int, workId.
    /// </summary>
    public class PreHomeWorkData : MJson
    {
        public int workId;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("PreHomeWorkData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "workId", ref workId);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one PreHomeWorkData object from kDataKey.
    /// </summary>
    public class GetPreHomeWorkRsp : NHReceiver
    {
        public PreHomeWorkData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetPreHomeWorkRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads "nouse" from the top level of mJsonData rather than from kDataKey. If the key is
    /// absent, the field stays 0.
    /// </summary>
    public class AcceptCoursePrizeRsp : NHReceiver
    {
        public int nouse;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("AcceptCoursePrizeRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, "nouse", ref nouse);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Same shape as AcceptCoursePrizeRsp, with a single top-level int read from "nouse".
    /// </summary>
    public class SubmitAddressRsp : NHReceiver
    {
        public int nouse;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("SubmitAddressRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, "nouse", ref nouse);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads a StarPrizeData object from kDataKey. The generic constraint requires that type to
    /// derive from MJson and to have a parameterless constructor.
    /// </summary>
    public class GetLastCoursePrizeRsp : NHReceiver
    {
        public StarPrizeData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetLastCoursePrizeRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Ten fields describing a work item. The numeric ones, such as worksType, keyboardType and
    /// worksCategory, are read as plain ints, and their meaning is not decoded here.
    /// </summary>
    public class HomeworkData : MJson
    {
        public int workId;
        public string workName;
        public string worksImage;
        public string worksBrief;
        public string operationBrief;
        public string comment;
        public int worksType;
        public string homeworkUrl;
        public int keyboardType;
        public int worksCategory;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("HomeworkData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "workId", ref workId);
                Parse(jd, "workName", ref workName);
                Parse(jd, "worksImage", ref worksImage);
                Parse(jd, "worksBrief", ref worksBrief);
                Parse(jd, "operationBrief", ref operationBrief);
                Parse(jd, "comment", ref comment);
                Parse(jd, "worksType", ref worksType);
                Parse(jd, "homeworkUrl", ref homeworkUrl);
                Parse(jd, "keyboardType", ref keyboardType);
                Parse(jd, "worksCategory", ref worksCategory);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Reads one HomeworkData object from kDataKey.
    /// </summary>
    public class GetHomeworkRsp : NHReceiver
    {
        public HomeworkData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetHomeworkRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads only the top-level "nouse" int from the reply.
    /// </summary>
    public class UpdateWorkRsp : NHReceiver
    {
        public int nouse;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("UpdateWorkRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, "nouse", ref nouse);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Unlike most ids in this file, id and parentId are strings, so they are read through
    /// UJson.ToString and not UJson.ToInt.
    /// </summary>
    public class CityInfoData : MJson
    {
        public string id;
        public string name;
        public string parentId;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("CityInfoData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "id", ref id);
                Parse(jd, "name", ref name);
                Parse(jd, "parentId", ref parentId);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Holds a list of CityInfoData entries from kDataKey. A reply whose data value is not an array
    /// leaves the list empty rather than null.
    /// </summary>
    public class GetCityInfoRsp : NHReceiver
    {
        public List<CityInfoData> data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetCityInfoRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads only the top-level "nouse" int from the reply.
    /// </summary>
    public class SubmitCoursePrizeAddressRsp : NHReceiver
    {
        public int nouse;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("SubmitCoursePrizeAddressRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, "nouse", ref nouse);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads only the top-level "nouse" int from the reply.
    /// </summary>
    public class GetVerificationCodeRsp : NHReceiver
    {
        public int nouse;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetVerificationCodeRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, "nouse", ref nouse);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Reads a WeixinLoginData from kDataKey. GetStudentInfoRsp and GetStudentAndGameInfoRsp use
    /// the same type and the same path.
    /// </summary>
    public class LoginByMobileRsp : NHReceiver
    {
        public WeixinLoginData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("LoginByMobileRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Same payload type and parsing path as LoginByMobileRsp.
    /// </summary>
    public class GetStudentInfoRsp : NHReceiver
    {
        public WeixinLoginData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetStudentInfoRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Four fields per entry, with id as an int and image, title and url as strings.
    /// </summary>
    public class WCBannerListData : MJson
    {
        public int id;
        public string image;
        public string title;
        public string url;

        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                LogManager.LogError("WCBannerListData parse error. jd is null. ");
                return;
            }
            try
            {
                Parse(jd, "id", ref id);
                Parse(jd, "image", ref image);
                Parse(jd, "title", ref title);
                Parse(jd, "url", ref url);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }
    /// <summary>
    /// Holds a list of WCBannerListData from kDataKey, cleared and refilled whenever the key is
    /// present.
    /// </summary>
    public class GetRecommendListGGRsp : NHReceiver
    {
        public List<WCBannerListData> data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetRecommendListGGRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Same payload type and parsing path as LoginByMobileRsp.
    /// </summary>
    public class GetStudentAndGameInfoRsp : NHReceiver
    {
        public WeixinLoginData data;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetStudentAndGameInfoRsp parse error. text is null. ");
                return;
            }
            try
            {
                Parse(mJsonData, kDataKey, ref data);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Unlike most receivers here, its four fields are read straight from the top level of
    /// mJsonData, not from a kDataKey sub-object.
    /// </summary>
    public class GetIDEVersionRsp : NHReceiver
    {
        public bool haveNew;
        public string url;
        public int version;
        public string versionDesc;

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text))
            {
                LogManager.LogError("GetIDEVersionRsp parse error. text is null. ");
                return;
            }
            try
            {
                // Each field is read on its own, so a missing key leaves only that field
                // unchanged. A throw partway through skips the fields after it.
                Parse(mJsonData, "haveNew", ref haveNew);
                Parse(mJsonData, "url", ref url);
                Parse(mJsonData, "version", ref version);
                Parse(mJsonData, "versionDesc", ref versionDesc);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
    /// <summary>
    /// Base for every parsed payload. The static Parse overloads here are what the subclasses call,
    /// and C# picks among them at compile time from the static type of the ref argument.
    /// </summary>
    [Serializable]
    public abstract class MJson : MPackage
    {
        /// <summary>
        /// Factory for the list overload that takes one. It receives each element's JSON node, so
        /// it can choose which concrete T to create before Parse fills it.
        /// </summary>
        public delegate T CreateInstance<T>(LitJson.JsonData jd);

        #region Parse   ref

        /// <summary>
        /// Converts through int first, and Convert.ToByte then throws OverflowException for
        /// anything outside 0 to 255. For example, 300 throws, and a subclass's try block catches
        /// it, so the remaining fields are not read.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref byte value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                int tempValue = UJson.ToInt(jd[key]);
                value = Convert.ToByte(tempValue);
            }
        }

        /// <summary>
        /// The int is cast straight to short. In an unchecked context a value out of range wraps
        /// instead of throwing, so 40000 becomes -25536.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref short value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = (short)UJson.ToInt(jd[key]);
            }
        }

        /// <summary>
        /// The value is written only when UJson.JsonDataContainsKey reports the key. Otherwise the
        /// caller's variable keeps its current value, and this holds for every scalar overload
        /// here.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref int value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToInt(jd[key]);
            }
        }

        /// <summary>
        /// Converts with UJson.ToBool. A missing key leaves the flag as it was.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref bool value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToBool(jd[key]);
            }
        }

        /// <summary>
        /// Uses UJson.ToLong, so values wider than an int are kept.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref long value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToLong(jd[key]);
            }
        }

        /// <summary>
        /// Uses UJson.ToFloat. IsBindWx and similar flags do not come through here.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref float value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToFloat(jd[key]);
            }
        }


        public static void Parse(LitJson.JsonData jd, string key, ref double value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToDouble(jd[key]);
            }
        }

        /// <summary>
        /// Uses UJson.ToString on the node. A missing key leaves the string unchanged, which on a
        /// new object means null, not empty.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref string value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToString(jd[key]);
            }
        }

        /// <summary>
        /// Hands the node to UJson.ToBytes, and the result replaces the whole array reference.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref byte[] value)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                value = UJson.ToBytes(jd[key]);
            }
        }

        #endregion

        #region Parse  list

        /// <summary>
        /// Returns the child node, or null when the key is missing. The list and object overloads
        /// below treat null as "leave the target alone".
        /// </summary>
        public static LitJson.JsonData ParseSubData(LitJson.JsonData jd, string key)
        {
            if (UJson.JsonDataContainsKey(jd, key))
            {
                return jd[key];
            }
            return null;
        }

        /// <summary>
        /// With no key, the list is neither created nor cleared. With the key present, ParseArray
        /// replaces its contents.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref List<int> list)
        {
            LitJson.JsonData subJD = ParseSubData(jd, key);
            if (subJD == null)
                return;

            ParseArray(subJD, ref list);
        }

        /// <summary>
        /// Same missing-key rule as the int list overload, with elements read through ParseArray
        /// for strings.
        /// </summary>
        public static void Parse(LitJson.JsonData jd, string key, ref List<string> list)
        {
            LitJson.JsonData subJD = ParseSubData(jd, key);
            if (subJD == null)
                return;

            ParseArray(subJD, ref list);
        }

        /// <summary>
        /// Each element of the sub-array becomes a new T filled by its own Parse override.
        /// </summary>
        public static void Parse<T>(LitJson.JsonData jd, string key, ref List<T> list) where T : MJson, new()
        {
            LitJson.JsonData subJD = ParseSubData(jd, key);
            if (subJD == null)
                return;

            ParseArray<T>(subJD, ref list);
        }

        /// <summary>
        /// Same as the previous overload, except that the elements come from the supplied factory
        /// instead of new T().
        /// </summary>
        public static void Parse<T>(LitJson.JsonData jd, string key, ref List<T> list, CreateInstance<T> action) where T : MJson, new()
        {
            LitJson.JsonData subJD = ParseSubData(jd, key);
            if (subJD == null)
                return;

            ParseArray<T>(subJD, ref list, action);
        }

        /// <summary>
        /// Reuses an existing instance. It allocates only when value is null, so repeated parses
        /// into one object merge new keys over old values.
        /// </summary>
        public static void Parse<T>(LitJson.JsonData jd, string key, ref T value) where T : MJson, new()
        {
            LitJson.JsonData subJD = ParseSubData(jd, key);
            if (subJD == null)
                return;

            if (value == null)
                value = new T();
            value.Parse(subJD);
        }

        #endregion

        #region ParseArray

        /// <summary>
        /// After this call the list is never null and always starts empty. A present node that is
        /// null or not an array therefore gives an empty list, not the previous contents.
        /// </summary>
        public static void ParseArray(LitJson.JsonData jd, ref List<int> list)
        {
            if (list == null)
                list = new List<int>();

            list.Clear();

            if ((null == jd) || (false == jd.IsArray))
                return;

            for (int i = 0; i < jd.Count; ++i)
            {
                LitJson.JsonData subJD = jd[i];
                // Uses JsonData's explicit int conversion directly, not UJson.ToInt as the scalar
                // overloads do.
                list.Add((int)subJD);
            }
        }

        /// <summary>
        /// Same clearing rules as the int version. Each element is turned into text with
        /// JsonData.ToString(), not UJson.ToString.
        /// </summary>
        public static void ParseArray(LitJson.JsonData jd, ref List<string> list)
        {
            if (list == null)
                list = new List<string>();

            list.Clear();

            if ((null == jd) || (false == jd.IsArray))
                return;

            for (int i = 0; i < jd.Count; ++i)
            {
                LitJson.JsonData subJD = jd[i];
                list.Add(subJD.ToString());
            }
        }

        /// <summary>
        /// Every element becomes a new instance, so the items from an earlier parse are cleared
        /// away and none are reused.
        /// </summary>
        public static void ParseArray<T>(LitJson.JsonData jd, ref List<T> list) where T : MJson, new()
        {
            if (list == null)
                list = new List<T>();

            list.Clear();

            if ((null == jd) || (false == jd.IsArray))
                return;

            for (int i = 0; i < jd.Count; ++i)
            {
                LitJson.JsonData subJD = jd[i];
                // new T() is allowed by the new() constraint. Each item parses its own node, and
                // its null check and try block log its own errors.
                T item = new T();
                item.Parse(subJD);
                list.Add(item);
            }
        }

        /// <summary>
        /// The list is cleared before the action check. A null factory therefore returns an empty
        /// list instead of leaving the old items.
        /// </summary>
        public static void ParseArray<T>(LitJson.JsonData jd, ref List<T> list, CreateInstance<T> action) where T : MJson, new()
        {
            if (list == null)
                list = new List<T>();

            list.Clear();

            if ((null == jd) || (false == jd.IsArray))
                return;

            if (action == null)
                return;

            for (int i = 0; i < jd.Count; ++i)
            {
                LitJson.JsonData subJD = jd[i];
                // Parse is called on whatever the factory returns, so the factory must return a
                // non-null instance and does not need to fill it itself.
                T item = action(subJD);
                item.Parse(subJD);
                list.Add(item);
            }
        }

        #endregion
    }

    /// <summary>
    /// Supplies default no-op virtuals. A type that overrides neither Parse fills nothing, and
    /// Format returns an empty string unless overridden.
    /// </summary>
    [Serializable]
    public abstract class MPackage
    {
        public virtual void Parse(string text)
        {
        }

        public virtual void Parse(LitJson.JsonData jd)
        {
        }

        public virtual string Format()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Base for file downloads. The constructor turns off mErrorShowMessageBox, so failure toasts
    /// are off by default for every subclass.
    /// </summary>
    public class NHDownload : NHttp
    {
        public NHDownload()
            : base()
        {
            mErrorShowMessageBox = false;
        }

        /// <summary>
        /// Set by Download and read later, when Response writes the file.
        /// </summary>
        public NDownloadMessage message
        {
            get;set;
        }

        /// <summary>
        /// Only records the message. Subclasses call this and then send the request themselves.
        /// </summary>
        public virtual void Download(NDownloadMessage message)
        {
            this.message = message;
        }

        /// <summary>
        /// Meant to run as a coroutine. It starts the download, then yields each frame until
        /// mResponse becomes true.
        /// </summary>
        public virtual IEnumerator SyncDownload(NDownloadMessage message)
        {
            Download(message);

            while(!mResponse)
            {
                yield return 1;
            }
        }
    }

    /// <summary>
    /// Downloads message.url and saves it to message.localUrl, either all at once or from streamed
    /// fragments.
    /// </summary>
    public class NHDownloadFile : NHDownload
    {
        protected NDownloadFileMessage mDownloadFileMessage;

        public override void Download(NDownloadMessage message)
        {
            // With no network, no request is sent and base.Download is skipped. The callback still
            // runs once with succ set to false, so callers always hear back.
            if (!NHttp.HasNetwork())
            {
                message.succ = false;
                message.InvokeAction();
                return;
            }

            base.Download(message);

            // The following lines dereference this cast, so message must actually be an
            // NDownloadFileMessage.
            mDownloadFileMessage = message as NDownloadFileMessage;

            BestHTTP.HTTPRequest request = this.Get(message.url);
            request.UseStreaming = mDownloadFileMessage.useStreaming;
            if(mDownloadFileMessage.useStreaming)
            {
                // Progress is reported only in streaming mode. A non-streaming download leaves
                // process at whatever value it already had.
                request.OnProgress = OnDownloadProgress;
            }
            request.Send();
        }

        protected void OnDownloadProgress(BestHTTP.HTTPRequest originalRequest, long downloaded, long downloadLength)
        {
            // Stores a 0 to 1 fraction, so 512 of 2048 bytes gives 0.25. A length of 0 makes this
            // float division give NaN or infinity instead of throwing.
            mDownloadFileMessage.process = (float)downloaded / (float)downloadLength;
        }

        protected override void Response(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
        {
            // Calls made while the request is still Processing are ignored, so the file is written
            // and the callback fires only after the request leaves that state.
            if (originalRequest.State == BestHTTP.HTTPRequestStates.Processing)
                return;

            if (originalRequest.State == BestHTTP.HTTPRequestStates.Finished)
            {
                // IsSuccess separates a usable body from an HTTP error reply. The file is touched
                // only in this branch.
                if (response.IsSuccess)
                {
                    // The existing file is deleted before the stream opens in Append mode, so the
                    // fragments are written into an empty file rather than onto stale content.
                    if (mDownloadFileMessage.useStreaming)
                    {                        
                        // Write the fragments to the file
                        List<byte[]> fragments = response.GetStreamedFragments();

                        // Create dir for file
                        PathUtils.DirectoryCreate(System.IO.Path.GetDirectoryName(message.localUrl), true);

                        // Delete file
                        FileUtils.FileDelete(message.localUrl);

                        // Create file stream
                        using (System.IO.FileStream fs = new System.IO.FileStream(message.localUrl, System.IO.FileMode.Append))
                        {
                            // Write all saved fragments
                            for (int i = 0; i < fragments.Count; ++i)
                            {
                                fs.Write(fragments[i], 0, fragments[i].Length);
                            }                            
                        }

                    }
                    else
                    {
                        // Without streaming, the whole body in response.Data is written in one
                        // call.
                        FileUtils.WriteAllBytes(message.localUrl, response.Data);
                    }

                    // The success log line is written only when NUrl.logMessage is set.
                    if(NUrl.logMessage)
                    {
                    LogManager.Log("DownloadFile Save succ. path=" + message.localUrl);
                    }

                    // succ becomes true only after the write above has returned without throwing.
                    message.succ = true;
                }
                else  // Request finished without error, but the server sent an error
                {
                    // The status code, status message and body text are logged as a warning before
                    // succ is set to false.
                    LogManager.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                    response.StatusCode,
                                                     response.Message,
                                                     response.DataAsText));
                    // 显示错误信息提示框
                    if( mErrorShowMessageBox )
                    {
                    // Shown only when mErrorShowMessageBox is true, which the NHDownload
                    // constructor sets to false.
                    Toast.ShowWith(TEXT_TYPE.REQUEST_FINISHED_ERROR);
                    }
                    message.succ = false;
                }
            }
            else
            {
                // Any final state other than Finished, such as an error or an abort, counts as
                // failure without touching the file.
                message.succ = false;
            }

            // The callback runs after succ is set on every path through this method, so listeners
            // can read the outcome.
            message.InvokeAction();

            // The base NHttp handling runs last, after the message callback has already fired.
            base.Response(originalRequest, response);
        }
    }
}
