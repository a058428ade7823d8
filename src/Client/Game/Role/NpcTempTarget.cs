/*
 * Npc that, on "chg_to_target", marks itself a Target once and records the frame. A later
 * "move_be_trigger" then sends "hide_object" to its cell, which Npc subclasses answer with Hide.
 */
using Client.Game.Map;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcTempTarget : Npc
    {
        private int m_FrameCount;
        private bool m_IsBeTrigger;

        public NpcTempTarget()
        {
            m_IsBeTrigger = false;
            m_FrameCount = 0;
            m_ObstaclesType |= ObstaclesType.TempTarget;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "move_be_trigger")
            {
                if (m_IsBeTrigger)
                {
                    // A trigger that arrives in the same frame as the conversion is ignored, so
                    // the move that converted it does not hide it at once.
                    if (m_FrameCount < Time.frameCount)
                    {
                        SendMsgToGrid(m_MapRectData, "hide_object", this);
                    }
                }
            }
            if (key == "chg_to_target")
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
            m_ObstaclesType |= ObstaclesType.Target;
            m_FrameCount = Time.frameCount;
        }
    }
}
