/*
 * Each test starts from a reset game, with an EventSystem and a window root canvas built in the
 * constructor, and Dispose destroys both afterwards. Windows are opened with UIManager.ShowWindow
 * by prefab path and found again by that same path through the Window helper. The tests then check
 * where a window sits under the root, what text it shows, what a click on its close button does,
 * how ToBack and Esc act on the window stack, and whether a bus message reaches a subscribed
 * window.
 */
using System;
using Client;
using Client.Messaging.Bus;
using Client.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The game's window framework with views read from Assets/Resources: opening by prefab path, clicks, the window
    // stack (ToBack, Esc) and messages to subscribed windows.
    public class UiTests : IDisposable
    {
        /// <summary>
        /// These prefab paths both open the windows and serve as the keys that GetWindow looks them
        /// up by.
        /// </summary>
        const string CourseNotStartPath = "Prefabs/UI/Main/Alert/CourseNotStart/CourseNotStart";
        const string WebTutorialPath = "Prefabs/UI/Main/WebTutorialPanel";
        const string LoadingPath = "Prefabs/UI/Common/UILoadingWindow";

        readonly GameObject m_EventSystem;
        readonly GameObject m_Root;

        /// <summary>
        /// The root object is created before WindowRoot.s_Current is used, and UIManager.Init runs
        /// last, once that root has been initialised.
        /// </summary>
        public UiTests()
        {
            TestSetup.ResetGame();
            m_EventSystem = new GameObject("EventSystem", typeof(EventSystem));
            m_Root = new GameObject("UIWindowRoot", typeof(RectTransform), typeof(Canvas), typeof(WindowRoot));
            WindowRoot.s_Current.InitRoot();
            TSingleton<UIManager>.Singleton.Init();
        }

        /// <summary>
        /// Objects are destroyed immediately, so the next test's constructor finds no leftover root
        /// or EventSystem.
        /// </summary>
        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(m_Root);
            UnityEngine.Object.DestroyImmediate(m_EventSystem);
        }

        static WWindow Window(string path)
        {
            return TSingleton<UIManager>.Singleton.GetWindow(path);
        }

        [Fact]
        public void ShowWindowOpensTheViewAtItsPrefabPathWithTheParam()
        {
            UIManager.ShowWindow(CourseNotStartPath, "2024-09-01 08:30:00");

            var window = Window(CourseNotStartPath);
            Assert.Equal("CourseNotStart", window.GetType().Name);
            Assert.True(window.gameObject.activeInHierarchy);
            // The view is a direct child of the root, named after the last segment of its prefab
            // path.
            Assert.Same(window.transform, WindowRoot.s_Current.transform.Find("CourseNotStart"));
            // From "2024-09-01 08:30:00" the window shows month and day as "09-01" and hour and
            // minute as "08:30".
            Assert.Equal("09-01", window.transform.Find("Panel/TimeDate").GetComponent<Text>().text);
            Assert.Equal("08:30", window.transform.Find("Panel/TimeSeconds").GetComponent<Text>().text);
        }

        [Fact]
        public void AClickOnTheCloseButtonReachesTheWindowsHandler()
        {
            UIManager.ShowWindow(CourseNotStartPath, "2024-09-01 08:30:00");
            var close = WindowRoot.s_Current.transform.Find("CourseNotStart/Panel/CloseButton").gameObject;

            // Click must report that it delivered the click to the button.
            Assert.True(EventSystem.Click(close));

            // The window is hidden, not removed, because it is still found by its path.
            Assert.False(Window(CourseNotStartPath).gameObject.activeSelf);
        }

        [Fact]
        public void ToBackLeavesTheWindowBelowOnTop()
        {
            UIManager.ShowWindow(WebTutorialPath);
            UIManager.ShowWindow(CourseNotStartPath, "2024-09-01 08:30:00");
            var below = Window(WebTutorialPath);
            var top = Window(CourseNotStartPath);

            // ToBack hides the top window and leaves the one below it active, and that window is
            // now the one that the following Esc closes.
            top.ToBack();

            Assert.False(top.gameObject.activeSelf);
            Assert.True(below.gameObject.activeSelf);
            TSingleton<UIManager>.Singleton.OnEscPress();
            Assert.False(below.gameObject.activeSelf);
        }

        [Fact]
        public void EscGoesToTheTopWindowOnly()
        {
            UIManager.ShowWindow(CourseNotStartPath, "2024-09-01 08:30:00");
            UIManager.ShowWindow(WebTutorialPath);

            // Only the window opened last is closed, and the earlier one stays active.
            TSingleton<UIManager>.Singleton.OnEscPress();

            Assert.False(Window(WebTutorialPath).gameObject.activeSelf);
            Assert.True(Window(CourseNotStartPath).gameObject.activeSelf);
        }

        [Fact]
        public void AMessageReachesTheWindowThatSubscribedToIt()
        {
            UIManager.ShowWindow(LoadingPath);
            var loading = Window(LoadingPath);
            Assert.True(loading.gameObject.activeSelf);

            MessageBusManager.AddMessage("loading_end", 0);
            // The window is checked only after one engine frame has passed since the message was
            // posted.
            Engine.Step();

            Assert.False(loading.gameObject.activeSelf);
        }
    }
}
