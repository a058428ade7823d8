/*
 * Handles the logout reply, whose only payload is the single integer under "useless". The base
 * parse runs first, and any read error is logged rather than thrown.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 请求用户登出
    public class LogoutRsp : NHReceiver
    {
        public int useless;
        public LogoutRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("LogoutRsp parse error. text is null. ");
                return;
            }
            try {
                // {"useless":0}
                MJson.Parse(mJsonData, "useless", ref useless);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
