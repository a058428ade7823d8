/*
 * VisionPlayer variant for the home screen. UpdateToStatus replaces the base version with
 * UpdatePlayerStatus, where HomeIdle takes the place Idle has in the base. It then plays a sound
 * or turns round per status and shows the book/jian child only during Attack. OnSayHelloAction and
 * OnClickBackAction hold their status for a given time before finishing, and no ExecutionMgr event
 * is subscribed.
 */
using Client.Resource;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Client.Game.Vision {
    public class VisionPlayerHomeBooker : VisionPlayer {

        private GameObject jianObj;
        private Material material;

        private AudioSource moveSource;

        #region Unity Callback
        
        protected override void OnStart() {
            base.OnStart();
            // Cached in OnStart, which Init calls before its first UpdateToStatus, so jianObj is
            // set when that method uses it.
            material = transform.Find("book/head").GetComponent<Renderer>().material;
            jianObj = transform.Find("book/jian").gameObject;
        }

        void OnDestroy() {
        }
        #endregion

        public override void UpdateToStatus(PlayerStatus status) {
            UpdatePlayerStatus(status);

            switch (status) {
                case PlayerStatus.Crash: {
                    // After 1 s the lose sound plays and the piece turns round.
                    StartCoroutine(DelayFinishStatus(status));
                    break;
                }

                case PlayerStatus.Win: {
                    AudioManager.Singleton.Play(AUDIO_TYPE.GAME_SUCC);
                    RotateBack();
                    break;
                }

                // Unlike Win, Lose does not turn the piece round.
                case PlayerStatus.Lose: {
                    AudioManager.Singleton.Play(AUDIO_TYPE.GAME_LOSE);
                    break;
                }

                case PlayerStatus.HomeHello: {
                    AudioManager.Singleton.Play(AUDIO_TYPE.SAYHELLO);
                    break;
                }

                case PlayerStatus.HomeTouch: {
                    AudioManager.Singleton.Play(AUDIO_TYPE.HOMNEBACK);
                    break;
                }

                case PlayerStatus.HomeIdle: {
                    break;
                }
            }

            jianObj.SetActive(status == PlayerStatus.Attack);
        }

        public void UpdatePlayerStatus(PlayerStatus status) {
            // As in the base, the sound hook runs before the unchanged-status check and before
            // curStatus changes.
            PlayerStatusSound(status);

            if (curStatus == status) return;
            // Between two non-HomeIdle statuses any pending reset is cleared and fired again
            // before the new status integer is set; entering HomeIdle fires it after.
            if (curStatus != PlayerStatus.HomeIdle && status != PlayerStatus.HomeIdle) {
                animator.ResetTrigger("reset");
                animator.SetTrigger("reset");
            }

            curStatus = status;

            animator.SetInteger("status", (int)status);
            if (status == PlayerStatus.HomeIdle) {
                animator.SetTrigger("reset");
            }
        }

        /// <summary>
        /// The status stays HomeHello after the wait; only a later call changes it.
        /// </summary>
        public void OnSayHelloAction(float time, System.Action action) {

            UpdateToStatus(PlayerStatus.HomeHello);
            m_WaitTimer = DOVirtual.DelayedCall(time, () => {

                BehaviorFinish(action);
                m_WaitTimer = null;
            });
        }

        public void OnClickBackAction(float time, System.Action action) {
            UpdateToStatus(PlayerStatus.HomeTouch);
            m_WaitTimer = DOVirtual.DelayedCall(time, () => {

                BehaviorFinish(action);
                m_WaitTimer = null;
            });
        }

        /// <summary>
        /// Sets an absolute 180-degree rotation about rotateAxis, dropping the current facing.
        /// </summary>
        protected void RotateBack() {
            transform.rotation = Quaternion.AngleAxis(180, rotateAxis);
        }

        IEnumerator DelayFinishStatus(PlayerStatus status) {
            yield return new WaitForSeconds(1f);

            AudioManager.Singleton.Play(AUDIO_TYPE.GAME_LOSE);
            RotateBack();
        }

        public override void PlayerStatusSound(PlayerStatus status) {
            base.PlayerStatusSound(status);

            // curStatus still holds the previous status here, so the walk sound starts only when
            // Moving is newly entered.
            AudioManager.Singleton.Stop(moveSource);
            if (status == PlayerStatus.Moving) {
                if (curStatus != status) moveSource = AudioManager.Singleton.Play(AUDIO_TYPE.BOOKER_WALK);
            } else if (status == PlayerStatus.Rotation) {
                AudioManager.Singleton.Play(AUDIO_TYPE.PLAYER_ROTATE);
            }
            else if (status == PlayerStatus.Attack) {
                AudioManager.Singleton.Play(AUDIO_TYPE.BOOKER_ATTACK);
            }
        }
    }
}
