/*
 * Driver Npc with a one-time effect. The first time a "move_be_trigger" carries its grid target
 * id, it copies its own cell into that player's grid data and sets the player's grid direction to
 * the player's current facing.
 */
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcMoveToChgFrom : Npc
    {
        private bool m_IsBeTrigger;

        public NpcMoveToChgFrom()
        {
            m_IsBeTrigger = false;
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            // Once the key matches, the payload is unboxed as an int, so it must be one.
            if (key == "move_be_trigger" && (int) message == m_MapGridData.target)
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
            // Only grid data is written here. The player's transform is not touched.
            target.mapGridData.x = mapGridData.x;
            target.mapGridData.y = mapGridData.y;
            target.mapGridData.direct = (int)target.direction;
        }
    }
}
