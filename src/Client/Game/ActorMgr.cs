/*
 * Generic base for a singleton registry of one kind of actor, keyed by instance id. AddActor
 * stores each actor, and the lookups scan every stored actor, by config id or by the grid cell its
 * rect covers. The lifecycle calls Start, Prepare, Over and Restore are passed on to each actor
 * over a snapshot list. Clear empties the registry first and then destroys the actors it held.
 */
using System.Collections.Generic;

namespace Client.Game
{
    /// <summary>
    /// 角色管理基类
    /// Keeps the actors of one kind by instance id, in the order they were added, and answers
    /// what stands on a cell.
    /// </summary>
    public class ActorMgr<TMgr, TActor> : TSingleton<TMgr> where TActor : Actor
    {
        /// <summary>
        /// One entry per Actor.id.
        /// </summary>
        protected Dictionary<int, TActor> m_Actors;

        public Dictionary<int, TActor> actors
        {
            get { return m_Actors; }
        }

        protected ActorMgr()
        {
            m_Actors = new Dictionary<int, TActor>();
        }

        /// <summary>
        /// A null actor is ignored. An actor whose id is already present replaces the earlier one
        /// without Destroy being called on that one.
        /// </summary>
        public virtual void AddActor(TActor actor)
        {
            if (actor == null)
            {
                return;
            }
            m_Actors[actor.id] = actor;
        }

        /// <summary>
        /// 根据配置id获取角色; the first one added when several share the id
        /// </summary>
        public TActor GetActorByActorId(int configId)
        {
            // A linear scan; actors without actorInfo never match.
            foreach (TActor actor in m_Actors.Values)
            {
                if (actor.actorInfo != null && actor.actorInfo.id == configId)
                {
                    return actor;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据实例id获取角色
        /// </summary>
        public TActor GetActorByInstanceId(int id)
        {
            TActor actor;
            // A missing id leaves actor at its default, so the method returns null.
            m_Actors.TryGetValue(id, out actor);
            return actor;
        }

        /// <summary>
        /// 获取站在(x,y)上且含有filter类型的角色; ObstaclesType.All takes every actor there.
        /// </summary>
        public List<TActor> GetActors(int x, int y, ObstaclesType filter)
        {
            // A new list on each call, empty rather than null when nothing matches; actors without
            // mapRectData never match.
            List<TActor> result = new List<TActor>();
            foreach (TActor actor in m_Actors.Values)
            {
                if (actor.mapRectData == null || !actor.mapRectData.ContainPoint(x, y))
                {
                    continue;
                }
                // With a filter of A, an actor flagged A|B is included. A filter of None picks
                // only actors showing no flags, which includes those that are not obstacles.
                if (filter == ObstaclesType.All || Actor.HasType(actor.obstaclesType, filter))
                {
                    result.Add(actor);
                }
            }
            return result;
        }

        /// <summary>
        /// (x,y)上所有角色的障碍类型之和, None when nothing blocks there.
        /// </summary>
        public ObstaclesType CheckObstacle(int x, int y)
        {
            // The flags of every actor on the cell are OR-ed together, so actors flagged A and B
            // give A|B. Non-obstacle actors add nothing.
            ObstaclesType ret = ObstaclesType.None;
            foreach (TActor actor in m_Actors.Values)
            {
                if (actor.mapRectData != null && actor.mapRectData.ContainPoint(x, y))
                {
                    ret |= actor.obstaclesType;
                }
            }
            return ret;
        }

        public void Start()
        {
            // A snapshot of the values, so an actor may add or remove actors during its call
            // without breaking the loop.
            List<TActor> list = new List<TActor>(m_Actors.Values);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Start();
            }
        }

        public void Prepare()
        {
            List<TActor> list = new List<TActor>(m_Actors.Values);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Prepare();
            }
        }

        public void Over()
        {
            List<TActor> list = new List<TActor>(m_Actors.Values);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Over();
            }
        }

        public void Restore()
        {
            List<TActor> list = new List<TActor>(m_Actors.Values);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Restore();
            }
        }

        /// <summary>
        /// 销毁所有角色并清空
        /// </summary>
        public void Clear()
        {
            List<TActor> list = new List<TActor>(m_Actors.Values);
            // Emptied before Destroy runs, so lookups made while an actor is destroyed no longer
            // find the actors being removed.
            m_Actors.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Destroy();
            }
        }
    }
}
