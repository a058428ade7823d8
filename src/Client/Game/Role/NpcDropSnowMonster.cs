/*
 * Npc that only adds the DropSnowMonster flag to its obstacle type.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcDropSnowMonster : Npc
    {
        public NpcDropSnowMonster()
        {
            this.m_ObstaclesType |= ObstaclesType.DropSnowMonster;
        }

    }
}
