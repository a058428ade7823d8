/*
 * Plain NPC whose constructor replaces the obstacle flags with only Normal.
 */
using Client.Game;
using Client.Game.Role;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcNormal : Npc
    {
        public NpcNormal()
        {
            m_ObstaclesType = ObstaclesType.Normal;
        }
    }
}
