/*
 * Singleton entry point that hands each send or download to a pooled NHttp worker. GetRequest
 * reuses the first FREE worker of the wanted type, or else creates a new one and keeps it, so
 * several calls can run at once on separate workers. Texture downloads first look for a BUSY
 * downloader that is already fetching the same URL. If one is found, the new message is merged
 * into it instead of starting another request.
 */
using System.Collections.Generic;
using System.Collections;

namespace Client.Framework
{
    public class NLoader : SingletonMono<NLoader>
    {
        /// <summary>
        /// Static and never shrunk: workers stay in the list once created and are reused whenever
        /// they are FREE.
        /// </summary>
        private static List<NHttp> requests = new List<NHttp>();
        /// <summary>
        /// Each read may return a different worker, so callers read the property once per call.
        /// </summary>
        private static NHRequest request { get { return Singleton.GetRequest<NHRequest>(); } }
        private static NHDownloadTexture downloadTexture { get { return Singleton.GetRequest<NHDownloadTexture>(); } }
        private static NHDownloadFile downloadFile { get { return Singleton.GetRequest<NHDownloadFile>(); } }

        /// <summary>
        /// The type check uses is, so a subclass of T also matches.
        /// </summary>
        T GetRequest<T>() where T : NHttp, new()
        {
            T request = null;
            for (int i = 0; i < requests.Count; ++i)
            {
                if (requests[i] is T && requests[i].state == NHttp.REQUEST_STATE.FREE)
                {
                    request = requests[i] as T;
                    break;
                }
            }
            if (request == null)
            {
                request = new T();
                requests.Add(request);
            }
            return request;
        }

        /// <summary>
        /// Only FREE downloaders are examined. If a downloader's stored message equals the released
        /// one, the reference is cleared.
        /// </summary>
        public void OnReleaseMessage(NDownloadMessage message)
        {
            for (int i = 0; i < requests.Count; ++i)
            {
                if (requests[i] is NHDownload && requests[i].state == NHttp.REQUEST_STATE.FREE)
                {
                    NHDownload download = requests[i] as NHDownload;
                    if (message.Equals(download.message))
                    {
                        download.message = null;//之前正在请求的环境没了
                    }
                }
            }
        }

        bool HasSameDownloadRequest(NDownloadMessage message)
        {
            for (int i = 0; i < requests.Count; ++i)
            {
                if (requests[i] is NHDownload && requests[i].state == NHttp.REQUEST_STATE.BUSY)
                {
                    NHDownload download = requests[i] as NHDownload;
                    // EqualsUrl decides the match. On a match, the new message's callbacks move to
                    // the running message through OnEqualsUrl, and no second request is sent.
                    if (download.message.EqualsUrl(message))
                    {
                        download.message.OnEqualsUrl(message);//之前在请求中，现在也需要请求完成后的action
                        return true;
                    }
                }
            }
            return false;
        }

        public static void Send(NHSender message)
        {
            request.Request(message);
        }

        public static IEnumerator SyncSend(NHSender message)
        {
            // Runs the wait on this MonoBehaviour so that callers can yield until the reply has
            // been handled.
            yield return Singleton.StartCoroutine(request.SyncRequest(message));
        }

        public static void DownLoadTexture(NDownloadTextureMessage message)
        {
            if (!Singleton.HasSameDownloadRequest(message))
            {
                downloadTexture.Download(message);
            }
        }

        public static void DownloadFile(NDownloadFileMessage message)
        {
            // File downloads skip the same-URL check, so each message starts its own request.
            downloadFile.Download(message);
        }
    }
}
