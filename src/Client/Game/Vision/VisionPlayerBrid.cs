/*
 * VisionPlayer variant that only changes sounds. Every status call stops the last move sound,
 * entering Moving from another status starts the bird move sound, and Rotation plays the turn
 * sound.
 */
using Client.Resource;
using DG.Tweening;
using UnityEngine;

namespace Client.Game.Vision {
    public class VisionPlayerBrid : VisionPlayer {

        private AudioSource moveSource;

        protected override void OnStart() {
            base.OnStart();
        }

        public override void PlayerStatusSound(PlayerStatus status) {

            AudioManager.Singleton.Stop(moveSource);
            if (status == PlayerStatus.Moving) {
                if (curStatus != status) moveSource = AudioManager.Singleton.Play(AUDIO_TYPE.BIRD_MOVE);
            } else if (status == PlayerStatus.Rotation) {
                AudioManager.Singleton.Play(AUDIO_TYPE.PLAYER_ROTATE);
            }
        }
    }
}
