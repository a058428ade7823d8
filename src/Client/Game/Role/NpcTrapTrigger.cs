/*
 * Implements the pressable switch that closes a trap. It adds the Trigger flag, which
 * IsCantMoveObstacle does not treat as blocking. It reacts to the three messages
 * Player.OnExecutePress sends to its cell: the start plays a sound, the press swaps to the second
 * sprite, and the end forwards "press_object_succ" to its friend group. NpcTrap handles that
 * message by closing.
 */
using UnityEngine;
using Client.Resource;

namespace Client.Game.Role
{
    /// <summary>
    /// 简易老鼠夹触发器
    /// </summary>
    public class NpcTrapTrigger : Npc
    {
        private SpriteRenderer spriteRenderer;

        public NpcTrapTrigger()
        {
            m_ObstaclesType = m_ObstaclesType | ObstaclesType.Trigger;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            switch (key)
            {
                //起始点
                case "press_object_start":
                    //播放音效
                    SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.BIRD_SWITTCH, null);
                    break;
                //踩下
                case "press_object":
                    BeTrigger();
                    break;
                //踩中加有效点
                case "press_object_end":
                    // Only this end message reaches the trap, so the trap reacts to the end of the
                    // press, not to its start.
                    SendMsgToGroup(mapGridData.friend, "press_object_succ");
                    break;
            }
        }

        /// <summary>
        /// 界面按键被踩下
        /// </summary>
        public void BeTrigger()
        {
            ChangeRes();
        }

        // 改变资源.
        private void ChangeRes()
        {
            if (gameObject == null)
            {
                return;
            }

            if (spriteRenderer == null)
            {
                //获取组件
                spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            }
            if (spriteRenderer == null)
            {
                return;
            }
            if (actorInfo.secResLink == null || actorInfo.secResLink.Length == 0)
            {
                return;
            }

            //更换贴图
            spriteRenderer.sprite = TSingleton<RTexture>.Singleton.LoadSprite(actorInfo.secResLink[0]);
        }

        public override void Restore()
        {
            base.Restore();
            if (m_RestoreEnable == false)
            {
                return;
            }
            // Skipped if the trigger was never pressed, since only ChangeRes caches the renderer.
            if (spriteRenderer != null)
            {
                //更换贴图
                spriteRenderer.sprite = TSingleton<RTexture>.Singleton.LoadSprite(actorInfo.resLink);
            }
        }
    }
}
