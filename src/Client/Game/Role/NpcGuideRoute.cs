/*
 * Npc with the GuideRoute flag whose Restore always leaves it a non-obstacle after the base
 * restore.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcGuideRoute : Npc
    {
        public NpcGuideRoute()
        {
            m_ObstaclesType |= ObstaclesType.GuideRoute;
        }

        public override void Restore()
        {
            base.Restore();
            m_IsObstacle = false;
        }
    }
}
