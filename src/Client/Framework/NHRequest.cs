/*
 * Sends one API call described by an NHSender and routes the reply back to that sender. Request
 * checks reachability, can show the loading panel, resolves a relative api path against a base URL
 * chosen by urlType, and sends either a JSON body or a form. Response hides the panel and either
 * passes a successful body to ParseRecvMessage or reports the failure through OnError. It then
 * lets NHttp log the state and mark the request free. SyncRequest wraps this for coroutines by
 * waiting until the response flag is set.
 */
using UnityEngine;
using BestHTTP.Forms;
using System.Collections;
using Client.UI;

namespace Client.Framework
{
    public class NHRequest : NHttp
    {
        private NHSender mMessage;
        private GameObject mCurIndicator;//停到的时候已经存在的 Indicator 对象

        public NHRequest()
        {

        }

        public void Request(NHSender message)
        {
            mMessage = message;
            // This is copied from the message first so that the error prompts in NHttp.Response
            // follow this message's setting.
            mErrorShowMessageBox = message.onErrorShowMessageBox;
            if (!HasNetwork())
            {
                Toast.ShowWith(TEXT_TYPE.REQUEST_NOTREACHABLE);
                // Returns without sending, so mResponse is not cleared and a waiting SyncRequest
                // ends at once.
                mMessage.OnError(-1);
                return;
            }

            if (message.showIndicator)
            {
                UIManager.ShowWindow("Prefabs/UI/Common/UINetLoaderPanel");
            }

            string api = mMessage.api;
            // Absolute http or https addresses are used as given, and only relative paths get a
            // base URL. Any urlType other than the three listed goes to CodeBoxInterfaceBaseUrl.
            if (!IsNetUri(api))
            {
                if (mMessage.urlType == ServerModule.warmUp)
                {
                    api = ToURL(api, TSingleton<GameConfig>.Singleton.ServerInterFaceBaseURL);
                }
                else if(mMessage.urlType == Net_URLType.PayURL)
                {
                    api = ToURL(api, TSingleton<GameConfig>.Singleton.AppleInnerBaseUrl);
                }
                else if (mMessage.urlType == ServerModule.pyThonWeb)
                {
		            api = ToURL(api, TSingleton<GameConfig>.Singleton.CodeBox2InterfaceBaseUrl);
                }
                else
                {
                    api = ToURL(api, TSingleton<GameConfig>.Singleton.CodeBoxInterfaceBaseUrl);
                }
            }
            if (NUrl.logMessage)
            {
                LogManager.Log("api=" + api + ", " + mMessage.FormatToJson());
            }
            // A contentType of 1 sends FormatToJson as a raw JSON body. Any other value sends
            // FormatToForm as a form.
            if (mMessage.contentType == 1)
            {
                Req(api, mMessage.httpMethods, mMessage.FormatToJson());
            }
            else
            {
                Req(api, mMessage.httpMethods, mMessage.FormatToForm());
            }
        }

        public IEnumerator SyncRequest(NHSender message)
        {
            Request(message);
            // mResponse is cleared in Req and set again in NHttp.Response, so the coroutine yields
            // one frame at a time until the callback has run.
            while (!mResponse)
            {
                yield return 1;
            }
            yield break;
        }

        protected override void Response(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
        {
            if (mMessage.showIndicator)
            {
                UIManager.HideWindow("Prefabs/UI/Common/UINetLoaderPanel");
            }

            if (originalRequest.State == BestHTTP.HTTPRequestStates.Finished)
            {
                if (response.IsSuccess)
                {
                    if (NUrl.logMessage)
                    {
                        LogManager.Log("api=" + mMessage.api + ", resp=" + response.DataAsText);
                    }
                    mMessage.ParseRecvMessage(response.DataAsText);
                }
                else
                {
                    // code is set to -1 before OnError, which sets it again and fires the
                    // callback, so the callback sees a failure.
                    mMessage.receiver.code = -1;
                    string error = string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                        response.StatusCode, response.Message, response.DataAsText);
                    mMessage.OnError((int)originalRequest.State);
                    if (NUrl.logMessage)
                    {
                        LogManager.LogWarning(error);
                    }
                    if (mErrorShowMessageBox)
                    {
                        OnErrorMessage(TEXT_TYPE.REQUEST_FINISHED_ERROR);
                    }
                }
            }
            else
            {
                // States other than Finished pass their numeric value to OnError. The log text and
                // toast for those states come from base.Response.
                mMessage.OnError((int)originalRequest.State);
            }

            base.Response(originalRequest, response);
        }
    }
}
