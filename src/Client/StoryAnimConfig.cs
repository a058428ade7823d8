#region Header
/**
 * 名称：剧情动画配置
 **/
#endregion

using System.Collections.Generic;
using System.Security;

namespace Client
{
    public class StoryAnimData : BaseConfigData
    {
        public int section;
        public int level;
        public int type;
        public float duration;
        public int before;
        public int next;
        public string audio;
        public string path;
    }

    /// <summary>
    /// Story animations read from storyanim.xml through BaseConfig, one StoryAnimData per XML node,
    /// looked up by section and level.
    /// </summary>
    public class StoryAnimConfig : BaseConfig<StoryAnimConfig, StoryAnimData>
    {
        private StoryAnimConfig()
            : base()
        {
        }

        protected override string m_ConfigName
        {
            get { return "storyanim.xml"; }
        }

        /// <summary>
        /// 加载
        /// </summary>
        protected override void OnLoad(StoryAnimData data, SecurityElement node)
        {
            Parse(node, "section", ref data.section);
            Parse(node, "level", ref data.level);
            Parse(node, "type", ref data.type);
            Parse(node, "duration", ref data.duration);
            Parse(node, "before", ref data.before);
            Parse(node, "next", ref data.next);
            Parse(node, "audio", ref data.audio);
            Parse(node, "path", ref data.path);
        }

        /// <summary>
        /// 根据章在第几关（第几关可以由多套剧情）
        /// </summary>
        /// <param name="section">第几章</param>
        /// <param name="level">第几关</param>
        public List<StoryAnimData> GetDataBySectionAndLevel(int section, int level)
        {
            // Returns every entry of that section and level, whatever its type or before value, in
            // m_Table.Values order; the list is new on each call and empty when none match.
            List<StoryAnimData> results = new List<StoryAnimData>();
            foreach (StoryAnimData data in m_Table.Values)
            {
                if (data.section == section && data.level == level)
                {
                    results.Add(data);
                }
            }
            return results;
        }

        /// <summary>
        /// 根据章在第几关（第几关可以由多套剧情）
        /// </summary>
        /// <param name="section">第几章</param>
        /// <param name="level">第几关</param>
        public StoryAnimData GetDataBySectionAndLevel(int section, int level, int type)
        {
            foreach (StoryAnimData data in m_Table.Values)
            {
                // Narrows to one type and to entries whose before is negative, giving the first
                // such entry or null. For the same section and level the two overloads can
                // therefore differ: an entry with before 2 appears in the list overload but never
                // here.
                if (data.section == section && data.level == level && data.type == type && data.before < 0)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
