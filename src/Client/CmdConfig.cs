#region Header
/**
 * 名称：CmdConfig
 * 日期：2015.8.21
 * 描述: 指令配置
 **/
#endregion

using System.Collections.Generic;
using System.Security;

namespace Client
{
    /// <summary>
    /// Read-only lookup over command entries; OnLoad fills each entry's fields from the attributes
    /// of its XML node.
    /// </summary>
    public class CmdConfig : BaseConfig<CmdConfig, CmdData>
    {
        private CmdConfig() : base()
        {
        }

        protected override string m_ConfigName
        {
            get
            {
                return "cmd.xml";
            }
        }

        /// <summary>
        /// 解析一条数据
        /// </summary>
        protected override void OnLoad(CmdData data, SecurityElement node)
        {
            Parse(node, "type", ref data.type);
            Parse(node, "viewPath", ref data.viewPath);
            Parse(node, "cmdPath", ref data.cmdPath);
            Parse(node, "playerFilter", ref data.playerFilter);
        }

        /// <summary>
        /// 根据类型筛选数据
        /// param type, 0表示所有
        /// </summary>
        public List<CmdData> GetDatasByType(int type)
        {
            // A new list is built on each call, so callers may change it; it is empty when nothing
            // matches.
            List<CmdData> results = new List<CmdData>();
            foreach (CmdData pair in m_Table.Values)
            {
                // A type of 0 matches every entry: type 0 returns all of them, while type 3
                // returns only entries whose type is 3, in m_Table.Values order.
                if (pair.type == type || type == 0)
                {
                    results.Add(pair);
                }
            }
            return results;
        }
    }
}
