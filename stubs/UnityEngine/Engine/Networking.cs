// Stand-in for Unity's UnityWebRequest and its handlers (UnityEngine.Networking): real HTTP on a background thread
// (StandIn.HttpTransfer); the request completes on the main thread at the start of a frame, through Engine.Post.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends real HTTP requests. SendWebRequest copies the url, method, headers and upload body
    /// into an HttpTransfer that runs off the main thread. When the transfer ends, Finish is posted
    /// to the main thread, where it sets responseCode, result and error, hands the body to the
    /// download handler, and completes the async operation. Headers can be changed only until the
    /// request is sent.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] m_Data;
        internal string m_ContentType;

        public bool isDone { get; private set; }

        public byte[] data { get { return GetData(); } }

        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return m_Data; }

        /// <summary>The data decoded with the charset of the Content-Type, else UTF-8; a byte order mark is dropped.</summary>
        protected virtual string GetText()
        {
            var bytes = GetData();
            if (bytes == null) return null;
            var encoding = Encoding.UTF8;
            var ct = m_ContentType ?? "";
            int at = ct.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (at >= 0)
            {
                try
                {
                    encoding = Encoding.GetEncoding(ct.Substring(at + 8).Split(';')[0].Trim().Trim('"'));
                }
                catch (ArgumentException)
                {
                }
            }
            var s = encoding.GetString(bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        /// <summary>Stand-in: hands the whole body over on the main thread when the transfer is done.</summary>
        internal virtual void Receive(byte[] bytes, string contentType)
        {
            m_Data = bytes;
            m_ContentType = contentType;
            isDone = true;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler?.text; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        readonly bool m_Readable;
        Texture2D m_Texture;

        public DownloadHandlerTexture() : this(true) { }

        public DownloadHandlerTexture(bool readable) { m_Readable = readable; }

        /// <summary>A texture of the image's size (from its header); null until the download is done.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return null;
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data ?? new byte[0]);
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        HttpTransfer m_Transfer;
        UnityWebRequestAsyncOperation m_Operation;
        bool m_Disposed;

        public UnityWebRequest() : this((string)null, kHttpVerbGET) { }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(Uri uri) : this(uri?.AbsoluteUri, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var upload = new UploadHandlerRaw(formData.data);
            string contentType;
            if (formData.headers.TryGetValue("Content-Type", out contentType)) upload.contentType = contentType;
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        /// <summary>As in Unity 2019: the string is URL-encoded and sent as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var upload = new UploadHandlerRaw(string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWWForm.Escape(postData)))
            {
                contentType = "application/x-www-form-urlencoded"
            };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public string url { get; set; }

        public Uri uri
        {
            get { return new Uri(url); }
            set { url = value.AbsoluteUri; }
        }

        public string method { get; set; }

        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool isDone { get; private set; }

        public Result result { get; private set; }

        public bool isNetworkError { get { return result == Result.ConnectionError; } }

        public bool isHttpError { get { return result == Result.ProtocolError; } }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public float downloadProgress { get { return isDone ? 1f : m_Transfer != null ? m_Transfer.Progress : 0f; } }

        /// <summary>
        /// Upload progress jumps to 1 as soon as the request is sent, unlike Unity, which reports
        /// the share of the body actually uploaded.
        /// </summary>
        public float uploadProgress { get { return isDone || m_Transfer != null ? 1f : 0f; } }

        public ulong downloadedBytes { get { return m_Transfer != null ? (ulong)m_Transfer.Received : 0; } }

        void CheckModifiable()
        {
            if (m_Transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be changed");
        }

        public void SetRequestHeader(string name, string value)
        {
            CheckModifiable();
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_Headers[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string v;
            return m_Headers.TryGetValue(name, out v) ? v : null;
        }

        public string GetResponseHeader(string name)
        {
            string v;
            return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out v) ? v : null;
        }

        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders); }

        /// <summary>Starts the transfer on a background thread; the operation completes at the start of the frame after it ends.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException("UnityWebRequest");
            if (m_Transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var transfer = new HttpTransfer { Url = url, Method = method ?? kHttpVerbGET, TimeoutSeconds = timeout };
            foreach (var h in m_Headers) transfer.Headers[h.Key] = h.Value;
            if (uploadHandler != null)
            {
                transfer.Body = uploadHandler.data ?? new byte[0];
                transfer.ContentType = uploadHandler.contentType ?? "application/octet-stream";
            }
            m_Transfer = transfer;
            // The callback runs on the transfer's thread, so Finish is posted to the main thread.
            // Scripts therefore see isDone and result change only between frames.
            transfer.Start(() => Engine.Post(() => Finish(transfer)));
            return m_Operation;
        }

        void Finish(HttpTransfer transfer)
        {
            if (isDone) return;
            responseCode = transfer.ResponseCode;
            m_ResponseHeaders = transfer.ResponseHeaders;
            if (transfer.NetworkError)
            {
                result = Result.ConnectionError;
                error = transfer.Error;
            }
            else
            {
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                error = transfer.Error;
                string contentType;
                transfer.ResponseHeaders.TryGetValue("Content-Type", out contentType);
                // The download handler is filled only when a response arrived, including 4xx and
                // 5xx bodies. After a connection error or Abort, it keeps no data.
                downloadHandler?.Receive(transfer.Data, contentType);
            }
            isDone = true;
            m_Operation.m_Progress = 1f;
            m_Operation.Complete();
        }

        /// <summary>Stops the transfer: the request ends at once as a connection error "Request aborted".</summary>
        public void Abort()
        {
            if (m_Transfer == null || isDone) return;
            m_Transfer.Abort();
            m_Transfer.NetworkError = true;
            m_Transfer.Error = "Request aborted";
            Finish(m_Transfer);
        }

        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}
