/*
 * Driver Npc that fires once, on "move_be_trigger". It sends "chg_to_target" to its cell, moves
 * every TempTarget actor on its own cell to the cell of the actor named by its grid target, and
 * restores them there. It then hides itself with restore disabled.
 */
using System.Collections.Generic;
using Client.Game.Map;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcMoveTarget : Npc
    {
        private bool m_IsBeTrigger;

        public NpcMoveTarget()
        {
            m_IsBeTrigger = false;
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "move_be_trigger")
            {
                if (m_IsBeTrigger == false)
                {
                    // Sent first so an NpcTempTarget on the cell turns into a Target before it is
                    // moved.
                    SendMsgToGrid(m_MapRectData, "chg_to_target");
                    BeTrigger();
                }
            }
        }

        public void BeTrigger()
        {
            m_IsBeTrigger = true;
            Npc targetActor = NpcMgr.Singleton.GetActorByActorId(m_MapGridData.target);
            if (targetActor != null)
            {
                List<Actor> mapList = MapHelper.GetActor(m_MapGridData);
                for (int i = 0; i < mapList.Count; i++)
                {
                    if (Actor.HasType(mapList[i].obstaclesType,ObstaclesType.TempTarget))
                    {
                        mapList[i].mapGridData.x = targetActor.mapGridData.x;
                        mapList[i].mapGridData.y = targetActor.mapGridData.y;
                        // For an Npc, Restore snaps the transform to the new cell.
                        mapList[i].Restore();
                    }
                }
            }
            // With restore disabled, Npc.Restore no longer shows this object again.
            this.m_RestoreEnable = false;
            if (this.gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
