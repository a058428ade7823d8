/*
 * Builds a player object with an Animator child and moves it one step forward on the simulated
 * clock. The clock is advanced in two slices: after the first the move must be under way but not
 * finished, and after the second it must be complete with both callbacks fired. The finally block
 * destroys the object even when an assertion fails.
 */
using Client.Game.Code;
using Client.Game.Vision;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // DOTween moves of the game's characters on the simulated clock.
    public class TweenTests
    {
        [Fact]
        public void PlayerMoveEndsWhenItsTweenHasArrived()
        {
            var go = new GameObject("Player");
            // The Animator sits on a child named Model, placed under the player without keeping
            // its world position.
            new GameObject("Model", typeof(Animator)).transform.SetParent(go.transform, false);
            var player = go.AddComponent<VisionPlayer>();
            try
            {
                player.Init(1, 0, 0);
                Vector3 start = player.transform.position;
                Vector3 target = player.ForwardPositionForStep(1f);
                bool left = false, arrived = false;

                player.OnMoveAction(target, ErrorCode.Finish, () => left = true, () => arrived = true);

                // Partway through, the player should be between 0.3 and 0.7 units from where it
                // started, and the arrival callback has not fired yet.
                Engine.RunSeconds(0.35f);
                Assert.False(arrived);
                Assert.InRange(Vector3.Distance(start, player.transform.position), 0.3f, 0.7f);

                // 0.75 s in total is enough for the move to finish and end exactly on the target.
                Engine.RunSeconds(0.4f);
                Assert.True(left);
                Assert.True(arrived);
                Assert.Equal(target, player.transform.position);
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }
    }
}
