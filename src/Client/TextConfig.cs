/*
 * Loads text strings and dialog definitions from two XML files into a singleton and serves them by
 * numeric id, by key string or by enum member name. Init reads each file once. For every child
 * element it builds a record, maps the element's enum attribute to its id in an index, and stores
 * the record by id in a table. Lookups test the index first, so a missing id or key gives an empty
 * string, null or -1 rather than an exception, and before Init every lookup misses.
 */
using System;
using System.Collections.Generic;
using Mono.Xml;
using Object = System.Object;
using System.Security;

namespace Client
{
    public class TextConfig : TSingleton<TextConfig>
    {
        /// <summary>
        /// id is the numeric key and enumType the string key, both taken from XML attributes.
        /// </summary>
        public class ConfigEnumBase
        {
            public int id;
            public string enumType;

            public int GetId()
            {
                return id;
            }
        }

        public class TextInfo : ConfigEnumBase
        {
            public string str;
        }

        public class Dialog : ConfigEnumBase
        {
            public int buttonType;
            public string title;
            public string content;
            public string confirm;
            public string cancel;
            public int clicktoback;

        }

        /// <summary>
        /// Set before the files are read, so later Init calls return at once.
        /// </summary>
        private bool isload = false;

        private string textinfoPath
        {
            get { return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "textinfo.xml"); }
        }

        private string dialogPath
        {
            get { return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "dialog.xml"); }
        }

        Dictionary<string, int> m_TextInfoIndex = new Dictionary<string, int>();
        Dictionary<int, TextInfo> m_TextInfoTable = new Dictionary<int, TextInfo>();

        Dictionary<string, int> m_DialogIndex = new Dictionary<string, int>();
        Dictionary<int, Dialog> m_DialogTable = new Dictionary<int, Dialog>();

        private TextConfig()
        {
        }

        public void Init()
        {
            if (isload == false)
            {
                isload = true;
                LoadTextInfo(textinfoPath);
                LoadDialog(dialogPath);
            }
        }

        public string GetTargetStr(string str)
        {
            // Turns the file's markers into rich text and layout characters: "#$b$#" becomes
            // "<b>", every space becomes a non-breaking space, and a literal backslash-n becomes a
            // newline.
            return str.Replace("#$", "<").Replace("$#", ">").Replace(" ", "\u00a0").Replace("\\n", "\n");
        }

        void LoadTextInfo(string pathConfig)
        {
            string path = pathConfig;
            SecurityParser parser = new SecurityParser();
            string fileStr = FileUtils.ReadAllText(path);
            parser.LoadXml(fileStr);
            foreach (SecurityElement node in parser.ToXml().Children)
            {
                TextInfo info = new TextInfo();
                info.id = StringUtils.StringToInt(node.Attribute("id"));

                string enumStr = node.Attribute("enum");

                info.enumType = enumStr;

                info.str = GetTargetStr(node.Attribute("str"));

                // Dictionary.Add throws on a repeated enum string or id, so each must be unique
                // within the file.
                m_TextInfoIndex.Add(enumStr, info.id);
                m_TextInfoTable.Add(info.id, info);

                
            }
        }

        void LoadDialog(string pathConfig)
        {
            string path = pathConfig;
            SecurityParser parser = new SecurityParser();
            string fileStr = FileUtils.ReadAllText(path);
            parser.LoadXml(fileStr);

            foreach (SecurityElement node in parser.ToXml().Children)
            {
                Dialog info = new Dialog();

                string enumStr = node.Attribute("enum");
                info.id = StringUtils.StringToInt(node.Attribute("id"));
                info.enumType = enumStr;


                // buttontype and clicktoback are parsed as integers. Title, confirm and cancel are
                // stored as read, and only content goes through marker replacement.
                info.buttonType = StringUtils.StringToInt(node.Attribute("buttontype"));
                info.title = (node.Attribute("title"));
                info.content = GetTargetStr(node.Attribute("content"));
                info.confirm = node.Attribute("confirm");
                info.cancel = node.Attribute("cancel");
                info.clicktoback = StringUtils.StringToInt(node.Attribute("clicktoback"));


                m_DialogIndex.Add(enumStr, info.id);
                m_DialogTable.Add(info.id, info);
            }
        }

        static public string GetString(int id)
        {
            // An id counts as present when some key in the index maps to it; this check scans
            // every index entry.
            if (Singleton.m_TextInfoIndex.ContainsValue(id))
            {
                return Singleton.m_TextInfoTable[id].str;
            }

            return string.Empty;

        }

        static public string GetString(int id, params object[] param)
        {
            string str = GetString(id);
            // Null or empty arguments return the raw text. The string and enum overloads below
            // skip formatting only when the arguments are null.
            if (param == null || param.Length == 0)
            {
                return str;
            }
            else
            {
                return StringUtils.FormatString(str, param);
            }
        }

        static public string GetString(string key)
        {
            if (Singleton.m_TextInfoIndex.ContainsKey(key))
            {
                return Singleton.m_TextInfoTable[(Singleton.m_TextInfoIndex[key])].str;
            }
            return string.Empty;
        }

        static public string GetString(string key, params object[] param)
        {
            string str = GetString(key);
            if (param == null)
            {
                return str;
            }
            else
            {
                return StringUtils.FormatString(str, param);
            }
        }

        static public string GetString(TEXT_TYPE textInfo)
        {
            // The enum member's name is the key, so it must match the element's enum attribute
            // exactly.
            return GetString(textInfo.ToString());
        }

        static public string GetString(TEXT_TYPE textInfo, params object[] param)
        {
            string str = GetString(textInfo);
            if (param == null)
            {
                return str;
            }
            else
            {
                return StringUtils.FormatString(str, param);
            }
        }

        static public int GetDialogId(DIALOG_TYPE dialogType)
        {
            return GetDialogId(dialogType.ToString());
        }

        static public int GetDialogId(string key)
        {
            if (Singleton.m_DialogIndex.ContainsKey(key))
            {
                return Singleton.m_DialogIndex[key];
            }

            // An unknown key gives -1.
            return -1;
        }

        static public Dialog GetDialog(int id)
        {
            // Uses the same presence test as GetString(int): the id must appear as a value in the
            // dialog index.
            if (Singleton.m_DialogIndex.ContainsValue(id))
            {
                return Singleton.m_DialogTable[id];
            }

            return null;
        }

        static public Dialog GetDialog(string key)
        {
            if (Singleton.m_DialogIndex.ContainsKey(key))
            {
                return Singleton.m_DialogTable[(Singleton.m_DialogIndex[key])];
            }

            return null;
        }

        static public Dialog GetDialog(DIALOG_TYPE dialogType)
        {
            return GetDialog(dialogType.ToString());
        }

    }
}
