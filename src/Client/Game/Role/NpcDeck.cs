/*
 * A pooled moving platform that walks a list of route points one cell at a time and can carry the
 * player. FixedUpdate is handed to the VisionNpcDeck component. It prepares each segment, moves
 * the transform by a fixed increment and snaps into place on arrival. Map messages set the embark,
 * disembark and player flags. While the player is aboard, the actors on the cell ahead lose their
 * obstacle flag, and their saved flags come back once the deck leaves that cell. At the route end
 * the deck slides one more unit and returns to the pool through Invalid.
 */
using System.Collections.Generic;
using Client.Game.Map;
using Client.Game.Vision;
using DG.Tweening;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcDeck : NpcGhost
    {
        private bool m_bPaused;
        private bool m_bPrepared;
        private bool m_bHasPlayer;
        private bool m_bPrepareToEmbark;
        private bool m_bPrepareToDisembark;
        private bool m_bIsArrive;
        private int m_Step;
        private List<MapPointData> m_Route;
        private Vector3 m_Increment;
        private MapRectData m_TargetRect;
        private DirectionType m_Direct;
        private VisionNpcDeck m_Vision;
        /// <summary>
        /// Holds the obstacle flags, keyed by actor id, saved from the cell being entered.
        /// StoreObstacles shifts them into m_RecoverDict when the next cell is stored.
        /// </summary>
        private Dictionary<int, bool> m_StoreDict;
        private Dictionary<int, bool> m_RecoverDict;
        private MapPointData m_LastPoint;
        private NpcDeckBuilder m_Builder;
        /// <summary>
        /// The fraction of a segment covered on each FixedUpdate. InitDeck overwrites it with the
        /// spd argument.
        /// </summary>
        private float SPD_SCALER = 0.02f;

        public NpcDeck()
        {
            m_bPaused = true;
            m_bPrepared = false;
            m_bHasPlayer = false;
            m_bPrepareToEmbark = false;
            m_bPrepareToDisembark = false;
            m_bIsArrive = false;
            m_Step = 0;
            m_Route = null;
            m_Increment = Vector3.zero;
            m_TargetRect = new MapRectData();
            m_Direct = DirectionType.None;
            m_Vision = null;
            m_StoreDict = new Dictionary<int, bool>();
            m_RecoverDict = new Dictionary<int, bool>();
            m_LastPoint = new MapPointData();
            m_Builder = null;
        }

        public override void Init()
        {
            base.Init();
            m_Vision = this.gameObject.AddComponent<VisionNpcDeck>();
            m_Vision.Init(this.FixedUpdate);
        }

        /// <summary>
        /// The route is kept by reference and m_Step indexes into it. It must hold at least one
        /// point before the first unpaused FixedUpdate.
        /// </summary>
        public void InitDeck(List<MapPointData> route, float spd, NpcDeckBuilder builder)
        {
            m_Route = route;
            SPD_SCALER = spd;
            m_Builder = builder;
            StartMove();
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "checked_object")
            {
                m_bPrepareToEmbark = true;
            }
            else if (key == "move_be_trigger")
            {
                // The player has boarded. Followers on this cell are told to follow this deck, and
                // every deck and the builder resume.
                m_bHasPlayer = true;
                m_bIsArrive = false;
                SendMsgToGrid(m_MapRectData,"fllow_me",this);
                StartMoveAll();
            }
            else if (key == "checked_front_object")
            {
                m_bPrepareToDisembark = true;
            }
            else if (key == "leave_current_point")
            {
                m_bHasPlayer = false;
                m_bIsArrive = false;
                // The player has left. Every flag this deck changed is put back before all decks
                // resume.
                RecoverObstacles_LastStep();
                StartMoveAll();
            }
        }

        public void StartMove()
        {
            m_bPaused = false;
        }

        public void StartMoveAll()
        {
            // This unpauses each alive ghost of the NpcBuilder given to InitGhost, while Resume
            // goes to the NpcDeckBuilder given to InitDeck. The cast throws InvalidCastException
            // if an alive ghost is not an NpcDeck.
            ForeachAlive(npc => ((NpcDeck)npc).m_bPaused = false);
            if (m_Builder != null)
            {
                m_Builder.Resume();
            }
        }

        public void StopMove()
        {
            m_bPaused = true;
        }

        public void StopMoveAll()
        {
            ForeachAlive(npc => ((NpcDeck)npc).m_bPaused = true);
            if (m_Builder != null)
            {
                m_Builder.Pause();
            }
        }

        /// <summary>
        /// Works in two phases. When m_bPrepared is false it sets up the segment to
        /// m_Route[m_Step]. Then, on every unpaused call, it adds m_Increment to the position until
        /// IsBeyondTarget reports the target reached or passed.
        /// </summary>
        public void FixedUpdate()
        {
            if (m_bPaused)
            {
                return;
            }
            // 准备状态
            if (m_bPrepared == false)
            {
                // 记录上一个地图格子
                m_LastPoint.CopyTo(m_MapRectData);
                // 记录前一个目标地图格
                m_TargetRect.CopyTo(m_MapRectData);
                // 校验目标位置
                m_TargetRect.CopyTo(m_Route[m_Step]);
                if (m_bHasPlayer)
                {
                    // 通知玩家跟随
                    SendMsgToGrid(m_MapRectData,"fllow_update_pos", m_TargetRect);
                }
                // 计算每帧增量
                m_Increment = (m_TargetRect.GetPosition() - m_MapRectData.GetPosition()) * SPD_SCALER;
                // 更新地图格
                m_MapRectData.CopyTo(m_TargetRect);
                // 记录方向
                if (m_Increment.x > 0) {
                    m_Direct = DirectionType.Right;
                } else if (m_Increment.x < 0) {
                    m_Direct = DirectionType.Left;
                } else if (m_Increment.y > 0) {
                    m_Direct = DirectionType.Up;
                } else if (m_Increment.y < 0) {
                    m_Direct = DirectionType.Down;
                }
                if (m_bHasPlayer)
                {
                    // Only with a player aboard does this clear the obstacle flags of the actors
                    // on the cell ahead, after saving them.
                    StoreObstacles(m_TargetRect);
                }
                m_bPrepared = true;
            }
            // 移动
            transform.position += m_Increment;
            // 到达目标点
            if (IsBeyondTarget())
            {
                transform.position = m_TargetRect.GetPosition();
                 if (m_bHasPlayer) {
                     // 恢复前一格的障碍
                     RecoverObstacles(m_LastPoint);
                 }
                m_Step ++;
                // After the last point the deck stops and starts its exit. The embark and
                // disembark checks below still run for this arrival.
                if (m_Step >= m_Route.Count)
                {
                    StopMove();
                    Remove();
                }
                else
                {
                    m_bPrepared = false;
                }
                // Embark is set by "checked_object" and handled only on arrival, so the deck halts
                // on a cell. All decks and the builder pause, and the current cell's flags are
                // stored.
                if (m_bPrepareToEmbark)
                {
                    m_bPrepareToEmbark = false;
                    StopMoveAll();
                    StoreObstacles(m_MapRectData);
                    m_bIsArrive = true;
                }
                // Disembark sends "fllow_me" with null to the grid and pauses all decks. IsArrive
                // then stays true until the next trigger or leave message.
                if (m_bPrepareToDisembark)
                {
                    m_bPrepareToDisembark = false;
                    StopMoveAll();
                    SendMsgToGrid(m_MapRectData,"fllow_me",null);
                    m_bIsArrive = true;
                }
            }
        }

        /// <summary>
        /// Compares only the axis of travel against the target. With DirectionType.None it returns
        /// false.
        /// </summary>
        private bool IsBeyondTarget() {
            if (m_Direct == DirectionType.Up) {
                return transform.position.y >= m_TargetRect.GetPosition().y;
            } else if (m_Direct == DirectionType.Right) {
                return transform.position.x >= m_TargetRect.GetPosition().x;
            } else if (m_Direct == DirectionType.Down) {
                return transform.position.y <= m_TargetRect.GetPosition().y;
            } else if (m_Direct == DirectionType.Left) {
                return transform.position.x <= m_TargetRect.GetPosition().x;
            }
            return false;
        }

        /// <summary>
        /// Shifts the previous save into m_RecoverDict, then records and clears isObstacle for
        /// every other actor on nextPoint. Add throws ArgumentException if two of those actors
        /// share an id.
        /// </summary>
        private void StoreObstacles(MapPointData nextPoint)
        {
            //清空上次存储
            m_RecoverDict.Clear();
            //复制一次
            foreach (var item in m_StoreDict)
            {
                m_RecoverDict[item.Key] = item.Value;
            }
            //清空字典
            m_StoreDict.Clear();
            //取点获取actor
            List<Actor> actors = MapHelper.GetActor(nextPoint);
            foreach (var actor in actors)
            {
                //如果不是自己，进行存储
                if (actor != this)
                {
                    m_StoreDict.Add(actor.id, actor.isObstacle);
                    actor.isObstacle = false;
                }
            }
        }

        /// <summary>
        /// Puts back the flags saved for the cell just left, but only for actors still on prePoint.
        /// Saved entries for actors that moved away are dropped when the map is cleared.
        /// </summary>
        private void RecoverObstacles(MapPointData prePoint)
        {
            //如果没有存下的，直接返回
            if (m_RecoverDict.Count == 0)
            {
                return;
            }
            //取前一点所有actor
            List<Actor> actors = MapHelper.GetActor(prePoint);
            foreach (var actor in actors)
            {
                bool paserable;
                //判断前一存储字典中有没有
                if (m_RecoverDict.TryGetValue(actor.id, out paserable))
                {
                    //如果有，重置
                    actor.isObstacle = paserable;
                }

                if (m_StoreDict.ContainsKey(actor.id))
                {
                    m_StoreDict[actor.id] = paserable;
                }
            }
            m_RecoverDict.Clear();
        }

        /// <summary>
        /// Restores both saved maps by instance id through MapMgr. m_StoreDict is applied second,
        /// so its value wins for an id found in both. Ids that resolve to no Npc are skipped.
        /// </summary>
        private void RecoverObstacles_LastStep()
        {
            foreach (var item in m_RecoverDict)
            {
                Npc npc = MapMgr.Singleton.GetNpcByInstanceId(item.Key);
                if (npc != null) {
                    npc.isObstacle = item.Value;
                }
            }
            foreach (var item in m_StoreDict)
            {
                Npc npc = MapMgr.Singleton.GetNpcByInstanceId(item.Key);
                if (npc != null) {
                    npc.isObstacle = item.Value;
                }
            }
        }

        /// <summary>
        /// When isOutOfRange is true, the exit tween plays before Invalid. When it is false, as
        /// Restore uses it, the deck is pooled at once.
        /// </summary>
        private void Remove(bool isOutOfRange = true)
        {
            //脱离Fixed事件
            m_Vision.FixedFunc = null;
            if (isOutOfRange)
            {
                if (m_bHasPlayer) {
                    SendMsgToGrid(m_MapRectData, "deck_out_of_range", this);
                }
                Vector3 targetPosition = transform.position;
                if (m_Direct == DirectionType.Up) {
                    targetPosition.y ++;
                } else if (m_Direct == DirectionType.Right) {
                    targetPosition.x ++;
                } else if (m_Direct == DirectionType.Down) {
                    targetPosition.y --;
                } else if (m_Direct == DirectionType.Left) {
                    targetPosition.x --;
                }
                // DOTween moves the deck one unit further along its last direction over one second
                // with linear ease. The sequence callback calls Invalid only when that move ends.
                Tweener tweener = transform.DOMove(targetPosition, 1f, false);
                tweener.SetEase(Ease.Linear);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(tweener);
                sequence.AppendCallback(()=>
                {
                    Invalid();
                });
            }
            else
            {
                Invalid();
            }
        }

        public override void Valid()
        {
            // Resets the working cell to the grid cell, snaps there and reattaches FixedUpdate,
            // undoing the detach done in Remove.
            m_MapRectData.CopyTo(m_MapGridData);
            transform.position = m_MapGridData.GetPosition();
            m_Vision.FixedFunc = this.FixedUpdate;
            base.Valid();
        }

        public override void Invalid()
        {
            // Flags are restored before the dictionaries below are cleared. After clearing,
            // nothing could be put back.
            if (m_bHasPlayer)
            {
                this.RecoverObstacles_LastStep();
            }
            // 变量恢复默认
            m_bPaused = true;
            m_bPrepared = false;
            m_bHasPlayer = false;
            m_bPrepareToEmbark = false;
            m_bPrepareToDisembark = false;
            m_bIsArrive = false;
            m_Step = 0;
            m_Route = null;
            m_Increment = Vector3.zero;
            m_TargetRect.CopyTo(new MapRectData());
            m_Direct = DirectionType.None;
            m_StoreDict.Clear();
            m_RecoverDict.Clear();
            m_LastPoint.CopyTo(new MapPointData());
            // 出屏幕
            transform.position = new Vector3(-1, -1, transform.position.z);
            base.Invalid();
        }

        public override bool IsArrive()
        {
            return m_bIsArrive;
        }

        public override void Over()
        {
            base.Over();
            StopMove();
        }

        public override void Restore()
        {
            base.Restore();
            // Pools the deck immediately, without the exit tween.
            Remove(false);
        }
    }
}
