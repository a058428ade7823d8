/*
 * VisionPlayer variant that gives the head a texture per status, shows the book/jian child only
 * during Attack, and plays a sound per status. OnStart subscribes OnNotArriveTarget to
 * ExecutionMgr, which the base turns into Lose, and OnDestroy removes it. Win and Lose turn the
 * piece round at once; Crash shows the dizzy head and does the same after 1 s.
 */
using Client.Resource;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Client.Game.Vision {
    public class VisionPlayerBooker : VisionPlayer {

        private GameObject jianObj;
        private Material material;

        private AudioSource moveSource;

        #region Unity Callback
        
        protected override void OnStart() {
            base.OnStart();

            ExecutionMgr.Singleton.onNotArriveTarget += OnNotArriveTarget;

            // Cached in OnStart, which Init calls before its first UpdateToStatus, so both are set
            // when UpdateToStatus uses them.
            material = transform.Find("book/head").GetComponent<Renderer>().material;
            jianObj = transform.Find("book/jian").gameObject;
        }

        void OnDestroy() {
            ExecutionMgr.Singleton.onNotArriveTarget -= OnNotArriveTarget;
        }
        #endregion

        public override void UpdateToStatus(PlayerStatus status) {
            base.UpdateToStatus(status);

            string texturePath = "head_normal";
            if (status == PlayerStatus.Crash) {
                texturePath = "head_dizzy";
                StartCoroutine(DelayFinishStatus(status));
            } else if (status == PlayerStatus.Win) {
                AudioManager.Singleton.Play(AUDIO_TYPE.GAME_SUCC);
                RotateBack();

                texturePath = "head_smile";
            } else if (status == PlayerStatus.Lose) {
                AudioManager.Singleton.Play(AUDIO_TYPE.GAME_LOSE);
                RotateBack();

                texturePath = "head_sad";
            }

            // The texture is reloaded on every call, including repeats of the same status.
            material.mainTexture = RTexture.Singleton.LoadTexture2DFullName("Prefabs/CommonModel/Textures/BookerPlayer", texturePath);
            jianObj.SetActive(status == PlayerStatus.Attack);
        }

        protected void RotateBack() {
            // Sets an absolute rotation, dropping the current facing; the stored heading is left
            // unchanged.
            transform.rotation = Quaternion.AngleAxis(180, rotateAxis);
        }

        IEnumerator DelayFinishStatus(PlayerStatus status) {
            yield return new WaitForSeconds(1f);

            AudioManager.Singleton.Play(AUDIO_TYPE.GAME_LOSE);
            RotateBack();
        }

        public override void PlayerStatusSound(PlayerStatus status) {
            base.PlayerStatusSound(status);

            AudioManager.Singleton.Stop(moveSource);
            // The walk loop starts only when coming into Moving from another status, since
            // curStatus still holds the previous one here.
            if (status == PlayerStatus.Moving) {
                if (curStatus != status) moveSource = AudioManager.Singleton.Play(AUDIO_TYPE.BOOKER_WALK);
            } else if (status == PlayerStatus.Rotation) {
                AudioManager.Singleton.Play(AUDIO_TYPE.PLAYER_ROTATE);
            } else if (status == PlayerStatus.Push) {
                AudioManager.Singleton.Play(AUDIO_TYPE.PLAYER_PUSH_BOX);
            } else if (status == PlayerStatus.Attack) {
                AudioManager.Singleton.Play(AUDIO_TYPE.BOOKER_ATTACK);
            }
        }
    }
}
