/*
 * Player whose moves stop at the obstacles IsCantMoveObstacle lists, and which counts the target
 * cells it enters to tell when all targets are reached.
 */
using Client.Game.Code;

namespace Client.Game.Role
{
    /// <summary>
    /// 图书营地随从的Actor 
    /// </summary>
    public class PlayerBooker : Player
    {
        //到达次数.
        private int m_ArriveTargetCount;

        public PlayerBooker()
        {
        }

        public override void Init()
        {
            base.Init();
            m_ArriveTargetCount = 0;
        }

        public override void Restore()
        {
            base.Restore();
            m_ArriveTargetCount = 0;
        }

        public override ErrorCode OnMoveCheckObstacle(ObstaclesType type)
        {
            if (IsCantMoveObstacle(type))
            {
                return ErrorCode.Obstacles;
            }
            else if (HasType(type, ObstaclesType.Target))
            {
                // Every target step counts, revisits included. Init and Restore reset the count,
                // and ArriveTarget ends the move loop.
                m_ArriveTargetCount++;
                if (TSingleton<MapMgr>.Singleton.AllTargetIsArrive(m_ArriveTargetCount))
                {
                    return ErrorCode.ArriveTarget;
                }
            }
            return ErrorCode.Executing;
        }

    }
}
