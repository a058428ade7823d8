/*
 * Sends tracking log lines to a remote dot-log endpoint. The SendNetLog overloads all end in one
 * pipe-separated line, which getLogCommons builds from the action code, an optional JSON extension
 * and page fields, plus time, user, product, version, source, channel and device details.
 * SendMassage then runs as a coroutine on this component. It wraps the line in a JSON array and
 * signs it with an MD5 of the data, a millisecond timestamp and a fixed key. It posts data,
 * timestamp and signature as a JSON body with the user's token in the query string, and responses
 * arrive at OnRequestCallBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BestHTTP;
using System.Text;

namespace Client
{
    /// <summary>
	/// 这个类是 Dot埋点 的类
	/// DotDataLogManger
	///
	/// 说明：算法和dot测试端一致（dot java）
	/// </summary>
    public class DotDataLogManger : SingletonMono<DotDataLogManger>
    {

        /// <summary>
        /// 发送某些行为，json只有一个参数
        /// </summary>
        /// <param name="actionCode"></param>
        public void SendNetLog(DotDataConfig.ActionCodeType actionCode, string extensionValue)
        {
            try
            {
                // Codes other than the four listed keep an empty parameter name; a warning is
                // logged but the log is still sent with an empty key.
                string paramName = "";
                switch (actionCode)
                {
                    case DotDataConfig.ActionCodeType.xxbc002:
                        paramName = "Device";
                        break;
                    case DotDataConfig.ActionCodeType.xxbc004:
                        paramName = "Source";
                        break;
                    case DotDataConfig.ActionCodeType.xxbc011:
                        paramName = "User";
                        break;
                    case DotDataConfig.ActionCodeType.xxbc013:
                        paramName = "device";
                        break;
                    default:
                        LogManager.LogWarning("ActionCodeType  = " + actionCode + "  is no ");
                        break;
                }
                // The K and V placeholders are swapped for the name and value. For example,
                // xxbc011 with "42" gives {\"User\":\"42\"}. The escaped quotes keep the data text
                // that SendMassage builds, ["line"], valid as a JSON array of one string.
                string jsonValue = "{\\\"K\\\":\\\"V\\\"}";
                jsonValue = jsonValue.Replace("K", paramName).Replace("V", extensionValue);
                // Logs sent this way carry empty page code and page source fields.
                SendNetLog(actionCode.ToString(), jsonValue, "", "");
            } catch (Exception e)
            {
                LogManager.LogError("e = " + e.Message);
            }
        }

        /// <summary>
        /// 发送某些行为，json为空
        /// </summary>
        /// <param name="actionCode"></param>
        public void SendNetLog(DotDataConfig.ActionCodeType actionCode)
        {
            // Sends the code with empty extension, page code and page source fields.
            SendNetLog(actionCode.ToString(), "", "", "");
        }

        /// <summary>
        /// 发送日志
        /// </summary>
        /// <param name="actionCode"></param>
        /// <param name="extensionJson"></param>
        /// <param name="pageCode"></param>
        /// <param name="pageFrom"></param>
        public void SendNetLog(String actionCode, String extensionJson, String pageCode, String pageFrom)
        {
            // Builds the pipe-separated line, then hands it to the string overload for sending.
            SendNetLog(getLogCommons(actionCode, extensionJson, pageCode, pageFrom));
        }

        /// <summary>
        /// 发送日志
        /// </summary>
        /// <param name="log"></param>
        public void SendNetLog(String log)
        {
            // Each log starts its own coroutine, so sends are neither queued nor batched.
            StartCoroutine(SendMassage(log));
        }

        private IEnumerator SendMassage(string log)
        {
            // Unity treats a yielded value that is not a yield instruction as a wait of one frame,
            // so the request goes out a frame after the call.
            yield return 2;
            string Token = getToken();
            // Milliseconds since the epoch, from ConvertDateTimeToUTC.
            string timeStamp = ConvertDateTimeToUTC(DateTime.Now).ToString();

            // For example, the line a|b becomes ["a|b"]; this wrapped text is both signed and
            // posted.
            log = string.Format("[\"{0}\"]", log);

            // The signature covers the wrapped data, then the timestamp, then the key, and the
            // same data and timestamp are posted beside it.
            string code = MD5Util.encode(StringUtils.LinkText(log, timeStamp, "YOUR_DOT_LOG_SIGN_KEY"));
            string url = getRecordLogUrl() + string.Format("?token={0}", Token);
            Dictionary<string, string> postDataDic = new Dictionary<string, string>();
            postDataDic.Add("data", log);
            postDataDic.Add("timestamp", timeStamp);
            postDataDic.Add("code", code);

            LogManager.Log("url = " + getRecordLogUrl());
            LogManager.Log("code = " + code);
            LogManager.Log(MiniJsonExtensions.toJson(postDataDic));

            // The request is a POST whose completion is reported to OnRequestCallBack.
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post, OnRequestCallBack);
            request.SetHeader("Content-Type", "application/json");
            // The body is a JSON object with string fields data, timestamp and code, encoded as
            // UTF-8.
            request.RawData = Encoding.UTF8.GetBytes(MiniJsonExtensions.toJson(postDataDic));
            request.Send();
        }
      
        public void OnRequestCallBack(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Only the Error state leaves the switch; every other state returns at once.
            switch (originalRequest.State)
            {
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    return;

                // Ceonnecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    return;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    return;
                default:
                    return;
            }

             string.Concat( "Request Finished with Error! ",
                originalRequest.Exception != null ? (originalRequest.Exception.Message + "\n" + originalRequest.Exception.StackTrace) : "No Exception");
        }

        /// <summary>
        /// 业务参数
        /// </summary>
        /// <param name="actionCode"></param>
        /// <param name="extensionJson"></param>
        /// <param name="pageCode"></param>
        /// <param name="pageFrom"></param>
        /// <returns></returns>
        private string getLogCommons(String actionCode, String extensionJson, String pageCode, String pageFrom)
        {

            // Produces thirteen fields joined by "|": the local time as "yyyy-MM-dd HH:mm:ss",
            // followed by twelve dimensions in a fixed order. Null values become empty strings, so
            // the field count never changes.
            StringBuilder log = new StringBuilder();
            //增加时间
            log.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            //维度1 用户id
            log.Append("|" + (getUserId() == null ? "" : getUserId()));

            //维度2 产品ID
            log.Append("|" + (getProductId() == null ? "" : getProductId()));

            //维度3 应用版本
            log.Append("|" + Global.Version.ToString());
            //维度4 来源
            log.Append("|" + ((getAppSource() == null ? "" : getAppSource())));
            //维度5 渠道
            log.Append("|" + ((getAppChannel() == null ? "" : getAppChannel())));
            //维度6 页面code
            log.Append("|" + (pageCode == null ? "" : pageCode));

            //维度7 页面来源
            log.Append("|" + (pageFrom == null ? "" : pageFrom));

            //维度8 设备类型
            log.Append("|" + (SystemInfo.deviceType));

            //维度9 操作系统
            log.Append("|" + (SystemInfo.operatingSystem));

            //维度10 设备唯一标识
            log.Append("|" + (SystemInfo.deviceUniqueIdentifier));

            //维度11 活动参数
            log.Append("|" + (extensionJson == null ? "" : extensionJson));

            //维度12 行为code
            log.Append("|" + (actionCode == null ? "" : actionCode));

            return log.ToString();

        }

        /// <summary>
        /// Reads the user id from the player data held by DataManager.
        /// </summary>
        public string getUserId()
        {
            return TSingleton<DataManager>.Singleton.playerData.UserId;
        }

        /// <summary>
        /// 产品id
        /// </summary>
        /// <returns></returns>
        public string getProductId()
        {
            // The product id is a fixed string.
            return "14";
        }

        /// <summary>
        /// 应用来源
        /// </summary>
        /// <returns></returns>
        public string getAppSource()
        {
            return Global.AppSource;
        }

        /// <summary>
        /// 应用渠道
        /// </summary>
        /// <returns></returns>
        public string getAppChannel()
        {
            return Global.Channel;
        }

        /// <summary>
        /// 获取上传日志地址
        /// </summary>
        /// <returns></returns>
        public string getRecordLogUrl()
        {
            // The endpoint is the configured DotLogBaseUrl with a fixed path appended; SendMassage
            // adds the token query.
            return TSingleton<GameConfig>.Singleton.DotLogBaseUrl + "/data/data/dot-log";
        }

        /// <summary>
        /// 获取回话token
        /// </summary>
        /// <returns></returns>
        public string getToken()
        {
            // Reads the session token from the same player data as the user id.
            return TSingleton<DataManager>.Singleton.playerData.UserToken;

        }

        ///<summary>
        ///传入本地时间转换成UTC时间
        /// 算法和服务端对齐
        ///</summary>
        ///<param name="time"></param>
        ///<returns></returns>
        public long ConvertDateTimeToUTC(System.DateTime time)
        {
            // The epoch is read as UTC and converted to local time, so subtracting it from a local
            // time gives milliseconds since the epoch. For example, in a zone at UTC+8 the epoch
            // becomes 08:00 local, and a local time of 08:00:01 that day yields 1000.
            System.DateTime timeStamp = new System.DateTime(1970, 1, 1).ToLocalTime();
            return (long)((time - timeStamp).TotalMilliseconds);
        }

        /// <summary>
        /// Adds an editor context-menu entry to the component. It sets up the HTTP library, then
        /// sends a run of action codes, each with an empty extension.
        /// </summary>
        [ContextMenu("ChangeName")]
        public void Test()
        {
            //测试代码
            HTTPManager.Setup();

            Dictionary<string, string> Params = new Dictionary<string, string>();
            Params.Add("User", "0");



            SendNetLog(DotDataConfig.ActionCodeType.xxbc011);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc001);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc002);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc003);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc004);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc005);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc006);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc007);
            SendNetLog(DotDataConfig.ActionCodeType.xxbc008);
        }
    }

}
