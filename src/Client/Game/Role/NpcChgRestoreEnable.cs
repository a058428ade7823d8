/*
 * On its first "move_be_trigger" message, this Npc finds the actor NpcMgr holds under its grid
 * data's target and sets that actor's restoreEnable to false. The flag is set before the lookup,
 * so a missing actor still uses up the trigger.
 */
namespace Client.Game.Role {
    public class NpcChgRestoreEnable : Npc {
        private bool m_IsBeTrigger;

        public NpcChgRestoreEnable() {

            m_IsBeTrigger = false;
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void OnReceiveMessage(string key, object message) {
            base.OnReceiveMessage(key, message);

            if (key == "move_be_trigger" && !m_IsBeTrigger) {
                BeTrigger();
            }
        }

        public void BeTrigger() {
            m_IsBeTrigger = true;

            var actor = NpcMgr.Singleton.GetActorByActorId(m_MapGridData.target);
            if (actor == null) {
                return;
            }

            actor.restoreEnable = false;
        }
    }
}
