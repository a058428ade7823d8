/*
 * Base class for the player-controlled actors that run a level's code commands. An executor calls
 * OnPrepare with the current expression, then one OnExecute method per command. Each method checks
 * the map through MapHelper, updates the logical position or direction at once and returns an
 * ErrorCode. The visual side goes to m_IPlayer, whose callbacks send messages to the affected
 * cells and then call BehaviorFinish, which finishes or breaks the current CodeState; without an
 * m_IPlayer those callbacks never run. Subclasses decide which obstacles stop a move by overriding
 * OnMoveCheckObstacle.
 */
using Client.Game.Code;
using Client.Game.Map;
using System.Collections.Generic;

namespace Client.Game.Role
{
    /// <summary>
    /// Player基类
    /// </summary>
    public class Player : Actor, IExecutorMove, IExecutorActor, IExecutor, IExecutorPush, IExecutorTurn, IExecutorWait, IExecutorAttack, IExecutorFace, IExecutorPress, IExecutorWaitUntil, IEqualDirect
    {
        //当前代码表达式.
        protected Expression m_CurExpression;
        /// <summary>
        /// 执行者解释接口.
        /// </summary>
        protected IPlayer m_IPlayer;

        /// <summary>
        /// Set by an NPC's "fllow_me" message. While it is set, IsArrive reports the NPC's arrival
        /// instead of this actor's.
        /// </summary>
        protected Npc m_FllowNpc;
        public IPlayer iPlayer { get { return m_IPlayer; } set { m_IPlayer = value; } }

        /// <summary>
        /// Latch that makes OnExecuteWaitUntil send its check messages only once per wait; it is
        /// cleared on finish and on Restore.
        /// </summary>
        protected bool m_SendMsgState;
        public Player()
        {
            m_ObstaclesType = ObstaclesType.Player;
            m_SendMsgState = false;
        }

        public override void Init()
        {
            base.Init();
            if (m_IPlayer != null)
            {
                // After the base setup, gives the visual player the grid's starting direction,
                // status and object id.
                m_IPlayer.Init(m_MapGridData.direct, m_MapGridData.status, m_MapGridData.objectId);
            }
        }

        /// <summary>
        /// 执行某种行为完成.
        /// </summary>
        public void BehaviorFinish()
        {
            // Only a CodeState can be completed here, so any other expression is ignored. The
            // state is finished when its own errorCode is Finish and broken otherwise.
            CodeState cs = m_CurExpression as CodeState;
            if (cs == null)
            {
                return;
            }

            if (cs.errorCode == ErrorCode.Finish)
            {
                cs.Finish();
            }
            else
            {
                cs.Break();
            }
        }

        /// <summary>
        /// 执行某种行为失败
        /// </summary>
        public void BehaviorError(ErrorCode error)
        {
            CodeState cs = m_CurExpression as CodeState;
            if (cs == null)
            {
                return;
            }
            cs.Error(error);
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            switch (key)
            {
                case "fllow_me":
                    // A null message casts to null and clears the follow link.
                    SetFllow((Npc)message);
                    break;
                case "fllow_update_pos":
                    SetMoveData((MapPointData)message);
                    break;
                case "deck_out_of_range":
                    BehaviorError(ErrorCode.OutOfRange);
                    break;
            }
        }

        //获得玩家Id.
        public int GetDefineId()
        {
            return actorInfo.id;
        }

        /// <summary>
        /// 代码开始执行时触发.
        /// </summary>
        /// <param name="expression"></param>
        public void OnPrepare(Expression expression)
        {
            m_CurExpression = expression;
        }

        //执行过程中. 出现易懂.
        public void OnError()
        {
            if (m_IPlayer != null)
            {
                m_IPlayer.OnError(BehaviorFinish);
            }
        }

        public override bool IsArrive()
        {
            if (m_FllowNpc != null)
            {
                return m_FllowNpc.IsArrive();
            }
            return base.IsArrive();
        }

        public bool EqualDirect(int leftTarget, int direction, out bool canFinished)
        {
            // Turns the requested direction into one relative to the current facing, then looks at
            // the actors one cell that way.
            DirectionType dt = MapHelper.GetRelativeDirect(this.direction, (DirectionType)direction);
            List<Actor> actors = MapHelper.GetActor(MapHelper.GetForwardRect(m_MapRectData, dt));
            if (actors == null || actors.Count == 0)
            {
                canFinished = false;
                return false;
            }
            for (int i = 0; i < actors.Count; i++)
            {
                // Matches the configured actor id (not the instance id) and ignores dead actors.
                // The first match decides, and canFinished reports whether that actor has arrived.
                if (actors[i].actorInfo.id == leftTarget && actors[i].IsDead() == false)
                {
                    canFinished = actors[i].IsArrive();
                    return true;
                }
            }
            canFinished = false;
            return false;
        }

        //执行-等待- 类型
        public ErrorCode OnExecuteWaitUntil(bool conditionTrue, bool canFinished)
        {
            // On the first call with a true condition, the forward cell and this cell receive
            // their check messages. Later calls send nothing while the latch is set.
            if (conditionTrue && m_SendMsgState == false)
            {
                m_SendMsgState = true;
                SendMsgToForwadGrid("checked_object");
                SendMsgToGrid(m_MapRectData, "checked_front_object");
            }

            ErrorCode error = ErrorCode.Executing;
            // Returns Finish only when the condition holds, the target can finish, and this actor
            // (or the NPC it follows) has arrived; otherwise it returns Executing.
            if (conditionTrue && canFinished && IsArrive())
            {
                error = ErrorCode.Finish;
                m_SendMsgState = false;
            }
            return error;
        }

        //执行-移动- 类型
        public ErrorCode OnExecuteMove(int stepCount)
        {
            // Works on a copy, so the real position changes only once, in MoveTo, after every step
            // has been checked.
            MapRectData forwardRect = m_MapRectData.Copy() as MapRectData;
            ErrorCode errorCode = ErrorCode.Executing;
            // Example: stepCount 3 on a clear path checks and advances three times and ends with
            // Finish. stepCount 0 skips the loop and still calls MoveTo with the current cell.
            for (int i = 0; i < stepCount; i++)
            {
                //根据当前方向获得下一步位置.
                MapPointData nextPointData = MapHelper.GetForwardRect(forwardRect, direction);
                //判断是否超出地图范围
                if (nextPointData == null)
                {
                    // Leaving the map stops the loop at the last valid cell, and the move is still
                    // animated, with OutOfRange.
                    errorCode = ErrorCode.OutOfRange;
                    break;
                }
                ObstaclesType type = MapHelper.CheckObstacle(nextPointData);
                errorCode = OnMoveCheckObstacle(type);
                LogManager.Log("Move " + GetType().Name + "," + nextPointData.ToString() + "," + type.ToString());
                // A code ordered below ToBroken lets this step's cell be taken even if the step
                // ends the move. Any code other than Executing stops further steps.
                if (errorCode < ErrorCode.ToBroken)
                {
                    //移动
                    MapPointData current = MapHelper.GetForwardPoint(forwardRect, direction);
                    forwardRect.CopyTo(current);
                }
                if (errorCode != ErrorCode.Executing)
                {
                    break;
                }
            }
            // A move that ran every step without stopping reports Finish.
            errorCode = errorCode == ErrorCode.Executing ? ErrorCode.Finish : errorCode;
            MoveTo(forwardRect, errorCode);
            return errorCode;
        }

        //判断类型是否挡路. 
        public static bool IsCantMoveObstacle(ObstaclesType type)
        {
            // Target, Trigger, Flyer and None do not block. A trap switch can therefore be walked
            // onto, but a trap (BeTrigger) cannot.
            return HasType(type, ObstaclesType.Player) ||
                   HasType(type, ObstaclesType.Moster) ||
                   HasType(type, ObstaclesType.Push) ||
                   HasType(type, ObstaclesType.Drop) ||
                   HasType(type, ObstaclesType.BeTrigger) ||
                   HasType(type, ObstaclesType.Normal);
        }

        private void SetFllow(Npc npc)
        {
            m_FllowNpc = npc;
            if (m_IPlayer != null)
            {
                m_IPlayer.SetFllow(npc != null ? npc.gameObject.transform : null);
            }
        }

        private void SetMoveData(MapPointData mapPointData)
        {
            // The point's z is replaced with this actor's grid z before CopyTo, so the actor keeps
            // its own layer.
            mapPointData.z = m_MapGridData.z;
            m_MapRectData.CopyTo(mapPointData);
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="mapPointData"></param>
        /// <param name="errorCode"></param>
        private void MoveTo(MapPointData mapPointData, ErrorCode errorCode)
        {
            // The old position is copied before SetMoveData so that the "leave_current_point"
            // callback targets the cell being left. "move_be_trigger" goes to the new cell before
            // BehaviorFinish runs.
            MapPointData pointData = mapRectData.Copy() as MapPointData;
            SetMoveData(mapPointData);
            if (m_IPlayer != null)
            {
                m_IPlayer.OnMoveAction(m_MapRectData.GetPosition(), errorCode, 
                    () => { SendMsgToGrid(pointData, "leave_current_point", m_ActorInfo.id); }, 
                    () => { SendMsgToGrid(m_MapRectData, "move_be_trigger", m_ActorInfo.id); BehaviorFinish(); });
            }
        }

        /// <summary>
        /// 获取移动的障碍情况.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual ErrorCode OnMoveCheckObstacle(ObstaclesType type)
        {
            // The base never blocks. Subclasses return Obstacles or another code to stop a move.
            return ErrorCode.Executing;
        }

        //执行-推动- 类型
        public ErrorCode OnExecutePush()
        {
            //获得前方老鼠
            MapRectData myForward = MapHelper.GetForwardRect(m_MapRectData, direction);
            // Both the cell ahead and the cell beyond it must lie on the map. Otherwise OnError
            // passes control to m_IPlayer with BehaviorFinish as the callback, and Unknow is
            // returned.
            if (myForward == null)
            {
                OnError();
                return ErrorCode.Unknow;
            }

            //获得前前方
            MapRectData myForwardNext = MapHelper.GetForwardRect(myForward, direction);
            if (myForwardNext == null)
            {
                OnError();
                return ErrorCode.Unknow;
            }

            //类型尝试.
            ObstaclesType type = MapHelper.CheckObstacle(myForward);
            ObstaclesType typeNext = MapHelper.CheckObstacle(myForwardNext);

            LogManager.Log("Push " + GetType().Name + ",type=" + type.ToString() + ",typeNext=" + typeNext.ToString());
            if (!HasType(type, ObstaclesType.Push))
            {
                if (m_IPlayer != null)
                {
                    m_IPlayer.OnPushAction(null, ErrorCode.PushError, (int)direction, BehaviorFinish);
                }
                return ErrorCode.PushError;
            }

            //前前方不是洞.
            if (!HasType(typeNext, ObstaclesType.Drop) && !HasType(typeNext, ObstaclesType.Target) && !HasType(typeNext, ObstaclesType.None) && !HasType(typeNext, ObstaclesType.DropSnowball))//None仅用于盒子进雪坑消失的用例判定
            {
                if (m_IPlayer != null)
                {
                    m_IPlayer.OnPushAction(null, ErrorCode.PushError, (int)direction, BehaviorFinish);
                }
                return ErrorCode.PushError;
            }

            //成功，行为开始.
            SendMsgToGrid(myForward, "push_object_to", myForwardNext);
            MapPointData currentPoint = mapRectData.Copy() as MapPointData;
            SetMoveData(myForward);
            if (m_IPlayer != null)
            {
                m_IPlayer.OnPushAction(() =>
                {
                    // The flag tells the pushed object whether it lands in a Drop cell.
                    SendMsgToForwadGrid("push_object", HasType(typeNext, ObstaclesType.Drop));
                    SendMsgToForwadGrid("push_object_speed", m_IPlayer.GetPushSpeed());
                }, ErrorCode.Finish, (int)direction, () =>
                {
                    BehaviorFinish();
                    SendMsgToGrid(currentPoint, "leave_current_point", m_ActorInfo.id);
                });
            }

            return ErrorCode.Finish;
        }

        //执行-按压- 类型
        public ErrorCode OnExecutePress()
        {
            // The three press messages go to this actor's own cell in the order start, press, end,
            // which are the keys NpcTrapTrigger handles.
            SendMsgToGrid(m_MapRectData, "press_object_start");
            if (m_IPlayer != null)
            {
                m_IPlayer.OnPressAction(() =>
                {
                    SendMsgToGrid(m_MapRectData, "press_object");
                }, () =>
                {
                    SendMsgToGrid(m_MapRectData, "press_object_end");

                }, BehaviorFinish);
            }

            return ErrorCode.Finish;
        }

        //执行-转动- 类型.
        public ErrorCode OnExecuteTurn(int turnDirection)
        {
            // Wraps the sum into 1..4. Example: facing 4 and turning +1 gives 5, which becomes 1;
            // facing 1 and turning -2 gives -1, which becomes 4 + (-1) = 3.
            int dt = (int)direction + turnDirection;
            if (dt > 4)
            {
                dt = dt % 4;
            }
            if (dt < 1)
            {
                dt = 4 + dt % 4;
            }
            direction = (DirectionType)dt;

            if (m_IPlayer != null)
            {
                m_IPlayer.OnTurnAction(turnDirection, () =>
                {
                    SendMsgToGrid(m_MapRectData, "turn_be_trigger", m_ActorInfo.id);
                    BehaviorFinish();
                });
            }

            return ErrorCode.Finish;
        }

        //执行-转面- 类型.
        public ErrorCode OnExecuteFace(int dir)
        {
            // Picks the shorter turn for the animation. Example: facing 1 toward 4 gives 3,
            // reduced to -1; facing 4 toward 1 gives -3, raised to 1; a difference of 2 stays as
            // it is.
            int turnDirection = dir - (int)direction;
            if (turnDirection > 2)
            {
                turnDirection -= 4;
            }
            if (turnDirection < -2)
            {
                turnDirection = 4 + turnDirection;
            }

            direction = (DirectionType)dir;

            if (m_IPlayer != null)
            {
                m_IPlayer.OnTurnAction(turnDirection, () =>
                {
                    SendMsgToGrid(m_MapRectData, "turn_be_trigger", m_ActorInfo.id);
                    BehaviorFinish();
                });
            }

            return ErrorCode.Finish;
        }

        //执行-等待- 类型
        public ErrorCode OnExecuteWait(int stepCount)
        {
            // Only a Trigger cell is told how many steps the player waits.
            if (HasType(MapHelper.CheckObstacle(m_MapRectData), ObstaclesType.Trigger))
            {
                SendMsgToGrid(m_MapRectData, "be_trigger", stepCount);
            }

            if (m_IPlayer != null)
            {
                m_IPlayer.OnWaitAction(stepCount, BehaviorFinish);
            }

            return ErrorCode.Finish;
        }

        /// <summary>
        /// 执行-攻击-类型.
        /// </summary>
        /// <returns></returns>
        public ErrorCode OnExecuteAttack()
        {
            MapRectData myForward = MapHelper.GetForwardRect(m_MapRectData, direction);
            if (myForward == null)
            {
                OnError();
                return ErrorCode.Unknow;
            }

            // An attack with no Moster ahead still animates, with AttackError, and BehaviorFinish
            // runs from its callback.
            if (!HasType(MapHelper.CheckObstacle(myForward), ObstaclesType.Moster))
            {
                if (m_IPlayer != null)
                {
                    m_IPlayer.OnAttackAction(null, ErrorCode.AttackError, BehaviorFinish);
                }
                return ErrorCode.AttackError;
            }

            if (m_IPlayer != null)
            {
                m_IPlayer.OnAttackAction(() =>
                {
                    SendMsgToForwadGrid("attack_object");
                }, ErrorCode.Finish, BehaviorFinish);
            }
            return ErrorCode.Finish;
        }

        public override void Restore()
        {
            // Clears the follow link and the latch, and resets the visual player to the grid's
            // start before the base restore.
            m_FllowNpc = null;
            m_SendMsgState = false;
            if (m_IPlayer != null)
            {
                m_IPlayer.Restore(m_MapGridData.GetPosition(), m_MapGridData.direct, m_MapGridData.status);
            }
            base.Restore();
        }

        public override void Destroy()
        {
            if (m_IPlayer != null)
            {
                // m_IPlayer is destroyed before the base class destroys the actor.
                m_IPlayer.Destroy();
            }
            base.Destroy();
        }
    }
}
