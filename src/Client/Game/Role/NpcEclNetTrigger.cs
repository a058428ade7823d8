/*
 * Trigger Npc that runs a countdown. A "be_trigger" message with an int duration registers a
 * timeline with a callback interval of 1. Each tick with a value above zero sends that value as
 * "elc_be_countdowm" to the friend group, where NpcElcNet lowers its blood. "trigger_succ" hides
 * the object. Restore, when enabled, re-shows it, and both Restore and Destroy cancel any pending
 * countdown.
 */
using Client.Game.Map;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcEclNetTrigger : Npc
    {
        private TimeLine m_TimeLine;

        public NpcEclNetTrigger()
        {
            m_ObstaclesType |= ObstaclesType.Trigger;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "be_trigger")
            {
                // The payload is unboxed here, so it must be an int.
                this.OnWaitAction((int)message);
            }
            else if (key == "trigger_succ") {
                this.OnTrggerSucc();
            }
        }

        public void OnWaitAction(int time)
        {
            // A second trigger unregisters and replaces the stored timeline.
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
            }
            m_TimeLine = TimerManager.Register(time, this.DoWait,false);
            m_TimeLine.CallbackInterval = 1;
        }

        private void DoWait(TimeLine timeLine)
        {
            if (timeLine.CurrentDate > 0)
            {
                // Ticks whose CurrentDate is zero or less send nothing.
                this.SendMsgToGroup(mapGridData.friend, "elc_be_countdowm", timeLine.CurrentDate);
            }

            // Reads the field, not the parameter. Dropping the ended timeline keeps Restore and
            // Destroy from unregistering it again.
            if (m_TimeLine.IsEnd())
            {
                m_TimeLine = null;
            }
        }

        private void OnTrggerSucc() {
            if (gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
        }

        public override void Restore()
        {
            base.Restore();
            if (m_RestoreEnable == false)
            {
                return;
            }
            if (gameObject != null)
            {
                this.gameObject.SetActive(true);
            }

            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
        }
    }
}
