/*
 * Reads the server-address reply: a status code, several base URLs and a certificate string, all
 * as plain text, plus a nested SwitchInfoData that carries feature switches. The reads run top to
 * bottom in one try block, so switchInfo, read last, is skipped whenever any earlier key throws.
 */
using System;
using LitJson;
using UnityEngine;

namespace Client.Framework
{
    public class SwitchInfoData : MJson
    {
        /// <summary>
        /// The only switch read here, and the only bool target among these parsers.
        /// </summary>
        public bool codeMatchSwitch;
        /// <summary>
        /// On a null node this logs and returns without calling base.Parse(jd); otherwise it reads
        /// the one switch and then calls the base.
        /// </summary>
        public override void Parse(LitJson.JsonData jd)
        {
            if (jd == null) {
                LogManager.LogError("SwitchInfoData parse error. jd is null. ");
                return;
            }
            try {
                MJson.Parse(jd, "codeMatchSwitch", ref codeMatchSwitch);

            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
            base.Parse(jd);
        }
    }

    // 获取服务器地址
    public class GetVersionUrlRsp : NHReceiver
    {
        public int status;
        public string apiUrl;
        public string h5url;
        public string appleinnerurl;
        public string certificate;
        public string bianChengAPIH5PayUrl;
        public string bianChengAPIH5CodeMatchUrl;
        public string bianChengAPIH5WorkPreviewUrl;
        public string bianChengAPIH5IDEUrl;
        public string bianChengAPIH5LoadingUrl;
        public SwitchInfoData switchInfo;
        public GetVersionUrlRsp() : base() { }

        public override void Parse(string text)
        {
            base.Parse(text);
            if (string.IsNullOrEmpty(text)) {
                LogManager.LogError("GetVersionUrlRsp parse error. text is null. ");
                return;
            }
            try {
                MJson.Parse(mJsonData, "status", ref status);
                MJson.Parse(mJsonData, "apiUrl", ref apiUrl);
                MJson.Parse(mJsonData, "h5url", ref h5url);
                MJson.Parse(mJsonData, "appleinnerurl", ref appleinnerurl);
                // Stored as the raw string from the reply; nothing in this parser decodes it.
                MJson.Parse(mJsonData, "certificate", ref certificate);

                // The five H5 URLs follow the same one-key-per-line pattern as the reads above, so
                // adding another URL needs both a new field and a matching read line.
                MJson.Parse(mJsonData, "bianChengAPIH5PayUrl", ref bianChengAPIH5PayUrl);
                MJson.Parse(mJsonData, "bianChengAPIH5CodeMatchUrl", ref bianChengAPIH5CodeMatchUrl);
                MJson.Parse(mJsonData, "bianChengAPIH5WorkPreviewUrl", ref bianChengAPIH5WorkPreviewUrl);
                MJson.Parse(mJsonData, "bianChengAPIH5IDEUrl", ref bianChengAPIH5IDEUrl);
                MJson.Parse(mJsonData, "bianChengAPIH5LoadingUrl", ref bianChengAPIH5LoadingUrl);
                MJson.Parse(mJsonData, "switchInfo", ref switchInfo);
            } catch (System.Exception e) {
                LogManager.LogException(e);
            }
        }
    }
}
