// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP on a background thread (StandIn.HttpTransfer); as in
// Unity, isDone turns true from that thread, so scripts may poll it in a loop as well as yield on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpTransfer m_Transfer;
        volatile bool m_Done;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Transfer = new HttpTransfer { Url = url, Method = postData != null ? "POST" : "GET", Body = postData };
            if (postData != null) m_Transfer.ContentType = "application/x-www-form-urlencoded";
            if (headers != null) foreach (var h in headers) m_Transfer.Headers[h.Key] = h.Value;
            m_Transfer.Start(() => m_Done = true);
        }

        public string url { get; private set; }

        public bool isDone { get { return m_Done; } }

        public override bool keepWaiting { get { return !m_Done; } }

        public float progress { get { return m_Done ? 1f : m_Transfer.Progress; } }

        public int bytesDownloaded { get { return m_Done ? m_Transfer.Data.Length : (int)m_Transfer.Received; } }

        /// <summary>Null on success; "404 Not Found" style for HTTP errors; the network error otherwise.</summary>
        public string error
        {
            get
            {
                if (!m_Done) return null;
                if (m_Transfer.NetworkError) return m_Transfer.Error;
                return m_Transfer.ResponseCode >= 400 && m_Transfer.Error != null ? m_Transfer.Error.Substring(m_Transfer.Error.IndexOf(' ') + 1) : null;
            }
        }

        public byte[] bytes { get { return m_Done ? m_Transfer.Data : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_Done) return "";
                var s = Encoding.UTF8.GetString(m_Transfer.Data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_Done ? new Dictionary<string, string>(m_Transfer.ResponseHeaders) : new Dictionary<string, string>(); }
        }

        /// <summary>A texture of the image's size (from its header); a new one on each read, as in Unity.</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public AudioClip GetAudioClip() { return GetAudioClip(true, false); }

        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }

        /// <summary>A clip whose length is read from the downloaded WAV/OGG/MP3; null before the download is done.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            // The stream argument is not used in this stub, and nothing comes back until the
            // download has finished, whereas in Unity passing stream as true lets the clip start
            // playing before the download ends.
            if (!m_Done || m_Transfer.NetworkError) return null;
            return AudioClip.FromBytes(m_Transfer.Data, Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath));
        }

        public void Dispose()
        {
            if (!m_Done) m_Transfer.Abort();
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> m_FileNames = new List<string>(), m_Types = new List<string>();
        readonly string m_Boundary;
        bool m_ContainsFiles;

        public WWWForm()
        {
            var chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            var random = new System.Random();
            var b = new StringBuilder();
            for (int i = 0; i < 40; i++) b.Append(chars[random.Next(chars.Length)]);
            m_Boundary = b.ToString();
        }

        /// <summary>URL-encodes as Unity does: unreserved characters stay, spaces become '+', the rest %XX of UTF-8.</summary>
        internal static string Escape(string s)
        {
            var b = new StringBuilder();
            foreach (var by in Encoding.UTF8.GetBytes(s ?? ""))
            {
                char c = (char)by;
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '-' || c == '_' || c == '.' || c == '*') b.Append(c);
                else if (c == ' ') b.Append('+');
                else b.Append('%').Append(by.ToString("X2"));
            }
            return b.ToString();
        }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_ContainsFiles = true;
            bool png = contents != null && contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4e && contents[3] == 0x47;
            m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
            m_FileNames.Add(fileName ?? fieldName + (png ? ".png" : ".dat"));
            m_Types.Add(mimeType ?? (png ? "image/png" : "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", m_ContainsFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        /// <summary>multipart/form-data when binary data was added, else name=value pairs joined by '&'.</summary>
        public byte[] data
        {
            get
            {
                var body = new MemoryStream();
                Action<string> write = s =>
                {
                    var b = Encoding.UTF8.GetBytes(s);
                    body.Write(b, 0, b.Length);
                };
                if (!m_ContainsFiles)
                {
                    for (int i = 0; i < m_Fields.Count; i++)
                    {
                        if (i > 0) write("&");
                        write(Escape(m_Fields[i].Key) + "=" + Escape(Encoding.UTF8.GetString(m_Fields[i].Value)));
                    }
                    return body.ToArray();
                }
                for (int i = 0; i < m_Fields.Count; i++)
                {
                    write("--" + m_Boundary + "\r\n");
                    write("Content-Type: " + m_Types[i] + "\r\n");
                    write("Content-disposition: form-data; name=\"" + m_Fields[i].Key + "\"");
                    if (m_FileNames[i] != null) write("; filename=\"" + m_FileNames[i] + "\"");
                    write("\r\n\r\n");
                    body.Write(m_Fields[i].Value, 0, m_Fields[i].Value.Length);
                    write("\r\n");
                }
                write("--" + m_Boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }
}
