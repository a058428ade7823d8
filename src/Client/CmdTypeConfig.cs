#region Header
/**
 * 名称：CmdTypeConfig
 * 日期：2015.8.21
 * 描述: 指令大类型配置
 **/
#endregion

using System.Collections.Generic;
using System.Security;

namespace Client
{
    public class CmdTypeData : BaseConfigData
    {
        public int type;
        public int order;
        public int typeName;
        public bool havePoint;
        public string pointColor;
        public string lockBgColor;
        public string serializeFullName;
    }

    public class CmdTypeConfig : BaseConfig<CmdTypeConfig, CmdTypeData>
    {
        /// <summary>
        /// Entries in the order OnLoad receives them, kept beside the base table so GetDatas can
        /// return a list; stays null until the first entry is loaded.
        /// </summary>
        private List<CmdTypeData> m_List;

        private CmdTypeConfig() : base()
        {
        }

        protected override string m_ConfigName
        {
            get
            {
                return "cmdtype.xml";
            }
        }

        protected override void OnLoad(CmdTypeData data, SecurityElement node)
        {
            Parse(node, "type", ref data.type);
            Parse(node, "order", ref data.order);
            Parse(node, "typeName", ref data.typeName);
            Parse(node, "havePoint", ref data.havePoint);
            Parse(node, "pointColor", ref data.pointColor);
            Parse(node, "lockBgColor", ref data.lockBgColor);
            Parse(node, "serializeFullName", ref data.serializeFullName);
            // Created lazily, so GetDatas returns null, and GetDataByType throws, when no entry
            // has been loaded.
            if (m_List == null)
            {
                m_List = new List<CmdTypeData>();
            }
            m_List.Add(data);
        }

        /// <summary>
        /// 数据列表
        /// </summary>
        public List<CmdTypeData> GetDatas()
        {
            // Returns the stored list itself, not a copy, so changes made by callers show in later
            // calls.
            return m_List;
        }

        /// <summary>
        /// 根据type值获取
        /// </summary>
        public CmdTypeData GetDataByType(int type)
        {
            // The first entry with that type in load order, or null when none matches.
            return m_List.Find(item => item.type == type);
        }
    }
}
