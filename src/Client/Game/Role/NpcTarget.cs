/*
 * Implements a target NPC: when a "move_be_trigger" message carries its grid's target id, it sends
 * "hide_object" to its own tile.
 */
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcTarget : Npc
    {
        public NpcTarget()
        {
            m_ObstaclesType = ObstaclesType.Target;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "move_be_trigger" && m_MapGridData.target == (int)message)
            {
                SendMsgToGrid(m_MapRectData, "hide_object", this);
            }
        }
    }
}
