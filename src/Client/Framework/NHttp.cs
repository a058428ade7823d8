/*
 * Base HTTP client over BestHTTP that tracks a busy or free state so instances can be pooled. Req
 * and Get mark the instance BUSY and clear mResponse before sending. The library later calls the
 * virtual Response, which logs the kind of failure and can show a toast for it, then marks the
 * instance FREE and sets mResponse. Subclasses override Response to handle the body and call the
 * base version last, so the instance goes back to the pool only after their own work. Static
 * helpers report reachability, set a global proxy and switch URL schemes.
 */
using UnityEngine;
using System;
using BestHTTP;
using BestHTTP.Forms;

/// <summary>
/// http请求基础类
/// </summary>
namespace Client.Framework
{
    public class NHttp : NUrl
    {
        /// <summary>
        /// NLoader.GetRequest hands out FREE instances again and passes over BUSY ones.
        /// </summary>
        public enum REQUEST_STATE
        {
            FREE = 0,
            BUSY,
        }

        /// <summary>
        /// Read by Response and by subclasses. NHRequest overwrites it from each message.
        /// </summary>
        protected bool mErrorShowMessageBox = true;//请求错误是否提示
        protected REQUEST_STATE mState;
        public REQUEST_STATE state { get { return mState; } }
        /// <summary>
        /// Starts true so that a waiter on an instance that has never sent does not block.
        /// </summary>
        protected bool mResponse = true;

        public HTTPRequest Req(string uri, int methods, HTTPFormBase form)
        {
            mState = REQUEST_STATE.BUSY;
            mResponse = false;
            // The int is narrowed to byte before the check to match the enum's values; for
            // example, 256 becomes 0.
            if (!Enum.IsDefined(typeof(HTTPMethods), (byte)methods))
            {
                LogManager.LogError("httpMethods is err! uri=" + uri);
                return null;
            }

            // Response is passed as the callback, so the override in the concrete subclass handles
            // the reply.
            HTTPRequest req = new BestHTTP.HTTPRequest(new Uri(uri), (HTTPMethods)methods, Response);

            //POST
            if (form != null && !form.IsEmpty)
            {
                // An empty form is not attached, so the request goes out without a body.
                req.SetForm(form);
            }

            return req.Send();
        }

        public HTTPRequest Req(string uri, int methods, string json)
        {
            mState = REQUEST_STATE.BUSY;
            mResponse = false;
            if (!Enum.IsDefined(typeof(HTTPMethods), (byte)methods))
            {
                LogManager.LogError("httpMethods is err! uri=" + uri);
                return null;
            }

            HTTPRequest req = new BestHTTP.HTTPRequest(new Uri(uri), (HTTPMethods)methods, Response);

            //POST
            req.SetHeader("Content-Type", "application/json");
            // The JSON text goes out as UTF-8 raw bytes under a JSON content type, and no form is
            // used.
            req.RawData = System.Text.Encoding.UTF8.GetBytes(json);
            return req.Send();
        }

        public static bool HasNetwork()
        {
            // Wi-Fi and carrier data both count as online. This reports the device state, not
            // whether the server answers.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static bool IsWiFi()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static bool IsCellular()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        public static void SetProxy(string url)
        {
            // A null or empty url clears the global proxy for all later requests.
            if (string.IsNullOrEmpty(url))
            {
                HTTPManager.Proxy = null;
            }
            else
            {
                HTTPManager.Proxy = new HTTPProxy(new Uri(url));
            }
        }

        /// <summary>
        /// 创建一个Get请求
        /// </summary>
        /// <returns></returns>
        public HTTPRequest Get(string _url)
        {
            // Unlike Req, Get does not send. The caller sets options and then calls Send, as
            // NHDownloadTexture does.
            mState = REQUEST_STATE.BUSY;
            mResponse = false;
            return new HTTPRequest(new Uri(_url), HTTPMethods.Get, Response);
        }

        /// <summary>
        /// 根据 useHttps 在 http 与 https 之间切换
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string ReplaceHttps(string url)
        {
            // With useHttps on, a url that does not start with https has http replaced by https.
            // With it off, https is replaced by http.
            if (useHttps)
            {
                if (!url.StartsWith(Uri.UriSchemeHttps))
                {
                    url = url.Replace(Uri.UriSchemeHttp, Uri.UriSchemeHttps);
                }
            }
            else
            {
                if (url.StartsWith(Uri.UriSchemeHttps))
                {
                    url = url.Replace(Uri.UriSchemeHttps, Uri.UriSchemeHttp);
                }
            }
            return url;
        }

        protected virtual void Response(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Only the failure states are listed here. Finished replies are handled by the
            // subclasses, and other states do nothing in this switch.
            switch (originalRequest.State)
            {
                case HTTPRequestStates.Error:
                    string erro = "Request Finished with Error! " + (originalRequest.Exception != null ? (originalRequest.Exception.Message + "\n" + originalRequest.Exception.StackTrace) : "No Exception");
                    if (NUrl.logMessage)
                    {
                        LogManager.LogError(erro);
                    }
                    if (mErrorShowMessageBox)
                    {
                        OnErrorMessage(TEXT_TYPE.REQUEST_FINISHED_ERROR);
                    }
                    break;
                case HTTPRequestStates.Aborted:
                    string abort = "Request Aborted!";
                    if (NUrl.logMessage)
                    {
                        LogManager.LogWarning(abort);
                    }
                    if (mErrorShowMessageBox)
                    {
                        OnErrorMessage(TEXT_TYPE.REQUEST_ABORTED);
                    }
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    string conTimeOut = "Connection Timed Out!";
                    if (NUrl.logMessage)
                    {
                        LogManager.LogError(conTimeOut);
                    }
                    if (mErrorShowMessageBox)
                    {
                        OnErrorMessage(TEXT_TYPE.REQUEST_CONEECTION_TIMED_OUT);
                    }
                    break;
                case HTTPRequestStates.TimedOut:
                    string timeOut = "Processing the request Timed Out!";
                    if (NUrl.logMessage)
                    {
                        LogManager.LogError(timeOut);
                    }
                    if (mErrorShowMessageBox)
                    {
                        OnErrorMessage(TEXT_TYPE.REQUEST_TIMED_OUT);
                    }
                    break;
            }
            // This runs for every state, so an instance is released even after an error. That is
            // why subclasses call base.Response last.
            mState = REQUEST_STATE.FREE;
            mResponse = true;//异步响应后释放
        }

        protected virtual void OnErrorMessage(TEXT_TYPE textType)
        {
            Toast.ShowWith(textType);
        }
    }
}
