/*
 * Holds the base URLs of the services the client talks to and two display flags, all read from one
 * gameconfig XML file. Init loads the packaged file and ReInit a file at a path the caller gives.
 * Both go through Load, which gets the bytes through ReadFileByBytes (a local file, or otherwise a
 * WWW request), parses them with ReadXMLFile and copies attributes of children of the gameconfig
 * root into fields. The properties only expose those fields, so until a load has run they hold
 * empty strings, or the built-in hosts for the two optional URLs. Log prints only when the showLog
 * flag is on.
 */
using UnityEngine;
using System;
using System.Xml;
using System.IO;
using Object = UnityEngine.Object;
using System.Text;

namespace Client
{
    public class GameConfig : TSingleton<GameConfig>
	{
        /// <summary>
        /// Fields start empty so the properties return a non-null string before any load.
        /// </summary>
        private string m_BaseUrl_ = string.Empty;
        private string m_AppleInnerBaseUrl = string.Empty;
        private string m_ServerBaeUrl = string.Empty;
        private string m_H5BaseUrl = string.Empty;
        private string m_VideoBaseUrl = string.Empty;
        private string m_certificate = string.Empty;
        private string m_showLog = string.Empty;
		private string m_ShowBundleVersion = string.Empty;
        /// <summary>
        /// These defaults are kept unless the file has the optional wxurl or dotlogurl element.
        /// </summary>
        private string m_WxBaseUrl = "https://mp.weixin.qq.com";
        private string m_DotLogBaseUrl = "https://analytics.example";

        /// <summary>
        /// The host of the WeChat QR-code images (optional element wxurl).
        /// </summary>
        public string WxBaseUrl
        {
            get { return m_WxBaseUrl; }
            set { m_WxBaseUrl = value; }
        }

        /// <summary>
        /// The host of the analytics dot-log (optional element dotlogurl).
        /// </summary>
        public string DotLogBaseUrl
        {
            get { return m_DotLogBaseUrl; }
            set { m_DotLogBaseUrl = value; }
        }

        /// <summary>
        /// Read-only: only Load sets the CDN URL, and the same holds for the video URL.
        /// </summary>
        public string DownLoadCDNURL
        {
            get { return m_BaseUrl_; }
        }

        public string AppleInnerBaseUrl
        {
            get { return m_AppleInnerBaseUrl; }
            set { m_AppleInnerBaseUrl = value; }
        }

        public string ServerInterFaceBaseURL
        {
            get { return m_ServerBaeUrl; }
            set { m_ServerBaeUrl = value; }
        }

        private string m_CodeBoxInterfaceBaseUrl;
        public string CodeBoxInterfaceBaseUrl
        {
            get { return m_CodeBoxInterfaceBaseUrl; }
            set { m_CodeBoxInterfaceBaseUrl = value; }
        }

        private string m_CodeBox2InterfaceBaseUrl;
        public string CodeBox2InterfaceBaseUrl
        {
            get { return m_CodeBox2InterfaceBaseUrl; }
            set { m_CodeBox2InterfaceBaseUrl = value; }
        }

        public string H5InterFaceBaseURL
        {
            get { return m_H5BaseUrl; }
            set { m_H5BaseUrl = value; }
        }

        public string VideoBaseURL
        {
            get { return m_VideoBaseUrl; }
        }

        public string CertificateName
        {
            get { return m_certificate; }
            set { m_certificate = value; }
        }

        private const string StreamingAssetsName = "StreamingAssets";

        private static string GameConfigFile
        {
            // The packaged file is the game config WWW path joined with the base config name from
            // Global.
            get { return PathUtils.CombinePath(new string[] { PathUtils.GameConfigWWWPath, Global.strBaseConfigName }); }
        }

        internal GameConfig()
        { 
        }
 
        public void Init()        
        {
            Load(GameConfigFile);
        }

        /// <summary>
        /// The host shell's start names its method package; every package reads the same file.
        /// </summary>
        public void Init(string methodName)
        {
            Init();
        }

        public void ReInit(string localPath)
        {
            // Reloading overwrites every field the new file sets; wxurl and dotlogurl, when
            // missing from it, keep the values already held, not the defaults.
            Load(localPath);
        }

        private bool Load(string pathConfig)
        {
            // Required elements are read without null checks. If one is missing, its GetAttribute
            // call throws, the catch logs it, and every field after it keeps its previous value;
            // Load returns true either way.
            try
            {
                // SelectSingleNode on the document finds the root element named gameconfig; each
                // element below is looked up as its direct child.
                XmlNode configNode = ReadXMLFile(pathConfig).SelectSingleNode("gameconfig");
                
                XmlElement elNodeUpdate = configNode.SelectSingleNode("cdnurl") as XmlElement;
                m_BaseUrl_ = elNodeUpdate.GetAttribute("baseurl");
                LogManager.Log("CDNBaseUrl " + m_BaseUrl_);

                XmlElement elNodeServer = configNode.SelectSingleNode("serverurl") as XmlElement;
                m_ServerBaeUrl = elNodeServer.GetAttribute("baseurl");
                LogManager.Log("ServerBaseUrl " + m_ServerBaeUrl);

                XmlElement codeBoxNode = configNode.SelectSingleNode("codeboxurl") as XmlElement;
                m_CodeBoxInterfaceBaseUrl = codeBoxNode.GetAttribute("baseurl");
                LogManager.Log("CodeBoxInterfaceBaseUrl " + m_CodeBoxInterfaceBaseUrl);

                XmlElement codeBox2Node = configNode.SelectSingleNode("codebox2url") as XmlElement;
                m_CodeBox2InterfaceBaseUrl = codeBox2Node.GetAttribute("baseurl");
                LogManager.Log("CodeBox2InterfaceBaseUrl " + m_CodeBox2InterfaceBaseUrl);

                XmlElement appleInnerNode = configNode.SelectSingleNode("appleinnerurl") as XmlElement;
                m_AppleInnerBaseUrl = appleInnerNode.GetAttribute("baseurl");
                LogManager.Log("AppleInnerBaseUrl " + m_AppleInnerBaseUrl);

                XmlElement h5URLNode = configNode.SelectSingleNode("h5url") as XmlElement;
                m_H5BaseUrl = h5URLNode.GetAttribute("baseurl");

                XmlElement certificateNode = configNode.SelectSingleNode("certificate") as XmlElement;
                if(certificateNode != null)
                   m_certificate = certificateNode.GetAttribute("name");
                else
                   m_certificate = "public_key.der";

                XmlElement videoServerNode = configNode.SelectSingleNode("videoServerUrl") as XmlElement;
                m_VideoBaseUrl = videoServerNode.GetAttribute("baseurl");

                XmlElement showLogNode = configNode.SelectSingleNode("showLog") as XmlElement;
                m_showLog = showLogNode.GetAttribute("code");

                XmlElement showBundleVersionNode = configNode.SelectSingleNode("showBundleVersion") as XmlElement;
                // Optional: a missing element clears the code, so isShowBundleVersion turns false.
                m_ShowBundleVersion = showBundleVersionNode != null ? showBundleVersionNode.GetAttribute("code") : string.Empty;

                // Both are optional; without them the QR code and the dot-log keep their own hosts.
                XmlElement wxNode = configNode.SelectSingleNode("wxurl") as XmlElement;
                if (wxNode != null)
                    m_WxBaseUrl = wxNode.GetAttribute("baseurl");
                XmlElement dotLogNode = configNode.SelectSingleNode("dotlogurl") as XmlElement;
                if (dotLogNode != null)
                    m_DotLogBaseUrl = dotLogNode.GetAttribute("baseurl");
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }

            return true;
        }

        private static void InternalCopyTo(Stream source, Stream destination, long bufferSize)
        {
            // The buffer is as large as the whole file, so one Read can copy it all; a zero-length
            // file gives a zero-length buffer, Read returns 0 and nothing is copied.
            byte[] buffer = new byte[bufferSize];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        private static MemoryStream ReadFileByBytes(string name)
        {
            string path = name;
            // A path that exists on disk is read directly; any other path is handed to WWW as a
            // URL.
            if (File.Exists(path))
            {
                using (FileStream fileStream = File.OpenRead(path))
                {
                    if (fileStream == null)
                    {
                        return null;
                    }
                    MemoryStream memoryStream = new MemoryStream();
                    InternalCopyTo(fileStream, memoryStream, fileStream.Length);
                    // Rewound so the XML reader starts from the first byte.
                    memoryStream.Position = 0L;
                    fileStream.Close();
                    fileStream.Dispose();
                    return memoryStream;
                }
            }
            else
            {
                WWW letMe = new WWW(path);
                // Spins on the calling thread without yielding until the request finishes; an
                // error ends the wait early with null, and a finished request with no bytes also
                // gives null.
                while (!letMe.isDone)
                {
                    if (null != letMe.error)
                    {
                        return null;
                    }
                }
                if (letMe.bytesDownloaded <= 0)
                {
					return null;
                }
                return new MemoryStream(letMe.bytes);
            }
        }

        private static XmlDocument ReadXMLFile(string name)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // When ReadFileByBytes returns null, setting Position throws a NullReferenceException,
            // which reaches Load's catch.
            using (MemoryStream memoryStream = ReadFileByBytes(name))
            {
                memoryStream.Position = 0L;
                xmlDocument.Load(memoryStream);
                memoryStream.Close();
                memoryStream.Dispose();
                return xmlDocument;
            }
        }

        private static string StreamingAssetsWWWPath
        {
            get { return Application.dataPath + Path.DirectorySeparatorChar + StreamingAssetsName + Path.DirectorySeparatorChar; }
        }

        /// <summary>
        /// 合并相对路径
        /// </summary>
        /// <param name="paths">路径数组</param>
        /// <returns>合并后的路径</returns>
        public static string CombinePath(params string[] paths)
        {
            if (paths.Length == 0)
            {
                return string.Empty;
            }
            // Backslashes become slashes. The first part gets a trailing slash, each later part
            // loses one leading slash, and middle parts end with exactly one slash. For example
            // ("a\b", "/c/", "d.xml") builds "a/b/" + "c/" + "d.xml" = "a/b/c/d.xml"; the last
            // part keeps any trailing slash it has.
            string first = paths[0].Replace("\\", "/");
            StringBuilder stringBuilder = new StringBuilder();
            string separator = "/";
            if (!first.EndsWith(separator))
            {
                first += separator;
            }
            stringBuilder.Append(first);
            for (int i = 1; i < paths.Length; i++)
            {
                string part = paths[i].Replace("\\", "/");
                if (part.StartsWith("/"))
                {
                    part = part.Substring(1);
                }
                if (i != paths.Length - 1)
                {
                    if (part.EndsWith("/"))
                    {
                        part = part.Substring(0, part.Length - 1) + separator;
                    }
                    else
                    {
                        part += separator;
                    }
                }
                stringBuilder.Append(part);
            }
            return stringBuilder.ToString();
        }

        public bool IsShowLog
        {
            get
            {
                // Only the exact code "1" turns logging on; an empty code, or "true", leaves it
                // off.
                return (m_showLog == "1");
            }
        }
        
        public bool isShowBundleVersion
        {
			get{
				// Same exact-match rule as IsShowLog, applied to the showBundleVersion code.
				return string.Equals(m_ShowBundleVersion,"1");
			}
        }

        public void Log(string content)
        {
            // Messages reach LogManager only while IsShowLog is true.
            if (IsShowLog == true)
            {
                LogManager.Log(content);
            }
        }
	}
}
