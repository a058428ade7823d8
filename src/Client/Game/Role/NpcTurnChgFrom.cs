/*
 * Same as the move variant, but it listens for "turn_be_trigger". The first time the payload
 * equals its grid target id, it copies its own cell into that player's grid data and sets the grid
 * direction from the player's current facing.
 */
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcTurnChgFrom : Npc
    {
        private bool m_IsBeTrigger;

        public NpcTurnChgFrom()
        {
            m_IsBeTrigger = false;
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            // Whenever the key matches, the payload must be a boxed int.
            if (key == "turn_be_trigger" && (int) message == m_MapGridData.target)
            {
                if (m_IsBeTrigger == false)
                {
                    BeTrigger();
                }
            }
        }

        public void BeTrigger()
        {
            m_IsBeTrigger = true;
            Player target = PlayerMgr.Singleton.GetActorByActorId(m_MapGridData.target);
            if (target == null)
            {
                return;
            }
            target.mapGridData.x = mapGridData.x;
            target.mapGridData.y = mapGridData.y;
            target.mapGridData.direct = (int)target.direction;
        }
    }
}
