/*
 * Drives the game end to end from a cold boot. Each test lays the boot scene, points the game's
 * URLs at an in-process HTTP server, and feeds scripted click, type, wait, key and pause commands
 * through the Player's command loop. It then checks which windows are active, which toasts show
 * and how often each route appears in the server's request log. The constructor resets the game,
 * starts the server and wipes saved preferences, so every test begins as a first start. Dispose
 * quits the game, waits briefly for replies still owed, and only then stops the server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Client;
using Client.UI;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The start: the Player lays the boot scene, the game starts itself from there, and the version check, the log-ins,
    // the log-out and the return from the background run through the Player's command loop against an in-process
    // stand-in server.
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Window lookups in UIManager go by these exact resource paths, so each constant must
        /// match its prefab path character for character.
        /// </summary>
        const string LoadBarPath = "Prefabs/UI/Loading/UIResourceLoadWindow";
        const string UpdatePath = "Prefabs/UI/Main/VersionUpdateView";
        const string BeginPath = "Prefabs/UI/Login/UIBeginGameWindow";
        const string ProtocolPath = "Prefabs/UI/Login/UIUserProtocolWindow";
        const string PhonePath = "Prefabs/UI/Login/UIUserLoginWindow";
        const string AccountPath = "Prefabs/UI/Login/UIUserAccountLoginWindow";
        const string LoadingPath = "Prefabs/UI/Common/UILoadingWindow";
        const string HubPath = "Prefabs/UI/Main/UIMainHudWindow";
        const string RemindPath = "Prefabs/UI/Main/UICommonRemindPanel";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own server and an
        /// empty request log.
        /// </summary>
        readonly GameServer.Server m_Server = new GameServer.Server();
        /// <summary>
        /// Sent searches this text, so its counts cover the whole test, including a second Boot in
        /// the same test.
        /// </summary>
        readonly StringWriter m_Requests = new StringWriter();

        public StartTests()
        {
            TestSetup.ResetGame();
            // Assembly.Load throws if either assembly can't be found, so a missing build fails the
            // constructor before any test body runs.
            foreach (var name in new[] { "Assembly-CSharp", "Plugins" }) Assembly.Load(name);
            Fresh();
            // Server threads write here while the test thread reads it through Sent, hence the
            // synchronized wrapper.
            m_Server.Log = TextWriter.Synchronized(m_Requests);
            // Port 0 lets the system pick a free port; BaseUrl then carries that port, and Boot
            // copies it into the game's config.
            m_Server.Start(0);
            // A first start: nothing saved.
            PlayerPrefs.DeleteAll();
            DataManager.Singleton.GetData<PlayerSetting>().Clear();
        }

        public void Dispose()
        {
            // Quitting first lets the game's OnApplicationQuit run while the server can still
            // answer.
            Quit();
            // Requests still on their way get their replies before the server goes.
            TestSetup.Settle(0.3);
            Fresh();
            // Cleared so nothing loaded after this test is laid by Scenes.Lay until the next Boot
            // sets it again.
            SceneManager.SceneBuilder = null;
            // Stopped last, after the settle, so no reply is cut off mid-request.
            m_Server.Stop();
        }

        /// <summary>As a new process: no objects, input locks or time scale left by a test.</summary>
        static void Fresh()
        {
            Quit();
            // Reads a private static field by reflection; a renamed field makes GetField return
            // null and this line throw. Locks left in the set would keep input blocked in the next
            // test.
            var locks = (HashSet<object>)typeof(WindowRoot).GetField("s_EventSystemLocks", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            locks.Clear();
            // A test that paused or slowed time would otherwise carry that scale into the next
            // one.
            Time.timeScale = 1f;
        }

        /// <summary>Unity's part of quitting: OnApplicationQuit, then every object goes.</summary>
        static void Quit()
        {
            // ClientApp may not exist yet, as in the constructor's Fresh before any Boot.
            if (ClientApp.Singleton != null) ClientApp.Singleton.OnApplicationQuit();
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                // Only roots are destroyed, and their children go with them. The null check comes
                // first because Unity reports a destroyed object as null, and reading parent on it
                // would throw.
                if (t != null && t.parent == null) UnityEngine.Object.DestroyImmediate(t.gameObject);
            }
        }

        /// <summary>The program's start: the boot scene; the game's settings then point at the test server.</summary>
        void Boot()
        {
            // The builder must be in place before LoadNow, so the boot scene is laid by
            // Scenes.Lay.
            SceneManager.SceneBuilder = Scenes.Lay;
            SceneManager.LoadNow(Scenes.Boot);
            // ClientApp reads game.xml on its first frame and opens the load bar on its second; the version check
            // goes out when the bar is full.
            Until(() => UIManager.Singleton.GetWindow(LoadBarPath) != null, "the load bar");
            // These URLs are rewritten after game.xml has been read and before the bar fills, so
            // the version check reaches the test server. All of them get the same base URL through
            // the chained assignments.
            var config = GameConfig.Singleton;
            config.ServerInterFaceBaseURL = config.CodeBoxInterfaceBaseUrl = config.CodeBox2InterfaceBaseUrl = m_Server.BaseUrl;
            config.AppleInnerBaseUrl = config.H5InterFaceBaseURL = config.WxBaseUrl = config.DotLogBaseUrl = m_Server.BaseUrl;
        }

        /// <summary>Commands through the Player's loop, as from a script.</summary>
        static void Play(params string[] commands)
        {
            // CompleteAdding marks the end of the script, so a consumer taking from the queue
            // stops after the last command instead of blocking for more.
            var queue = new BlockingCollection<string>();
            foreach (var command in commands) queue.Add(command);
            queue.CompleteAdding();
            Program.Run(queue, false);
        }

        /// <summary>Runs frames (real time passing, for the server's replies) until the condition holds.</summary>
        static void Until(Func<bool> condition, string what)
        {
            // A failed wait names the awaited thing in the assertion message, so a timeout says
            // which step stalled.
            Assert.True(TestSetup.Until(condition, 20), "timed out waiting for " + what);
        }

        static bool Active(string path)
        {
            return UIManager.Singleton.GetWindowActive(path);
        }

        static Transform Window(string path)
        {
            // GetWindow can return null, as Boot's wait shows, so this throws when the window was
            // never opened.
            return UIManager.Singleton.GetWindow(path).transform;
        }

        static string Text(string windowPath, string path)
        {
            // Transform.Find returns null for a wrong child path, which makes GetComponent throw
            // here.
            return Window(windowPath).Find(path).GetComponent<Text>().text;
        }

        static string[] Toasts()
        {
            var toast = WindowRoot.s_Current.windowTop.Find("Toast");
            // Returns an empty array when no Toast object exists under the current root's top
            // layer. Otherwise it gives the texts of the active Text components only, because
            // GetComponentsInChildren without true skips inactive objects.
            return toast == null ? new string[0] : toast.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        int Sent(string route)
        {
            string log = m_Requests.ToString();
            int count = 0;
            // The trailing space stops a route from matching a longer one that starts with it, and
            // searching from at + 1 moves past each hit. For example, two lines "POST
            // /user/openApp ..." give 2.
            for (int at = log.IndexOf("POST " + route + " "); at >= 0; at = log.IndexOf("POST " + route + " ", at + 1)) count++;
            return count;
        }

        void ToTheStartWindow()
        {
            Boot();
            Until(() => Active(BeginPath), "the start window");
        }

        void LogInByPhone(string mobile)
        {
            ToTheStartWindow();
            // PrivateBtn and ConfirmBtn accept the agreement first; 123456 is the code this server
            // accepts, while 654321 is refused elsewhere in these tests.
            Play("click PrivateBtn", "click ConfirmBtn", "click LoginBtn", "type Mobile " + mobile, "type Code 123456", "click OkBtn");
            // The hub counts as reached only once the loading window is gone as well.
            Until(() => Active(HubPath) && !Active(LoadingPath), "the hub");
        }

        [Fact]
        public void BootLoadsChecksTheVersionAndOffersTheUpdateWhenTheServersIsNewer()
        {
            // The false argument goes with the "later" path taken below; the update is not forced.
            m_Server.SetLatestVersion(101, false);
            Boot();

            Until(() => Active(UpdatePath), "the update prompt");
            Assert.False(Active(BeginPath));
            // Exactly one of each request, so the version check is not repeated while the prompt
            // is up.
            Assert.Equal(1, Sent("/version/getVersionUrl"));
            Assert.Equal(1, Sent("/base/getVersion"));
            // The load bar closes once the update prompt shows.
            Assert.False(Active(LoadBarPath));
            Assert.Equal("修复了一些问题", Text(UpdatePath, "Parents/Text"));

            // Not a forced update: "later" goes on to the start window.
            Play("click NoBtn");
            Assert.False(Active(UpdatePath));
            Assert.True(Active(BeginPath));
        }

        [Fact]
        public void EveryLogInButtonAsksForTheAgreementFirst()
        {
            ToTheStartWindow();

            // Each button must open only the agreement. Closing it before the next button starts
            // each pass from the same start window.
            foreach (var button in new[] { "LoginBtn", "AccountBtn", "WxLoginBtn" })
            {
                Play("click " + button);
                Assert.True(Active(ProtocolPath), button);
                Assert.False(Active(PhonePath) || Active(AccountPath) || Window(BeginPath).Find("fader/PCWechat").gameObject.activeSelf, button);
                Play("click UIUserProtocolWindow/CloseBtn");
            }
            // Merely closing the agreement leaves the saved flag at 0.
            Assert.Equal(0, TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0));

            Play("click ServiceBtn");
            // The service text waits on a server reply, so Until is used; the privacy text after
            // it is checked at once.
            Until(() => Text(ProtocolPath, "ScrollView/Viewport/Content").StartsWith("用户协议"), "the service agreement from /user/getPrivacy");
            Play("click PrivateUnSelect");
            Assert.StartsWith("隐私政策", Text(ProtocolPath, "ScrollView/Viewport/Content"));
            Play("click ConfirmBtn");
            Assert.False(Active(ProtocolPath));
            Assert.Equal(1, TSingleton<PlayerPrefsSystem>.Singleton.GetInt("protoceToggle", 0));

            Play("click LoginBtn");
            Assert.True(Active(PhonePath));
        }

        [Fact]
        public void PhoneLogInShowsTheServersRefusalOfAWrongCodeThenEntersTheHub()
        {
            ToTheStartWindow();
            Play("click PrivateBtn", "click ConfirmBtn", "click LoginBtn", "type Mobile 13800000001", "click SendBtn");
            // The code request goes out asynchronously, so the test waits for it to be logged.
            Until(() => Sent("/user/sendMobileCode") == 1, "the SMS code request");

            Play("type Code 654321", "click OkBtn");
            Until(() => Toasts().Contains("验证码错误"), "the server's refusal");
            // After a refused code the phone window stays open and the hub does not appear.
            Assert.True(Active(PhonePath));
            Assert.False(Active(HubPath));

            Play("type Code 123456", "click OkBtn");
            Until(() => Active(HubPath) && !Active(LoadingPath), "the hub");
            Assert.False(Active(PhonePath));
            Assert.Equal("Begin", SceneManager.GetActiveScene().name);
            Assert.Equal("13800000001", DataManager.Singleton.playerData.Mobile);
            Assert.Equal("10", Text(HubPath, "RTopGroup/LifeBtn/LifeCount"));
        }

        [Fact]
        public void PhoneLogInChecksTheCodeLengthBeforeThePhoneNumberAndHoldsSendForSixtySeconds()
        {
            ToTheStartWindow();
            // The mobile number is too short and the code has five digits, yet the code-length
            // toast is the one shown, because the code is checked first.
            Play("click PrivateBtn", "click ConfirmBtn", "click LoginBtn", "type Mobile 1380000", "type Code 12345", "click OkBtn");
            Assert.Contains(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_NO_CODE_ERROR), Toasts());
            Play("type Code 123456", "click OkBtn", "click SendBtn");
            Assert.Contains(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER), Toasts());
            // Neither form error sends a request.
            Assert.Equal(0, Sent("/user/checkLoginCode") + Sent("/user/sendMobileCode"));

            Play("type Mobile 13800000001", "click SendBtn");
            Until(() => !Window(PhonePath).Find("SendBtn").gameObject.activeSelf, "the cool-down");
            // The cool-down runs for sixty seconds: at 30 seconds the button is still hidden, and
            // after 30 + 31 = 61 it is back.
            Play("wait 30");
            Assert.True(Window(PhonePath).Find("CoolDown").gameObject.activeSelf);
            Assert.False(Window(PhonePath).Find("SendBtn").gameObject.activeSelf);
            Play("wait 31");
            Assert.True(Window(PhonePath).Find("SendBtn").gameObject.activeSelf);
            Assert.False(Window(PhonePath).Find("CoolDown").gameObject.activeSelf);
        }

        [Fact]
        public void StudentNumberLogInChecksTheFormThenEntersTheHub()
        {
            ToTheStartWindow();
            // Five digits fail the account check on the client, so no request is sent.
            Play("click PrivateBtn", "click ConfirmBtn", "click AccountBtn", "type Account 10001", "type Password 123456", "click OkBtn");
            Assert.Contains(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_USER_NAME_ERROR), Toasts());
            Assert.Equal(0, Sent("/user/studentNoLogin"));

            // A nine-digit account passes the form; the wrong password is then refused by the
            // server.
            Play("type Account 100010001", "type Password 654321", "click OkBtn");
            Until(() => Toasts().Contains("账号或密码错误"), "the server's refusal");
            Assert.True(Active(AccountPath));

            Play("type Password 123456", "click OkBtn");
            Until(() => Active(HubPath) && !Active(LoadingPath), "the hub");
            Assert.Equal(1, Sent("/student/getStudentAndGameInfo"));
            Assert.StartsWith("小明", Text(HubPath, "LTopGroup/Name"));
        }

        [Fact]
        public void WeChatQrLogInBindsAPhoneTheFirstTimeThenEntersTheHub()
        {
            ToTheStartWindow();
            Play("click PrivateBtn", "click ConfirmBtn", "click WxLoginBtn");
            Assert.True(Window(BeginPath).Find("fader/PCWechat").gameObject.activeSelf);

            // The code counts as scanned from the second poll; this WeChat user has no phone yet.
            Until(() => Active(PhonePath), "the bind-a-phone window");
            Assert.Contains("GET /cgi-bin/showqrcode", m_Requests.ToString());
            // The code counts as scanned only from the second poll, so there are at least two.
            Assert.True(Sent("/student/subscribeLogin") >= 2);
            Assert.Equal(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LOGIN_BIND_TITLE), Text(PhonePath, "Title"));

            Play("type Mobile 13900000002", "click SendBtn", "type Code 123456", "click OkBtn");
            Until(() => Active(HubPath) && !Active(LoadingPath), "the hub");
            // Binding a phone uses its own SMS route, not the one the phone log-in uses.
            Assert.Equal(1, Sent("/sms/getVerificationCode"));
            Assert.Equal(1, Sent("/student/bindMobileToWx"));
            Assert.Equal("13900000002", DataManager.Singleton.playerData.Mobile);
        }

        [Fact]
        public void ASavedLogInGoesStraightToTheHubWithItsStartOfDayPopups()
        {
            LogInByPhone("13800000003");
            // The hub's own requests are answered before the game quits, so no reply of that run reaches the next one.
            TestSetup.Settle();
            Quit();

            // This second start reuses the saved log-in.
            Boot();
            Until(() => Active(HubPath) && !Active(LoadingPath), "the hub");
            // The start window is never created on a saved log-in.
            Assert.Null(UIManager.Singleton.GetWindow(BeginPath));
            // The log spans both starts, so the first log-in and this one give 2.
            Assert.Equal(2, Sent("/user/openApp"));
            Assert.Equal(2, Sent("/user/userSign"));
            Assert.Equal("Begin", SceneManager.GetActiveScene().name);
            Assert.Equal("0/100", Text(HubPath, "LTopGroup/AbilityBtn/AbilityText"));
            Until(() => Active("Prefabs/UI/Main/SignIn/UIWeekSignInPanel") || Active("Prefabs/UI/Main/UIUserPrizePanel"), "the first start-of-day popup");
        }

        [Fact]
        public void TheAfterClassReminderInTheHubGoesOnToItsMiniProgram()
        {
            LogInByPhone("13800000007");
            // The start-of-day popups come one by one; the reminder follows the others.
            Until(() =>
            {
                // Escape closes the popup on top, and the short wait lets the next one open. This
                // repeats inside Until until the reminder shows.
                if (!Active(RemindPath)) Play("key Escape", "wait 1.5");
                return Active(RemindPath);
            }, "the reminder");
            var exceptions = new List<string>();
            // Collects exceptions Unity logs during the click. The handler is removed before the
            // assertion so it doesn't outlive this step.
            Application.LogCallback onLog = (condition, stackTrace, type) => { if (type == LogType.Exception) exceptions.Add(condition); };
            Application.logMessageReceived += onLog;
            Play("click UICommonRemindPanel/parents/GoButtonEx");
            Application.logMessageReceived -= onLog;
            Assert.Empty(exceptions);
        }

        [Fact]
        public void LogOutFromTheHubsSettingsGoesBackToTheStartWindow()
        {
            LogInByPhone("13800000004");

            Play("click UIMainHudWindow/RTopGroup/SettingBtn", "click UISettingPanel/Box/LogoutBtn");
            Until(() => Active(BeginPath), "the start window");
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.False(Active(HubPath) || Active(LoadingPath) || Active("Prefabs/UI/Main/UISettingPanel"));
            // The saved log-in flag is cleared, so the next start shows the start window again.
            Assert.False(DataManager.Singleton.GetData<PlayerSetting>().hasLogin());

            // The agreement is asked again.
            Play("click LoginBtn");
            Assert.True(Active(ProtocolPath));
            Assert.False(Active(PhonePath));
        }

        [Fact]
        public void DeletingTheAccountWaitsFifteenSecondsThenGoesBackToTheStartWindow()
        {
            LogInByPhone("13800000005");
            // The first CoolDownBtn click falls within the fifteen seconds and sends no request.
            Play("click UIMainHudWindow/RTopGroup/SettingBtn", "click UISettingPanel/Box/DestroyBtn", "click CoolDownBtn");
            Assert.Equal(0, Sent("/v1/user/delAccount"));

            // After the wait, the same button sends the delete request once.
            Play("wait 15", "click CoolDownBtn");
            Until(() => Toasts().Contains("账号已注销"), "the deleted-account toast");
            Until(() => Active(BeginPath), "the start window");
            Assert.Equal(1, Sent("/v1/user/delAccount"));
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.False(DataManager.Singleton.GetData<PlayerSetting>().hasLogin());
        }

        [Fact]
        public void AfterMoreThanFiveHoursInTheBackgroundTheGameLogsInAgain()
        {
            LogInByPhone("13800000006");
            var hub = UIManager.Singleton.GetWindow(HubPath);

            // A short trip to the background does not log in again, so openApp still counts only
            // the first log-in.
            Play("pause on", "pause off", "wait 2");
            Assert.Equal(1, Sent("/user/openApp"));

            Play("pause on");
            var background = typeof(ForegroundBackgroundManager).GetField("currdt", BindingFlags.Instance | BindingFlags.NonPublic);
            // Setting the private currdt field to 5.1 hours before now makes the resume see more
            // than five hours away.
            background.SetValue(ForegroundBackgroundManager.Singleton, DateTime.Now.AddHours(-5.1));
            Play("pause off");
            Until(() => Sent("/user/openApp") == 2, "the log-in again");
            // Comparing by reference shows the hub was rebuilt, not just reshown.
            Until(() => UIManager.Singleton.GetWindow(HubPath) != hub && Active(HubPath) && !Active(LoadingPath), "the hub again");
        }
    }
}
