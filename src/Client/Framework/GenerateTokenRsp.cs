/*
 * Parses the reply that carries a token and its expiry time. After the base parse, expiredTime is
 * read as a long, and token is read through the inherited kTokenKey constant instead of a literal
 * key.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 获取直播课token
    public class GenerateTokenRsp : NHReceiver
    {
        public long expiredTime;
        public string token;
        public GenerateTokenRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("GenerateTokenRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "expiredTime", ref expiredTime);
                // This read comes after expiredTime, so a throw while reading expiredTime leaves
                // token unread.
                MJson.Parse(mJsonData, kTokenKey, ref token);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
