using System.Collections.Generic;
using Client.Game.Map;

namespace Client.Game
{
    /// <summary>
    /// 地图上所有物体的基类
    /// An object on the level grid: where it stands (mapRectData, with mapGridData as the place it
    /// is restored to), where it faces, its obstacle flags and its row of the actor table. Actors
    /// talk to each other only by messages sent to the grid cells they stand on or face, or to
    /// their friend group.
    /// </summary>
    public class Actor
    {
        //障碍类型.
        protected ObstaclesType m_ObstaclesType;
        //配置时的格子数据，恢复时回到这里.
        protected MapGridData m_MapGridData;
        //当前所在的格子区域.
        protected MapRectData m_MapRectData;
        //恢复时是否回到初始状态.
        protected bool m_RestoreEnable;
        //是否参与障碍判定.
        protected bool m_IsObstacle;
        protected ActorConfig.ActorInfo m_ActorInfo;
        protected DirectionType m_Direction;
        //实例id，按创建顺序.
        protected int m_Id;

        public Actor()
        {
            m_ObstaclesType = ObstaclesType.None;
            m_RestoreEnable = true;
            m_IsObstacle = true;
            m_Direction = DirectionType.Up;
        }

        /// <summary>
        /// 判断类型中是否含有某一类型; None only matches None itself, since a mask always
        /// contains no bits.
        /// </summary>
        public static bool HasType(ObstaclesType value, ObstaclesType flag)
        {
            if (flag == ObstaclesType.None)
            {
                return value == ObstaclesType.None;
            }
            return (value & flag) == flag;
        }

        public int id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public ActorConfig.ActorInfo actorInfo
        {
            get { return m_ActorInfo; }
            set { m_ActorInfo = value; }
        }

        public MapGridData mapGridData
        {
            get { return m_MapGridData; }
            set { m_MapGridData = value; }
        }

        public MapRectData mapRectData
        {
            get { return m_MapRectData; }
            set { m_MapRectData = value; }
        }

        /// <summary>
        /// An actor that is not an obstacle (dead, dropped, switched off) shows no flags to the
        /// grid.
        /// </summary>
        public ObstaclesType obstaclesType
        {
            get { return m_IsObstacle ? m_ObstaclesType : ObstaclesType.None; }
        }

        public bool isObstacle
        {
            get { return m_IsObstacle; }
            set { m_IsObstacle = value; }
        }

        public DirectionType direction
        {
            get { return m_Direction; }
            set { m_Direction = value; }
        }

        public bool restoreEnable
        {
            get { return m_RestoreEnable; }
            set { m_RestoreEnable = value; }
        }

        #region 生命周期

        /// <summary>
        /// 加入地图后初始化.
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// 开始剧情.
        /// </summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// 代码执行前准备.
        /// </summary>
        public virtual void Prepare()
        {
        }

        /// <summary>
        /// 代码执行结束.
        /// </summary>
        public virtual void Over()
        {
        }

        /// <summary>
        /// 恢复到配置时的位置、朝向和障碍状态; an actor whose restore is disabled keeps its
        /// current state.
        /// </summary>
        public virtual void Restore()
        {
            if (!m_RestoreEnable)
            {
                return;
            }
            if (m_MapGridData != null)
            {
                m_MapRectData.CopyTo(m_MapGridData);
                m_Direction = m_MapGridData.direct > 0 ? (DirectionType)m_MapGridData.direct : DirectionType.Up;
            }
            if (m_ActorInfo != null)
            {
                m_IsObstacle = m_ActorInfo.isObstacle;
            }
        }

        /// <summary>
        /// 从地图移除.
        /// </summary>
        public virtual void Destroy()
        {
        }

        #endregion

        /// <summary>
        /// 是否到达(目标); true unless an actor has its own goal.
        /// </summary>
        public virtual bool IsArrive()
        {
            return true;
        }

        public virtual bool IsDead()
        {
            return false;
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        public virtual void OnReceiveMessage(string key, object message)
        {
        }

        #region 消息发送

        /// <summary>
        /// 发送消息到给定区域的每个格子; cells off the map are skipped.
        /// </summary>
        protected void SendMsgToGrid(MapPointData point, string key, object message = null)
        {
            if (point == null)
            {
                return;
            }
            MapRectData rect = point as MapRectData;
            if (rect == null)
            {
                SendMsgToGrid(point.x, point.y, key, message);
                return;
            }
            for (int x = rect.x; x < rect.x + rect.width; x++)
            {
                for (int y = rect.y; y < rect.y + rect.height; y++)
                {
                    SendMsgToGrid(x, y, key, message);
                }
            }
        }

        private void SendMsgToGrid(int x, int y, string key, object message)
        {
            MapGrid grid = MapMgr.Singleton.GetMapGrid(x, y);
            if (grid != null)
            {
                grid.OnReceiveMessage(key, message);
            }
        }

        /// <summary>
        /// 发送消息到面前的格子.
        /// </summary>
        protected void SendMsgToForwadGrid(string key, object message = null)
        {
            SendMsgToGrid(MapHelper.GetForwardRect(m_MapRectData, m_Direction), key, message);
        }

        /// <summary>
        /// 发送消息到同一阵营的其他角色.
        /// </summary>
        protected void SendMsgToGroup(int friendGroup, string key, object message = null)
        {
            List<Actor> actors = GroupMgr.Singleton.Get(friendGroup);
            if (actors == null)
            {
                return;
            }
            // A copy, since a receiver may change the group.
            actors = new List<Actor>(actors);
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i] != this)
                {
                    actors[i].OnReceiveMessage(key, message);
                }
            }
        }

        #endregion
    }
}
