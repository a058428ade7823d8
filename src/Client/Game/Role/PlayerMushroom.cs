/*
 * Player whose moves stop at any obstacle IsCantMoveObstacle lists; target cells do not end its
 * move.
 */
using Client.Game.Code;

namespace Client.Game.Role
{
    /// <summary>
    /// 小蘑菇
    /// </summary>
    public class PlayerMushroom : Player
    {
        public override ErrorCode OnMoveCheckObstacle(ObstaclesType type)
        {

            if (IsCantMoveObstacle(type))
            {
                return ErrorCode.Obstacles;
            }

            return ErrorCode.Executing;
        }

    }
}
