/*
 * Holds map tips read from maptip.xml through BaseConfig. Each tip has a section, a level, before
 * and next numbers, a player icon and text. OnLoad fills one tip per XML node, and
 * GetDataBySectionAndLevel scans for the first tip of a level whose before is negative.
 */
#region Header

using System.Security;

/**
 * 名称：MapTipData
 **/
#endregion

namespace Client
{
    public class MapTipData : BaseConfigData
    {
        public int section;
        public int level;
        public int before;
        public int next;
        public string playerIcon;
        public string text;
    }

    public class MaptipConfig : BaseConfig<MaptipConfig, MapTipData>
    {
        private MaptipConfig()
            : base()
        {
        }

        protected override string m_ConfigName
        {
            get { return "maptip.xml"; }
        }

        /// <summary>
        /// 加载
        /// </summary>
        protected override void OnLoad(MapTipData data, SecurityElement node)
        {
            Parse(node, "section", ref data.section);
            Parse(node, "level", ref data.level);
            Parse(node, "before", ref data.before);
            Parse(node, "next", ref data.next);
            Parse(node, "playerIcon", ref data.playerIcon);
            Parse(node, "text", ref data.text);
        }

        /// <summary>
        /// 根据章在第几关（第几关可以由多套剧情）
        /// </summary>
        /// <param name="section">第几章</param>
        /// <param name="level">第几关</param>
        public MapTipData GetDataBySectionAndLevel(int section, int level)
        {
            foreach (MapTipData data in m_Table.Values)
            {
                // Only tips with before below 0 qualify; among several, the first in
                // m_Table.Values order is returned, and null when none match.
                if (data.section == section && data.level == level && data.before < 0)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
