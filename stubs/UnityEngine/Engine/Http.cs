// Part of the Unity engine stand-in: the real HTTP transfer behind UnityWebRequest and WWW, done with
// System.Net.HttpWebRequest on a background thread (file:// URLs are read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine.StandIn
{
    /// <summary>One request on its way; Start runs it on a thread-pool thread and calls done there.</summary>
    public sealed class HttpTransfer
    {
        public string Url, Method = "GET", ContentType;
        public byte[] Body;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public int TimeoutSeconds;

        public long ResponseCode;
        public byte[] Data = new byte[0];
        public readonly Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Error;
        public bool NetworkError;
        public volatile float Progress;
        public long Received;

        volatile bool m_Aborted;
        WebRequest m_Request;

        static HttpTransfer()
        {
            try
            {
                ServicePointManager.DefaultConnectionLimit = Math.Max(ServicePointManager.DefaultConnectionLimit, 16);
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
            }
        }

        public void Start(Action done)
        {
            // A thread of its own: Mono's WebRequest waits on thread-pool work, so transfers that each held a pool
            // thread while waiting (a window loading a score of pictures) could starve the pool and stall every request.
            new Thread(() =>
            {
                try
                {
                    Run();
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                }
                done();
            }) { IsBackground = true, Name = "HttpTransfer" }.Start();
        }

        public void Abort()
        {
            m_Aborted = true;
            try
            {
                m_Request?.Abort();
            }
            catch (Exception)
            {
            }
        }

        void Fail(string error)
        {
            NetworkError = true;
            Error = m_Aborted ? "Request aborted" : error;
        }

        void Run()
        {
            if (Url != null && Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                var p = Uri.UnescapeDataString(Url.Substring(5)).TrimStart('/');
                var path = p.Length > 1 && p[1] == ':' ? p : "/" + p;
                if (!File.Exists(path))
                {
                    Fail("Cannot connect to destination host");
                    return;
                }
                Data = File.ReadAllBytes(path);
                Received = Data.Length;
                ResponseCode = 200;
                Progress = 1f;
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(Url, UriKind.Absolute, out uri))
            {
                Fail("Cannot resolve destination host");
                return;
            }
            var request = WebRequest.Create(uri);
            m_Request = request;
            if (m_Aborted)
            {
                Fail("Request aborted");
                return;
            }
            request.Method = Method;
            if (TimeoutSeconds > 0) request.Timeout = TimeoutSeconds * 1000;
            var http = request as HttpWebRequest;
            if (http != null)
            {
                http.AllowAutoRedirect = true;
                http.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                if (TimeoutSeconds > 0) http.ReadWriteTimeout = TimeoutSeconds * 1000;
                // Every request in this stub carries this fixed user agent unless a User-Agent
                // header replaces it. Unity's player builds its user agent from the engine that is
                // running.
                http.UserAgent = "UnityPlayer/2019.4 (UnityWebRequest/1.0, libcurl/7.52.0-DEV)";
            }
            foreach (var h in Headers) SetHeader(request, h.Key, h.Value);
            if (ContentType != null && !Headers.ContainsKey("Content-Type")) request.ContentType = ContentType;
            if (Body != null && Method != "GET" && Method != "HEAD")
            {
                request.ContentLength = Body.Length;
                using (var s = request.GetRequestStream()) s.Write(Body, 0, Body.Length);
            }
            WebResponse response;
            try
            {
                response = request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    Fail(Describe(e));
                    return;
                }
                response = e.Response;
            }
            using (response)
            {
                var httpResponse = response as HttpWebResponse;
                ResponseCode = httpResponse != null ? (long)httpResponse.StatusCode : 200;
                foreach (string key in response.Headers.AllKeys) ResponseHeaders[key] = response.Headers[key];
                long length = response.ContentLength;
                var buffer = new MemoryStream();
                try
                {
                    using (var stream = response.GetResponseStream())
                    {
                        var chunk = new byte[16384];
                        int n;
                        while (stream != null && (n = stream.Read(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            Received = buffer.Length;
                            if (length > 0) Progress = Math.Min(1f, (float)buffer.Length / length);
                        }
                    }
                }
                catch (Exception e)
                {
                    var we = e as WebException;
                    Fail(we != null ? Describe(we) : e.Message);
                    return;
                }
                Data = buffer.ToArray();
                Progress = 1f;
                if (ResponseCode >= 400 && httpResponse != null)
                    Error = "HTTP/" + httpResponse.ProtocolVersion + " " + ResponseCode + " " + httpResponse.StatusDescription;
            }
        }

        static string Describe(WebException e)
        {
            switch (e.Status)
            {
                case WebExceptionStatus.NameResolutionFailure:
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    return "Cannot resolve destination host";
                case WebExceptionStatus.ConnectFailure:
                    return "Cannot connect to destination host";
                case WebExceptionStatus.Timeout:
                    return "Request timeout";
                case WebExceptionStatus.RequestCanceled:
                    return "Request aborted";
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    return "Unable to complete SSL connection";
                default:
                    return e.Message;
            }
        }

        static void SetHeader(WebRequest request, string name, string value)
        {
            var http = request as HttpWebRequest;
            try
            {
                switch (name.ToLowerInvariant())
                {
                    case "content-type":
                        request.ContentType = value;
                        break;
                    case "content-length":
                        break;
                    case "user-agent":
                        if (http != null) http.UserAgent = value;
                        break;
                    case "accept":
                        if (http != null) http.Accept = value;
                        break;
                    case "referer":
                        if (http != null) http.Referer = value;
                        break;
                    case "host":
                        if (http != null) http.Host = value;
                        break;
                    case "connection":
                        if (http != null) http.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase);
                        break;
                    case "if-modified-since":
                        if (http != null) http.IfModifiedSince = DateTime.Parse(value);
                        break;
                    default:
                        request.Headers[name] = value;
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not set request header " + name + ": " + e.Message);
            }
        }
    }
}
