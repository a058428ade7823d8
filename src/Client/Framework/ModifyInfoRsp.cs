/*
 * Parses the reply to a change of student info into one integer, modifyInfoCoins, read from
 * mJsonData after the base parse. Empty text is logged and leaves the field unchanged.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 请求指定学生信息：包括修改头像等
    public class ModifyInfoRsp : NHReceiver
    {
        public int modifyInfoCoins;
        
        public ModifyInfoRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("ModifyInfoRsp parse error. text is null. ");
                return;
            }
            try {
                // {"modifyInfoCoins":0}
                MJson.Parse(mJsonData, "modifyInfoCoins", ref modifyInfoCoins);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
