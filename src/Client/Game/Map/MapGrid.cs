/*
 * Represents one map cell and the actors standing on it. The grid keeps its own actor list and
 * combines the actors' obstacle flags into one value that movement checks can test. It passes
 * lifecycle calls (Prepare, Start, Over, Restore, Clear) to every actor in list order. Messages,
 * however, go to the actors MapHelper finds at this cell's point, not to the local list.
 */
using Client.Game.Role;
using System.Collections.Generic;

namespace Client.Game.Map
{
    /// <summary>
    /// 每个单元格，如果有Actor就会挂在上边.
    /// </summary>
    public class MapGrid
    {
        //单元格数据.
        private MapPointData m_MapPointData;

        //格子上真实存在的演员.
        private List<Actor> m_Actors;

        public MapPointData MapPointData
        {
            get
            {
                return m_MapPointData;
            }
            set
            {
                m_MapPointData = value;
            }
        }

        //获取上还有的物体.
        public List<Actor> actors
        {
            set
            {
                m_Actors = value;
            }
            get
            {
                return m_Actors;
            }
        }


        public MapGrid()
        {
            m_Actors = new List<Actor>();
        }
        //障碍类型.,让Actor彼此间产生影响.
        public ObstaclesType obstaclesType
        {
            get
            {
                // An empty cell gives None. While the running value still tests as None, the next
                // actor's flags replace it instead of being ORed in. After that, each actor's
                // flags are ORed in, so a cell holding two actors with different non-None flags
                // reports both.
                ObstaclesType ret = ObstaclesType.None;
                for (int i = 0; i < m_Actors.Count; i++)
                {
                    if (Actor.HasType(ret, ObstaclesType.None))
                    {
                        ret = m_Actors[i].obstaclesType;
                    }
                    else
                    {
                        ret |= m_Actors[i].obstaclesType;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Counts only actors added through AddActor or the actors setter; Clear does not remove
        /// any.
        /// </summary>
        public bool isEmpty { get { return m_Actors.Count == 0; } }

        public void AddActor(Actor actor)
        {
            m_Actors.Add(actor);
        }

        //获得演员列表
        public Actor GetActorByInstanceId(int instanceId)
        {
            if (m_Actors.Count == 0)
            {
                return null;
            }
            // Matches on Actor.id and returns null when no actor has that id.
            return m_Actors.Find(item => item.id == instanceId);
        }

        /// <summary>
        /// 开始剧情.
        /// </summary>
        public void Start()
        {
            for (int i = 0; i < m_Actors.Count; i++)
            {
                m_Actors[i].Start();
            }
        }

        /// <summary>
        /// 剧情前准备.
        /// </summary>
        public void Prepare()
        {
            for (int i = 0; i < m_Actors.Count; i++)
            {
                m_Actors[i].Prepare();
            }
        }

        /// <summary>
        /// 剧情结束.
        /// </summary>
        public void Over()
        {
            for (int i = 0; i < m_Actors.Count; i++)
            {
                m_Actors[i].Over();
            }
        }

        /// <summary>
        /// 剧情返回
        /// </summary>
        public void Restore()
        {
            for (int i = 0; i < m_Actors.Count; i++)
            {
                m_Actors[i].Restore();
            }
        }

        /// <summary>
        /// 清空剧情.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_Actors.Count; i++)
            {
                // Each actor is destroyed but stays in the list, so isEmpty remains false
                // afterwards.
                m_Actors[i].Destroy();
            }
        }

        //消息发送.
        public void OnReceiveMessage(string key, object message)
        {
            // Recipients come from MapHelper for m_MapPointData, so a point must be assigned
            // before messages arrive; the local actor list is not consulted.
            List<Actor> actors = MapHelper.GetActor(m_MapPointData);
            for (int i = 0; i < actors.Count; i++)
            {
                actors[i].OnReceiveMessage(key, message);
            }
        }

        public void OnReceiveMessage(string key)
        {
            OnReceiveMessage(key, null);
        }
    }
}
