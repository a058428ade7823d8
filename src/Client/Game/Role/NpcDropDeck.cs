/*
 * Npc that only adds the DropDeck flag to its obstacle type.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcDropDeck : Npc
    {
        public NpcDropDeck()
        {
            m_ObstaclesType |= ObstaclesType.DropDeck;
        }
    }
}
