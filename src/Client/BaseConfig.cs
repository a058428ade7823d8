using System;
using System.Collections.Generic;
using System.Security;
using Mono.Xml;

namespace Client
{
    /// <summary>
    /// 配置表基类
    /// An XML table in the config folder: every child element of the root is one row, whose "id"
    /// attribute is its key and whose other attributes the subclass reads in OnLoad with Parse.
    /// The file is read when the Singleton is first used. A missing or broken file is logged and
    /// leaves the rows read before the fault.
    /// </summary>
    public abstract class BaseConfig<TConfig, TData> : TSingleton<TConfig> where TData : BaseConfigData, new()
    {
        protected Dictionary<int, TData> m_Table = new Dictionary<int, TData>();

        protected BaseConfig()
        {
            Load(PathUtils.CombinePath(PathUtils.GameConfigWWWPath, m_ConfigName));
        }

        /// <summary>
        /// 配置文件名，如 "cmd.xml"
        /// </summary>
        protected abstract string m_ConfigName { get; }

        /// <summary>
        /// 解析一条数据; id is already set
        /// </summary>
        protected abstract void OnLoad(TData data, SecurityElement node);

        private void Load(string pathConfig)
        {
            try
            {
                SecurityParser parser = new SecurityParser();
                parser.LoadXml(FileUtils.ReadAllText(pathConfig));
                // A table with no rows has no children at all.
                if (parser.ToXml().Children == null)
                {
                    return;
                }
                foreach (SecurityElement node in parser.ToXml().Children)
                {
                    TData data = new TData();
                    Parse(node, "id", ref data.id);
                    OnLoad(data, node);
                    // A repeated id throws and stops loading the rest of the rows.
                    m_Table.Add(data.id, data);
                }
            }
            catch (Exception e)
            {
                LogManager.LogError(StringUtils.LinkText("load config error: ", pathConfig));
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// null when no row has this id
        /// </summary>
        public TData GetData(int id)
        {
            TData data;
            m_Table.TryGetValue(id, out data);
            return data;
        }

        #region Parse
        // Each Parse leaves the value as it was when the attribute is missing.

        protected void Parse(SecurityElement node, string attr, ref int value)
        {
            string text = node.Attribute(attr);
            if (text != null)
            {
                value = StringUtils.StringToInt(text);
            }
        }

        protected void Parse(SecurityElement node, string attr, ref float value)
        {
            string text = node.Attribute(attr);
            if (text != null)
            {
                value = StringUtils.StringToFloat(text);
            }
        }

        protected void Parse(SecurityElement node, string attr, ref bool value)
        {
            string text = node.Attribute(attr);
            if (text != null)
            {
                value = StringUtils.StringToBool(text);
            }
        }

        protected void Parse(SecurityElement node, string attr, ref string value)
        {
            string text = node.Attribute(attr);
            if (text != null)
            {
                value = text;
            }
        }

        /// <summary>
        /// A comma separated list of numbers, e.g. "10001,10002"; an empty attribute gives an empty
        /// list.
        /// </summary>
        protected void Parse(SecurityElement node, string attr, ref List<int> value)
        {
            string text = node.Attribute(attr);
            if (text == null)
            {
                return;
            }
            value = new List<int>();
            foreach (string item in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                value.Add(StringUtils.StringToInt(item));
            }
        }
        #endregion
    }
}
