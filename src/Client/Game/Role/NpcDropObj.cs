/*
 * Drop Npc that, on "drop_object", stops being an obstacle and plays a drop sound.
 */
using Client.Game.Map;

namespace Client.Game.Role
{
    public class NpcDropObj : Npc
    {
        public NpcDropObj()
        {
            m_ObstaclesType |=ObstaclesType.Drop;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "drop_object")
            {
                EndDrop();
            }
        }

        public void EndDrop()
        {
            isObstacle = false;

            // Actor ids 21007, 21008 and 21009 play the water sound, and any other id plays the
            // hole sound.
            if (m_ActorInfo.id == 21007 || m_ActorInfo.id == 21008 || m_ActorInfo.id == 21009)
            {
                AudioManager.Singleton.Play(AUDIO_TYPE.DROP_WATER, null);
            }
            else
            {
                AudioManager.Singleton.Play(AUDIO_TYPE.DROP_HOLE, null);
            }
        }

        /// <summary>
        /// Restore adds nothing to the Npc behaviour.
        /// </summary>
        public override void Restore()
        {
            base.Restore();
        }
    }
}
