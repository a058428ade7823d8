/*
 * Reads the reply to a submitted programming result into five integer fields, taking each one from
 * the JSON that the base NHReceiver.Parse leaves in mJsonData.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    // 提交编程结果
    public class BestThroughResultRsp : NHReceiver {
        public int abilityValue;
        public int beatRate;
        public int codeRows;
        public int spendTime;
        public int star;
        public BestThroughResultRsp() : base() { }

        public override void Parse(string text)
        {
            // The base parse runs before the empty check, so it sees every input. On empty text
            // the method logs and returns, and the fields keep their prior values, which are 0 for
            // a new object.
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("BestThroughResultRsp parse error. text is null. ");
                return;
            }
            try {
                // {"abilityValue":100059,"beatRate":94.46,"codeRows":1,"spendTime":20,"star":3}
                MJson.Parse(mJsonData, "abilityValue", ref abilityValue);
                MJson.Parse(mJsonData, "beatRate", ref beatRate);
                MJson.Parse(mJsonData, "codeRows", ref codeRows);
                MJson.Parse(mJsonData, "spendTime", ref spendTime);
                MJson.Parse(mJsonData, "star", ref star);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
