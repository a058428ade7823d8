/*
 * Implements a trap NPC that closes when its paired trigger reports a successful press. The
 * constructor adds the BeTrigger flag, which Player.IsCantMoveObstacle treats as blocking. On
 * "press_object_succ" the trap clears isObstacle, swaps to its second sprite and shrinks its child
 * parts to zero with a DOTween sequence. It then points the camera at itself and plays the close
 * sound. Restore undoes the scale, visibility and sprite changes when restoring is enabled.
 */
using UnityEngine;
using DG.Tweening;
using Client.Resource;
using Client.Game.Code;
using Client.Game.Map;

namespace Client.Game.Role
{
    /// <summary>
    /// 简易老鼠夹
    /// </summary>
    public class NpcTrap : Npc
    {
        private SpriteRenderer spriteRenderer;
        private bool hasTexture;

        public NpcTrap()
        {
            m_ObstaclesType = m_ObstaclesType | ObstaclesType.BeTrigger;
            hasTexture = false;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            switch (key)
            {
                case "press_object_succ":
                    OnTriggerSucc();
                    break;
            }
        }

        /// <summary>
        /// 触发成功
        /// </summary>
        private void OnTriggerSucc()
        {
            isObstacle = false;
            DoDisapper();
            //自动聚焦NPC获得胜利时刻
            TSingleton<MapMgr>.Singleton.SetCameraFollow(this.transform);
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.TRAP_CLOSE, null);
        }

        private void Dead()
        {
            // Hides the object only when no child named "texture" was found. A trap with that
            // child stays visible and shows its closed sprite.
            if (gameObject != null && hasTexture == false)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 消失
        /// </summary>
        private void DoDisapper()
        {
            ChangeRes();
            // GetComponentsInChildren includes the root, which the name check skips; any child
            // that shares the root's name is skipped as well.
            Transform[] transform_arr = gameObject.transform.GetComponentsInChildren<Transform>();
            Sequence mySequence = DOTween.Sequence();
            for (int i = 0; i < transform_arr.Length; i++)
            {
                if (transform_arr[i].name == gameObject.name)
                {
                    continue;
                }

                if (transform_arr[i].name == "texture")
                {
                    // The "texture" child keeps its scale and only records that it exists, which
                    // decides whether Dead hides the object.
                    hasTexture = true;
                    continue;
                }

                // Join makes every remaining part shrink together over 0.6 seconds. The callback
                // appended after them runs Dead once all of them have finished.
                mySequence.Join(transform_arr[i].DOScale(0, 0.6f));
            }

            mySequence.AppendCallback(Dead);
        }

        private void ResetScale()
        {
            Transform[] transform_arr = gameObject.transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < transform_arr.Length; i++)
            {
                if (transform_arr[i].name == gameObject.name)
                {
                    continue;
                }

                if (transform_arr[i].name == "texture")
                {
                    continue;
                }

                transform_arr[i].localScale = Vector3.one;
            }
        }

        public override void Restore()
        {
            base.Restore();
            if (m_RestoreEnable == false)
            {
                return;
            }
            ResetScale();
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
            // spriteRenderer is cached only after ChangeRes has run, so a trap that never closed
            // skips this step. The original sprite is copied from the "texture" child of the
            // prefab at resLink.
            if (spriteRenderer != null)
            {
                GameObject go = TSingleton<RPrefab>.Singleton.Load(actorInfo.resLink);
                if (go.transform.Find("texture") != null)
                {
                    SpriteRenderer texture = go.transform.Find("texture").GetComponent<SpriteRenderer>();
                    if (texture != null)
                    {
                        spriteRenderer.sprite = texture.sprite;
                    }
                }
            }
        }

        private void ChangeRes()
        {
            if (gameObject == null)
            {
                return;
            }
            // Searches the children (unlike the trigger, which looks on the root) and caches the
            // first SpriteRenderer found.
            if (spriteRenderer == null)
            {
                //获取组件
                spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
            }
            if (spriteRenderer == null)
            {
                return;
            }
            // Without a second resource the sprite is left as it is, but the shrink animation
            // still runs.
            if (actorInfo.secResLink == null || actorInfo.secResLink.Length == 0)
            {
                return;
            }

            //更换贴图
            spriteRenderer.sprite = TSingleton<RTexture>.Singleton.LoadSprite(actorInfo.secResLink[0]);
        }
    }
}
