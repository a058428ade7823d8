/*
 * Runs game scripts on the headless engine. Each test starts from TestSetup.ResetGame in the
 * constructor, builds objects, advances simulated time with Engine.RunSeconds, checks what the
 * scripts did and then cleans up. The cases cover fixed steps under timeScale, a loader panel's
 * spinner timed in scaled seconds, and a drag held inside a box of four named marker objects.
 */
using Client.Game.Vision;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // Scripts of the game that lean on the engine's clock and input.
    public class EngineTests
    {
        public EngineTests()
        {
            TestSetup.ResetGame();
        }

        [Fact]
        public void FixedStepsFollowTheSimulatedClockAndTimeScale()
        {
            Time.timeScale = 1f;
            var deck = new GameObject("deck").AddComponent<VisionNpcDeck>();
            int calls = 0;
            deck.Init(() => calls++);
            Engine.RunSeconds(1f);
            // About 50 calls come in one simulated second at scale 1. The 49–51 window allows one
            // step either way for where the second starts and ends.
            Assert.InRange(calls, 49, 51);

            Time.timeScale = 0f;
            calls = 0;
            Engine.RunSeconds(1f);
            // Scale goes back to 1 before the assert, so a failing check does not leave the clock
            // stopped.
            Time.timeScale = 1f;
            Assert.Equal(0, calls);
            Object.DestroyImmediate(deck.gameObject);
        }

        [Fact]
        public void NetLoaderShowsItsSpinnerAfterOneScaledSecond()
        {
            new GameObject("UIWindowRoot", typeof(RectTransform), typeof(Canvas), typeof(Client.UI.WindowRoot));
            var path = "Prefabs/UI/Common/UINetLoaderPanel";
            Client.UI.UIManager.ShowWindow(path);
            var spinner = ((Client.UINetLoaderPanel)Client.UI.UIManager.Singleton.GetWindow(path)).loading;
            Time.timeScale = 0.5f;
            // At scale 0.5, 1.9 s gives 0.95 scaled seconds, just under one. The next 0.2 s brings
            // it to 1.05.
            Engine.RunSeconds(1.9f);
            Assert.False(spinner.activeSelf);
            Engine.RunSeconds(0.2f);
            Time.timeScale = 1f;
            Assert.True(spinner.activeSelf);

            Client.UI.UIManager.HideWindow(path);
            Client.UI.UIManager.ShowWindow(path);
            Client.UI.UIManager.HideWindow(path);
            // 1.5 s at scale 1 passes the one-second mark after the last show, so the spinner must
            // stay off once the panel is hidden.
            Engine.RunSeconds(1.5f);
            Assert.False(spinner.activeSelf);
            Object.DestroyImmediate(GameObject.Find("UIWindowRoot"));
        }

        [Fact]
        public void DraggedUiStaysInsideTheMarkedBox()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            foreach (var mark in new[] { "Top:0,800", "Down:0,200", "Left:300,0", "Right:900,0" })
            {
                var parts = mark.Split(':', ',');
                new GameObject(parts[0]).transform.position = new Vector3(float.Parse(parts[1]), float.Parse(parts[2]));
            }
            var target = new GameObject("far", typeof(RectTransform), typeof(UnityEngine.UI.Image));
            target.transform.SetParent(canvas.transform, false);
            target.transform.position = new Vector3(1800, 1000);
            var card = new GameObject("card", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(DragUI));
            card.transform.SetParent(canvas.transform, false);
            card.transform.position = new Vector3(500, 500);

            EventSystem.Drag(card, target);

            // The drag aims at (1800, 1000), beyond Right's x of 900 and Top's y of 800, so the
            // card must stop on that corner.
            Assert.Equal(new Vector3(900, 800), card.transform.position);
            foreach (var name in new[] { "Canvas", "Top", "Down", "Left", "Right" }) Object.DestroyImmediate(GameObject.Find(name));
        }
    }
}
