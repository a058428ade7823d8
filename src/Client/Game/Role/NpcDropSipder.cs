/*
 * Npc that only adds the DropSpider flag to its obstacle type.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcDropSipder : Npc
    {
        public NpcDropSipder()
        {
            m_ObstaclesType |= ObstaclesType.DropSpider;
        }
    }
}
