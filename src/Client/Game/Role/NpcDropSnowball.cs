/*
 * Npc that only adds the DropSnowball flag to its obstacle type.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcDropSnowball : Npc
    {
        public NpcDropSnowball()
        {
            m_ObstaclesType |= ObstaclesType.DropSnowball;
        }
    }
}
