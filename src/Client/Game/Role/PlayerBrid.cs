/*
 * Player that flies: it adds the Flyer flag, and no obstacle ever stops its moves.
 */
using Client.Game.Code;

namespace Client.Game.Role
{
    /// <summary>
    /// 黑克斯的随从.
    /// </summary>
    public class PlayerBrid : Player
    {
        public PlayerBrid()
        {
            m_ObstaclesType = m_ObstaclesType | ObstaclesType.Flyer;
        }

        //判断障碍. 
        public override ErrorCode OnMoveCheckObstacle(ObstaclesType type)
        {
            return ErrorCode.Executing;
        }
    }
}
