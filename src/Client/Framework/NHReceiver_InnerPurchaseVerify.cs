/*
 * Handles two replies from purchase verification, one for the store check and one for a live class
 * after payment. Each reads one string under "resp" after the base parse and logs a read error
 * instead of throwing.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 魂魔商城校验
    public class AppleInnerVerifyRsp : NHReceiver {
        public string resp;
        public AppleInnerVerifyRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("AppleInnerVerifyRsp parse error. text is null. ");
                return;
            }
            try {
                // {"resp":"固定回应"}
                MJson.Parse(mJsonData, "resp", ref resp);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }

    // 在魔商城支付成功后，验证直播课
    public class AppleInnerPayLiveRsp : NHReceiver {
        /// <summary>
        /// Has the same shape as AppleInnerVerifyRsp; the two classes differ only in name and log
        /// text.
        /// </summary>
        public string resp;
        public AppleInnerPayLiveRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("AppleInnerPayLiveRsp parse error. text is null. ");
                return;
            }
            try {
                // {resp":"固定回应"}
                MJson.Parse(mJsonData, "resp", ref resp);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
