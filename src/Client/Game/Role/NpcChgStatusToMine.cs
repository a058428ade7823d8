/*
 * On its first "move_be_trigger" message, this Npc finds the player actor named by its grid data's
 * target and moves that actor's VisionPlayer to the status stored in the grid data. m_IsBeTrigger
 * blocks further messages until Restore clears it, so each restore allows one more trigger.
 */
using Client.Game.Vision;

namespace Client.Game.Role {
    public class NpcChgStatusToMine : Npc {
        private bool m_IsBeTrigger;

        public NpcChgStatusToMine() {

            m_IsBeTrigger = false;
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void OnReceiveMessage(string key, object message) {
            base.OnReceiveMessage(key, message);

            if (key == "move_be_trigger" && !m_IsBeTrigger) {
                BeTrigger();
            }
        }

        private void BeTrigger() {
            m_IsBeTrigger = true;

            var actor = PlayerMgr.Singleton.GetActorByActorId(m_MapGridData.target);
            if (actor == null) {
                return;
            }

            ((VisionPlayer)actor.iPlayer).UpdateToStatus(m_MapGridData.status);
        }

        public override void Restore() {
            base.Restore();

            m_IsBeTrigger = false;
        }
    }
}
