/*
 * Parses the invitation log. InviteLogRsp reads a list of InviteLogListData under kDataKey and a
 * string under "fromUserName". Each entry carries an invite id, a student id, a name, a photo and
 * three integer state flags.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 推荐日志
    public class InviteLogListData : MJson
    {
        public int InviteId;
        public int StudentId;
        public string UserName;
        public string HeadPhoto;
        /// <summary>
        /// IsHelp, Fromusestate and Tousestate are read as integers; no meaning is attached to
        /// their values here.
        /// </summary>
        public int IsHelp;
        public int Fromusestate;
        public int Tousestate;
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("InviteLogListData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "InviteId", ref InviteId);
                MJson.Parse(jd, "StudentId", ref StudentId);
                MJson.Parse(jd, "UserName", ref UserName);
                MJson.Parse(jd, "HeadPhoto", ref HeadPhoto);
                MJson.Parse(jd, "IsHelp", ref IsHelp);
                MJson.Parse(jd, "Fromusestate", ref Fromusestate);
                MJson.Parse(jd, "Tousestate", ref Tousestate);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    /// <summary>
    /// data is read before fromUserName, so if reading the list throws, fromUserName keeps its
    /// previous value, which is null for a new object.
    /// </summary>
    public class InviteLogRsp : NHReceiver
    {
        public List<InviteLogListData> data;
        public string fromUserName;
        public InviteLogRsp () : base () { }

        public override void Parse (string text) {
            base.Parse (text);
            if (string.IsNullOrEmpty (text)) {
                LogManager.LogError ("InviteLogRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, kDataKey, ref data);
                MJson.Parse(mJsonData, "fromUserName", ref fromUserName);

            } catch (System.Exception e) {
                LogManager.LogException (e);
            }
        }
    }
}
