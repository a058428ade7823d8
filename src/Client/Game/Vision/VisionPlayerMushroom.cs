/*
 * VisionPlayer variant that shows the sad texture while in IdleSad and the normal one otherwise.
 * It also plays its own move and turn sounds.
 */
using Client.Resource;
using DG.Tweening;
using UnityEngine;

namespace Client.Game.Vision {
    public class VisionPlayerMushroom : VisionPlayer {

        private Material material;

        private AudioSource moveSource;

        protected override void OnStart() {
            // Cached before base OnStart, because Init calls OnStart before its first
            // UpdateToStatus and that call needs the material.
            material = transform.Find("MoguPlayer/mogu").GetComponent<Renderer>().material;
            base.OnStart();
        }

        public override void UpdateToStatus(PlayerStatus status) {
            base.UpdateToStatus(status);

            string texturePath = "mogu_col";
            if (status == PlayerStatus.IdleSad) {
                texturePath = "mogu_sad";
            }
            // The texture is reloaded on every status call, repeats included.
            material.mainTexture = RTexture.Singleton.LoadTexture2DFullName("Prefabs/Model/Textures/MoguPlayer", texturePath);
        }

        public override void PlayerStatusSound(PlayerStatus status) {

            AudioManager.Singleton.Stop(moveSource);
            // The move sound restarts only when Moving is newly entered, since curStatus has not
            // yet changed.
            if (status == PlayerStatus.Moving) {
                if (curStatus != status) moveSource = AudioManager.Singleton.Play(AUDIO_TYPE.MOGU_MOVE);
            } else if (status == PlayerStatus.Rotation) {
                AudioManager.Singleton.Play(AUDIO_TYPE.PLAYER_ROTATE);
            }
        }
    }
}
