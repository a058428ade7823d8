/*
 * Keeps actors in lists keyed by the friend value of their map grid data. Add creates a list on
 * first use, Get hands back the stored list, and Clear empties all groups.
 */
using System.Collections.Generic;
namespace Client.Game
{
    public class GroupMgr : TSingleton<GroupMgr>
    {
        /// <summary>
        /// 阵营列表
        /// </summary>
        private Dictionary<int, List<Actor>> m_Groups;

        private GroupMgr()
        {
            m_Groups = new Dictionary<int, List<Actor>>();
        }

        /// <summary>
        /// 添加actor到阵营中
        /// </summary>
        /// <param name="actor"></param>
        public void Add(Actor actor)
        {
            if (actor == null || actor.mapGridData == null)
            {
                return;
            }
            int groupId = actor.mapGridData.friend;
            // Actors with no grid data or with a negative friend value are not grouped.
            if (groupId < 0)
            {
                return;
            }
            if (!m_Groups.ContainsKey(groupId))
            {
                List<Actor> list = new List<Actor>();
                m_Groups.Add(groupId, list);
            }
            // There is no duplicate check: adding the same actor twice lists it twice.
            m_Groups[groupId].Add(actor);
        }

        /// <summary>
        /// 获取阵营里所有角色
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<Actor> Get(int groupId)
        {
            if (!m_Groups.ContainsKey(groupId))
            {
                return null;
            }
            // Returns the stored list itself, or null for an unknown group. Callers must check for
            // null, and any change they make alters the group.
            return m_Groups[groupId];
        }

        public void Clear()
        {
            m_Groups.Clear();
        }
    }
}
