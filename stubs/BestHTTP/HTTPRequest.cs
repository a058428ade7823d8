// Stand-in for the missing core of BestHTTP (HTTPRequest, HTTPResponse, HTTPManager, HTTPProxy and their enums):
// sends real HTTP through the Unity stand-in's HttpTransfer (System.Net) on a worker thread and calls the
// request's callback on the main thread during a frame. Compiled into Assembly-CSharp beside src/BestHTTP.
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP.Forms;
using UnityEngine.StandIn;

namespace BestHTTP
{
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge, Options }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public sealed class HTTPProxy
    {
        public Uri Address { get; private set; }
        public HTTPProxy(Uri address) { Address = address; }
    }

    public static class HTTPManager
    {
        /// <summary>
        /// Only stored: Send never reads it, so every transfer goes direct, whereas BestHTTP sends
        /// requests through the proxy set here.
        /// </summary>
        public static HTTPProxy Proxy { get; set; }
        public static void Setup() { }
    }

    public sealed class HTTPRequest
    {
        readonly OnRequestFinishedDelegate m_Callback;
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        HTTPFormBase m_Form;
        HttpTransfer m_Transfer;

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public byte[] RawData { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Never read in this stub, whereas BestHTTP switches such a request to its own
        /// BouncyCastle TLS layer.
        /// </summary>
        public bool UseAlternateSSL { get; set; }
        /// <summary>
        /// Never read in this stub. The whole body is downloaded first and only then split by
        /// GetStreamedFragments, whereas BestHTTP hands out fragments during the download.
        /// </summary>
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = method;
            m_Callback = callback;
        }

        public HTTPRequest SetForm(HTTPFormBase form)
        {
            m_Form = form;
            return this;
        }

        public void SetHeader(string name, string value) { m_Headers[name] = value; }

        public void SetRangeHeader(int firstBytePos) { SetHeader("Range", "bytes=" + firstBytePos + "-"); }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            var t = m_Transfer = new HttpTransfer
            {
                Url = Uri.AbsoluteUri,
                Method = MethodType.ToString().ToUpperInvariant(),
                TimeoutSeconds = (int)Timeout.TotalSeconds
            };
            foreach (var h in m_Headers) t.Headers[h.Key] = h.Value;
            if (m_Form != null && !m_Form.IsEmpty)
            {
                t.Body = m_Form.GetData();
                t.ContentType = m_Form.ContentType;
            }
            else if (RawData != null)
            {
                t.Body = RawData;
                string type;
                t.ContentType = m_Headers.TryGetValue("Content-Type", out type) ? type : "application/octet-stream";
            }
            t.Start(() => Engine.Post(Finish));
            return this;
        }

        void Finish()
        {
            if (State != HTTPRequestStates.Processing) return;
            var t = m_Transfer;
            if (t.NetworkError)
            {
                State = t.Error != null && t.Error.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0 ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                Exception = new Exception(t.Error);
            }
            else
            {
                State = HTTPRequestStates.Finished;
                Response = new HTTPResponse((int)t.ResponseCode, t.Data, t.ResponseHeaders, StreamFragmentSize);
                // Reports progress once, with the full length as both counts, where BestHTTP
                // reports repeatedly as the bytes arrive.
                OnProgress?.Invoke(this, t.Data.Length, t.Data.Length);
            }
            m_Callback?.Invoke(this, Response);
        }

        public void Abort()
        {
            if (State != HTTPRequestStates.Processing) return;
            m_Transfer.Abort();
            State = HTTPRequestStates.Aborted;
            m_Callback?.Invoke(this, null);
        }
    }

    public sealed class HTTPResponse
    {
        readonly Dictionary<string, string> m_Headers;
        readonly int m_FragmentSize;
        bool m_FragmentsTaken;

        internal HTTPResponse(int statusCode, byte[] data, Dictionary<string, string> headers, int fragmentSize)
        {
            StatusCode = statusCode;
            Data = data;
            m_Headers = headers;
            m_FragmentSize = Math.Max(1, fragmentSize);
            // A made-up text, where BestHTTP keeps the reason phrase from the server's status
            // line.
            Message = statusCode >= 200 && statusCode < 300 ? "OK" : "HTTP " + statusCode;
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300 || StatusCode == 304; } }

        /// <summary>A streamed download is handed over whole, in fragments, in one go.</summary>
        public bool IsStreamingFinished { get { return true; } }

        public List<byte[]> GetStreamedFragments()
        {
            if (m_FragmentsTaken) return null;
            m_FragmentsTaken = true;
            var list = new List<byte[]>();
            for (int i = 0; i < Data.Length; i += m_FragmentSize)
            {
                var part = new byte[Math.Min(m_FragmentSize, Data.Length - i)];
                Buffer.BlockCopy(Data, i, part, 0, part.Length);
                list.Add(part);
            }
            return list;
        }

        public string GetFirstHeaderValue(string name)
        {
            string value;
            return m_Headers.TryGetValue(name, out value) ? value : null;
        }
    }
}

namespace BestHTTP.Forms
{
    public class HTTPFormBase
    {
        protected readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public bool IsEmpty { get { return m_Fields.Count == 0; } }

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public virtual string ContentType { get { return "application/x-www-form-urlencoded"; } }

        public virtual byte[] GetData() { return new byte[0]; }
    }

    public sealed class HTTPUrlEncodedForm : HTTPFormBase
    {
        public override byte[] GetData()
        {
            var sb = new StringBuilder();
            foreach (var f in m_Fields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
}
