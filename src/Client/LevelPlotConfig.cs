/*
 * Holds the level plot entries, each with a section, level, type and a list of serialized
 * commands, read from levelplot.json. The constructor loads the file at once, so the singleton is
 * filled on its first use. GetData finds an entry by id, and GetDataBySectionAndLevel scans for
 * the first match on all three keys.
 */
#region Header

using System.Security;
using System.Collections.Generic;
using Client.Game.Code;
using Client.Framework;
using LitJson;

/**
 * 名称：套关关数剧情配置
 **/

#endregion

namespace Client
{
    public class LevelPlotData : MJson
    {
        public int id;
        public int section;
        public int level;
        public int type;
        public List<CmdSerializeData> cmds;

        public override void Parse(JsonData jd)
        {
            base.Parse(jd);
            MJson.Parse(jd, "id", ref id);
            MJson.Parse(jd, "section", ref section);
            MJson.Parse(jd, "level", ref level);
            MJson.Parse(jd, "type", ref type);
            MJson.Parse(jd, "cmds", ref cmds);
        }
    }

    public class LevelPlotConfig : TSingleton<LevelPlotConfig>
    {
        private Dictionary<int, LevelPlotData> m_Table = new Dictionary<int, LevelPlotData>();

        private LevelPlotConfig()
            : base()
        {
            Load(textinfoPath);
        }

        private string textinfoPath
        {
            get { return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "levelplot.json"); }
        }

        private void Load(string pathConfig)
        {
            JsonData result = JsonMapper.ToObject(FileUtils.ReadAllText(pathConfig));
            // Only the array under the levelplot key is read; if the result is null or not an
            // array, the table stays empty.
            result = MJson.ParseSubData(result, "levelplot");
            if (result != null && result.IsArray)
            {
                for (int i = 0; i < result.Count; ++i)
                {
                    JsonData nodeDesc = result[i];
                    LevelPlotData data = new LevelPlotData();
                    data.Parse(nodeDesc);
                    // Keyed by id: a repeated id makes Add throw, and nothing here catches it, so
                    // the constructor fails.
                    m_Table.Add(data.id, data);
                }
            }
        }

        /// <summary>
        /// 根据id获取剧情数据
        /// </summary>
        public LevelPlotData GetData(int id)
        {
            // An unknown id returns null rather than throwing.
            if (!m_Table.ContainsKey(id))
            { 
                return null;
            }
            return m_Table[id];
        }

        /// <summary>
        /// 根据章在第几关（第几关可以由多套剧情）
        /// </summary>
        /// <param name="section">第几章</param>
        /// <param name="level">第几关</param>
        public LevelPlotData GetDataBySectionAndLevel(int section, int level, int type)
        {
            // A linear scan; with several matches, which one is returned follows the dictionary's
            // enumeration order.
            foreach (LevelPlotData data in m_Table.Values)
            {
                if (data.section == section && data.level == level && data.type == type)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
