// Stand-in for the game's own server: the hot-fix files that GamePrepare downloads (GET, relative to the resource URL
// the native host gives):
//   /{method}/{clientVersion}/method/{platform}/methodversion.xml      <root><version methodVersion="N"/></root>
//   /{method}/{clientVersion}/method/{platform}/{N}/{method}.bytes     the method file of version N
// The version file says "1" unless a test sets its text. The real method files (encrypted hot-fix code) are not in the
// files, so none is served (404) unless a test provides one with SetMethodFile.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace GameServer
{
    public partial class Server
    {
        public const string DefaultMethodVersionFile = "<root><version methodVersion=\"1\"/></root>";

        string m_MethodVersionFile = DefaultMethodVersionFile;
        readonly Dictionary<string, byte[]> m_MethodFiles = new Dictionary<string, byte[]>();

        /// <summary>Answers a GET of a hot-fix file; false when the path is none (other content is served as before).</summary>
        bool ServeMethodFile(HttpListenerContext context, string path)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length < 5 || parts[2] != "method")
            {
                return false;
            }
            byte[] body = null;
            lock (m_Lock)
            {
                if (parts.Length == 5 && parts[4] == "methodversion.xml")
                {
                    body = m_MethodVersionFile == null ? null : Encoding.UTF8.GetBytes(m_MethodVersionFile);
                }
                else if (parts.Length == 6 && parts[5] == parts[0] + ".bytes")
                {
                    m_MethodFiles.TryGetValue(parts[4], out body);
                }
                else
                {
                    return false;
                }
            }
            if (body == null)
            {
                Reply(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
            else
            {
                Reply(context.Response, 200, path.EndsWith(".xml") ? "text/xml; charset=utf-8" : "application/octet-stream", body);
            }
            return true;
        }

        #region Test-only setters (hot-fix files)

        /// <summary>The text of methodversion.xml, as it is (a test may give a bad one); null answers 404.</summary>
        public void SetMethodVersionFile(string text)
        {
            lock (m_Lock)
            {
                m_MethodVersionFile = text;
            }
        }

        /// <summary>The method file of a version (served for any method name); null takes it away.</summary>
        public void SetMethodFile(string version, byte[] bytes)
        {
            lock (m_Lock)
            {
                if (bytes == null)
                {
                    m_MethodFiles.Remove(version);
                }
                else
                {
                    m_MethodFiles[version] = bytes;
                }
            }
        }

        #endregion
    }
}
