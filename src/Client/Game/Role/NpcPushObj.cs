/*
 * Implements a pushable object driven by grid messages. "push_object" records whether the push
 * ends in a drop, "push_object_to" sets the destination tile, and "push_object_speed" starts the
 * move with a push sound. On arrival it sends "drop_object" to the destination. If a drop was
 * recorded, it also switches to the first secondary sprite.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Client.Game.Map;
using Client.Resource;
using DG.Tweening;

namespace Client.Game.Role
{
    public class NpcPushObj : Npc
    {
        private SpriteRenderer spriteRenderer;
        private bool m_IsDrop;
        private DG.Tweening.Tweener m_Tweener;

        public NpcPushObj()
        {
            m_ObstaclesType |= ObstaclesType.Push;
        }

        /// <summary>
        /// base.OnReceiveMessage is not called, so only these three keys are handled. The message
        /// must be a bool, a MapRectData or a float to match each cast.
        /// </summary>
        public override void OnReceiveMessage(string key, object message)
        {
            if(key == "push_object")
            {
                OnPush((bool)message);
            }

            if(key == "push_object_to")
            {
                PushTo((MapRectData)message);
            }

            if (key == "push_object_speed")
            {
                PushSpeed((float)message);
            }
        }

        private void PushTo(MapRectData rectData)
        {
            m_MapRectData.CopyTo(rectData);
        }
        
        public void OnPush(bool isDrop)
        {
            // A drop clears the obstacle flag at once, so IsDead is already true while the object
            // is still moving.
            if (isDrop)
            {
                m_IsObstacle = false;
            }
            m_IsDrop = isDrop;
        }

        private void PushSpeed(float speed)
        {
            AudioSource audioSource = SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.PLAYER_PUSH_BOX, null);

            // speed is the tween duration in seconds. m_IsDrop is read when the tween completes,
            // not when it starts.
            m_Tweener = transform.DOMove(m_MapRectData.GetPosition(), speed).SetEase(Ease.Linear).OnComplete(() => 
            {
                SendMsgToGrid(m_MapRectData, "drop_object");
                EndPush(m_IsDrop);

                SingletonMono<AudioManager>.Singleton.Stop(audioSource);
            });
        }

        /// <summary>
        /// A push without a drop leaves the sprite as it is. The renderer is looked up once and
        /// cached, and secResLink needs at least one entry.
        /// </summary>
        private void EndPush(bool isDrop)
        {
            if (gameObject == null || !isDrop) return;
            if (spriteRenderer == null)
            {
                spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            }
            if (spriteRenderer == null) return;
            if (actorInfo.secResLink == null) return;
            if (actorInfo.secResLink.Length == 0) return;
            spriteRenderer.sprite = RTexture.Singleton.LoadSprite(actorInfo.secResLink[0]);
        }

        public override bool IsDead()
        {
            return !isObstacle;
        }

        public override void Restore()
        {
            base.Restore();
            if (!m_RestoreEnable) return;
            m_IsDrop = false;
            // The renderer is only cached after a drop, so this resets the sprite only when it was
            // changed.
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = RTexture.Singleton.LoadSprite(actorInfo.resLink);
            }
            if (m_Tweener != null)
            {
                // Kill without completing skips the "drop_object" message and the sound stop.
                m_Tweener.Kill();
                m_Tweener = null;
            }
        }
    }
}
