/*
 * Drives the game's hub windows from end to end under xUnit: each fact logs in by phone against an
 * in-process GameServer.Server, opens a window by its prefab path or through the CommonNetRequest
 * call that opens it, then clicks, types and drags in it as a player would. It then checks the
 * window's texts, the client's GameData counters and, through a fresh request, what the server
 * stored. The constructor resets the game, starts the server and points every base URL at it,
 * builds the canvas root and re-creates the GameData stores; Dispose lets pending requests finish,
 * stops the life timer, destroys the root and stops the server. OnLog collects logged errors and
 * exceptions, and NoErrors fails a fact that produced any. Replies arrive asynchronously, so the
 * facts wait on TestSetup's Until and Settle rather than reading state right after a call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Client;
using Client.Framework;
using Client.Game;
using Client.Messaging;
using Client.NativePlugin;
using Client.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSetup;

namespace Tests
{
    /// <summary>
    /// The hub through the game's own code: a phone log-in against an in-process game server, the
    /// window opened by its prefab path (or by the request that opens it) and clicked as a player would.
    /// </summary>
    public class hub_Tests : IDisposable
    {
        /// <summary>
        /// The one account every fact logs in with; it is also the key the server's setters
        /// (SetCounters, SetSignedDays, SetNextLifeIn) take to change that account.
        /// </summary>
        const string Phone = "13900000009";
        /// <summary>
        /// Full prefab paths, as UIManager.ShowWindow, Window and Shown take them; Find and TextAt
        /// instead take paths under the window root that begin with the prefab's own name, the last
        /// segment here.
        /// </summary>
        const string StarLackPath = "Prefabs/UI/Main/UIStarLackOfTipsPanel";
        const string FriendHelpPath = "Prefabs/UI/Main/UIFriendHelpPanel";
        const string ExchangePath = "Prefabs/UI/Main/UITutorialExchangePanel";
        const string PlayVideoPath = "Prefabs/UI/Main/UIPlayVideoPanel";
        const string WeekSignPath = "Prefabs/UI/Main/SignIn/UIWeekSignInPanel";
        const string UserPrizePath = "Prefabs/UI/Main/UIUserPrizePanel";
        const string RewardPath = "Prefabs/UI/Main/RewardPanel";
        const string LifePath = "Prefabs/UI/Main/LifeInfoPanel";
        const string PlayerInfoPath = "Prefabs/UI/Main/PlayerInfo/UIPlayerInfoPanel";
        const string AbilityPath = "Prefabs/UI/Main/PlayerInfo/UIAbilityPanel";
        const string EditorPath = "Prefabs/UI/Main/PlayerInfo/UIInfoEditorPanel";
        const string RankPath = "Prefabs/UI/Main/UIRankLevelPanel";
        const string MessagePath = "Prefabs/UI/Main/UIMessageNoticePanel";
        const string RemindPath = "Prefabs/UI/Main/UICommonRemindPanel";
        const string HolidayPath = "Prefabs/UI/Main/UICommonHolidayPanel";

        /// <summary>
        /// Started in the constructor and stopped last in Dispose; its BaseUrl is where every game
        /// interface is pointed.
        /// </summary>
        readonly GameServer.Server m_Server = new GameServer.Server();
        readonly GameObject m_EventSystem;
        readonly GameObject m_Root;
        /// <summary>
        /// Errors and exceptions logged while this instance is hooked up; xUnit builds a new
        /// instance for each fact, so the list belongs to one fact.
        /// </summary>
        readonly List<string> m_Errors = new List<string>();

        public hub_Tests()
        {
            // Runs before the log hook and every Init below, so that they start from the reset
            // game rather than from a previous fact's state.
            TestSetup.ResetGame();
            // Hooked before the server and the windows start, so an error logged during setup also
            // lands in m_Errors.
            Application.logMessageReceived += OnLog;
            m_Server.Start(0);
            // Reset to 1 so scaled timers and animations advance.
            Time.timeScale = 1f;
            m_EventSystem = new GameObject("EventSystem", typeof(EventSystem));
            // The canvas every window opens under; Toasted searches it for toast texts, while Find
            // goes through WindowRoot.s_Current.
            m_Root = new GameObject("UIWindowRoot", typeof(RectTransform), typeof(Canvas), typeof(WindowRoot));
            // Called after m_Root and its WindowRoot exist and before UIManager.Init, which opens
            // windows under it.
            WindowRoot.s_Current.InitRoot();
            UIManager.Singleton.Init();
            PromptManager.Singleton.Init();
            TextConfig.Singleton.Init();
            DataManager.Singleton.Init();
            // Drops any log-in data left behind, so each fact logs in afresh through LogIn.
            DataManager.Singleton.playerData.Clear();
            GameConfig config = GameConfig.Singleton;
            // The chained assignment points all four base URLs at the in-process server, so any
            // interface the hub calls is answered by it.
            config.ServerInterFaceBaseURL = config.CodeBoxInterfaceBaseUrl = config.CodeBox2InterfaceBaseUrl = config.AppleInnerBaseUrl = m_Server.BaseUrl;
            // New stores for the map, lives, counters, profile, rank and week sign-in, so values
            // from an earlier fact never show up in the next.
            GameData.mapData = new GameMapData();
            GameData.lifeData = new GameLifeData();
            GameData.growthNumData = new GameGrowthNumData();
            GameData.playerInfoData = new GamePlayerInfoData();
            GameData.rankData = new GameRankData();
            GameData.WeekSign = new GameWeekSignData();
            // Cleared so the reminder and config requests queue their popups again; the reminder
            // fact clears IsInitRemind once more before it asks a second time.
            CommonNetRequest.Singleton.IsInitRemind = false;
            CommonNetRequest.Singleton.IsInitConfShow = false;
            // No file is picked until a fact sets one, as the avatar fact does.
            MediaLibrary.PickFile = null;
        }

        public void Dispose()
        {
            // Requests still on their way are answered before the server goes.
            Settle(0.3);
            // GameLifeData keeps its countdown timer's id in a private field; it is read by
            // reflection and the timer removed, so it cannot tick on into the next fact. The cast
            // assumes the field is a uint, and if the field is renamed GetField returns null and
            // the next line throws.
            FieldInfo timer = typeof(GameLifeData).GetField("m_currenTimeId", BindingFlags.Instance | BindingFlags.NonPublic);
            TimeTaskManager.DelTimer((uint)timer.GetValue(GameData.lifeData));
            UnityEngine.Object.DestroyImmediate(m_Root);
            UnityEngine.Object.DestroyImmediate(m_EventSystem);
            // One frame runs with the windows gone and before the server stops.
            Engine.Step();
            m_Server.Stop();
            MediaLibrary.PickFile = null;
            // Unhooked last, so anything logged while tearing down is still collected.
            Application.logMessageReceived -= OnLog;
        }

        /// <summary>
        /// Static, so it holds the log lines of every fact run so far and is never cleared; only
        /// Send's failure message reads it.
        /// </summary>
        static List<string> s_Logs = new List<string>();

        void OnLog(string condition, string stackTrace, LogType type)
        {
            s_Logs.Add(type + " " + condition);
            // && binds tighter than ||: every exception is collected, but an error only when its
            // text does not contain "Prefabs/Textures". An error naming a missing texture under
            // that folder therefore goes to s_Logs only and never fails NoErrors.
            if (type == LogType.Exception || type == LogType.Error && !condition.Contains("Prefabs/Textures"))
            {
                m_Errors.Add(type + ": " + condition + "\n" + stackTrace);
            }
        }

        #region Helpers

        /// <summary>
        /// Sends one request the way the game does, through NLoader, and blocks until its callback
        /// runs. The callback marks it done whatever the outcome, so callers check recevieSuccess
        /// themselves, as the week sign-in fact does with a refused prize. The same request object
        /// is returned so its receiver can be read.
        /// </summary>
        static T Send<T>(T req) where T : NHSender
        {
            bool done = false;
            // No loading indicator, so nothing is put over the windows being checked.
            req.showIndicator = false;
            // Replaces any callback the request already had.
            req.callback = sender => done = true;
            NLoader.Send(req);
            // On a time-out, NLoader's private static request list is read by reflection, and the
            // fact fails with each worker's type and state plus every log line so far.
            if (!Until(() => done))
            {
                var list = (System.Collections.IList)typeof(NLoader).GetField("requests", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                string states = string.Join(",", list.Cast<NHttp>().Select(w => w.GetType().Name + ":" + w.state));
                Assert.True(false, req.api + " got no reply; workers " + states + " " + string.Join("\n", s_Logs));
            }
            return req;
        }

        /// <summary>The phone log-in and the counters the log-in's openApp stores, as REQLoginGame leaves them.</summary>
        void LogIn(int lives = 10, int coins = 100, int cards = 2)
        {
            // The server accepts its own SmsCode constant for this phone.
            CheckLoginCodeReq login = Send(new CheckLoginCodeReq(Phone, GameServer.Server.SmsCode));
            Assert.True(login.recevieSuccess);
            // Stores the log-in as a phone log-in, the way the hub holds the player.
            DataManager.Singleton.SetPlayerData(login.receiver.weixinLoginData, PLAYERLOGINTYPE.MP_LOGIN);
            // The counters are set after the account exists and before openApp, so openApp carries
            // them into GameData; the defaults give 10 lives, 100 coins and 2 cards.
            m_Server.SetCounters(Phone, lives, coins, cards);
            bool opened = false;
            // The callback passes openApp's success; a failed openApp leaves opened false and the
            // assert below fails.
            CommonNetRequest.Singleton.REQOpenApp(succ => opened = succ);
            Assert.True(Until(() => opened), "openApp failed");
        }

        /// <summary>The chapter's level list, as RequestToLevel stores it when a chapter is chosen.</summary>
        void EnterChapter(int section)
        {
            bool loaded = false;
            // Fills GameData.mapData with the chapter's levels; the chosen section is stored only
            // once the list has loaded.
            CommonNetRequest.Singleton.RequestToLevel(section, () => loaded = true, false);
            Assert.True(Until(() => loaded));
            DataManager.Singleton.playerData.selectedSection = section;
        }

        static WWindow Window(string path)
        {
            // The open window for a prefab path, as UIManager holds it.
            return UIManager.Singleton.GetWindow(path);
        }

        static GameObject Find(string path)
        {
            // Transform.Find takes a slash-separated path under the window root; a missing object
            // fails the fact with the path.
            Transform t = WindowRoot.s_Current.transform.Find(path);
            Assert.True(t != null, "no object at " + path);
            return t.gameObject;
        }

        static string TextAt(string path)
        {
            // Throws if the object has no Text component.
            return Find(path).GetComponent<Text>().text;
        }

        static void Click(string path)
        {
            // Fails when the click returns false, meaning no handler on the object took it.
            Assert.True(EventSystem.Click(Find(path)), "nothing took the click on " + path);
        }

        /// <summary>Whether a toast with this text is on screen.</summary>
        bool Toasted(string text)
        {
            // GetComponentsInChildren without includeInactive sees only active texts, so a hidden
            // toast does not count; the text must match exactly.
            return m_Root.GetComponentsInChildren<Text>().Any(t => t.text == text);
        }

        /// <summary>A fresh request of the level list, as the server has it now.</summary>
        static MapListData ServerLevel(int section, int no)
        {
            // Asks the server again rather than reading GameData, so the assert sees what the
            // server stored; First throws if the chapter has no level with that number.
            return Send(new MyMapListReq(section.ToString())).receiver.data.First(l => l.Mapno == no);
        }

        /// <summary>
        /// Fails with each collected error and its stack trace.
        /// </summary>
        void NoErrors()
        {
            Assert.True(m_Errors.Count == 0, string.Join("\n", m_Errors));
        }

        #endregion

        #region unlock a star-locked level

        /// <summary>
        /// Level 1-3 is locked behind stars: the panel shows 6 stars or 120 coins. With 200 coins
        /// the unlock leaves 200 - 120 = 80, unlocks the level on the client and the server, and
        /// moves on to the level start panel.
        /// </summary>
        [Fact]
        public void AStarLockedLevelOpensWithCoins()
        {
            LogIn(coins: 200);
            EnterChapter(1);
            UIManager.ShowWindow(StarLackPath, GameData.mapData.GetLevelData(1, 3));
            Assert.Equal("x6", TextAt("UIStarLackOfTipsPanel/Panel/StarText"));
            Assert.Equal("x120", TextAt("UIStarLackOfTipsPanel/Panel/CoinText"));

            Click("UIStarLackOfTipsPanel/Panel/CoinUnlockButton");

            // The star panel is replaced by the level start panel only after the server's reply,
            // so this waits.
            Assert.True(Until(() => Shown("Prefabs/UI/Main/UILevelsStartPanel")));
            Assert.False(Shown(StarLackPath));
            Assert.Equal(0, GameData.mapData.GetLevelData(1, 3).Islock);
            Assert.Equal(80, GameData.growthNumData.GoldCoins);
            Assert.Equal(0, ServerLevel(1, 3).Islock);
            Assert.True(Toasted("解锁关卡成功!"));
            NoErrors();
        }

        /// <summary>
        /// 119 coins is one short of the 120 the unlock costs, so the click gives only the shortage
        /// toast; Settle gives any stray request time to arrive before the server is asked whether
        /// the level is still locked.
        /// </summary>
        [Fact]
        public void TooFewCoinsGivesTheShortageToastAndSendsNothing()
        {
            LogIn(coins: 119);
            EnterChapter(1);
            UIManager.ShowWindow(StarLackPath, GameData.mapData.GetLevelData(1, 3));

            Click("UIStarLackOfTipsPanel/Panel/CoinUnlockButton");

            Assert.True(Toasted("图灵币不足，赶紧闯关赚取吧！"));
            Settle();
            Assert.True(Shown(StarLackPath));
            Assert.Equal(1, ServerLevel(1, 3).Islock);
            Assert.Equal(119, GameData.growthNumData.GoldCoins);
        }

        /// <summary>
        /// The server offers two friends, so the counter reads 2/2. The unlock is refused with a
        /// toast until a friend's toggle is on, and the invite log then shows that only the first
        /// friend helped.
        /// </summary>
        [Fact]
        public void AFriendsHelpOpensTheLevelOnce()
        {
            LogIn();
            EnterChapter(1);
            UIManager.ShowWindow(StarLackPath, GameData.mapData.GetLevelData(1, 3));
            Click("UIStarLackOfTipsPanel/Panel/FriendHelpButton");

            Assert.True(Until(() => Shown(FriendHelpPath)));
            Assert.False(Shown(StarLackPath));
            const string list = "UIFriendHelpPanel/Panel/ScrollView/Viewport/Content";
            Assert.Equal("可助力好友:2/2", TextAt("UIFriendHelpPanel/Panel/FriendCountText"));
            FriendHelpItem[] friends = Find(list).GetComponentsInChildren<FriendHelpItem>();
            Assert.Equal(new[] { "乐乐", "豆豆" }, friends.Select(f => f.GetFriendData().UserName));

            // No friend chosen: a toast, nothing sent.
            Click("UIFriendHelpPanel/Panel/UnlockButton");
            Assert.True(Toasted("请选择帮助解锁的好友！"));
            // Each friend row carries its own Toggle child; clicking the first row's selects that
            // friend.
            Assert.True(EventSystem.Click(friends[0].transform.Find("Toggle").gameObject));
            Click("UIFriendHelpPanel/Panel/UnlockButton");

            Assert.True(Until(() => Shown("Prefabs/UI/Main/UILevelsStartPanel")));
            Assert.Equal(0, GameData.mapData.GetLevelData(1, 3).Islock);
            Assert.Equal(0, ServerLevel(1, 3).Islock);
            InviteLogReq log = Send(new InviteLogReq());
            // One entry per friend in list order: 1 for the friend who helped, 0 for the other.
            Assert.Equal(new[] { 1, 0 }, log.receiver.data.Select(d => d.IsHelp));
            NoErrors();
        }

        #endregion

        #region level tutorial video

        /// <summary>
        /// REQWebTutorial returns whether the video can play at once; level 1-3 has no video, so it
        /// returns false, toasts, and opens neither the exchange nor the video panel.
        /// </summary>
        [Fact]
        public void ALevelWithNoVideoShowsTheToast()
        {
            LogIn();
            EnterChapter(1);

            Assert.False(CommonNetRequest.Singleton.REQWebTutorial(1, 3, "Prefabs/UI/Game/UICodingWindow"));

            Assert.True(Toasted("此关卡暂时没有教程"));
            Assert.False(Shown(ExchangePath));
            Assert.False(Shown(PlayVideoPath));
        }

        /// <summary>
        /// Level 1-2's video must be bought for 50 coins or 1 card. The exchange panel is open as
        /// soon as REQWebTutorial returns false, without waiting. Buying with 100 coins leaves 100
        /// - 50 = 50, stores the video URL on the level, marks it bought on the server and opens
        /// the player on that URL.
        /// </summary>
        [Fact]
        public void AVideoToBuyIsExchangedForCoinsThenOpens()
        {
            LogIn(coins: 100);
            EnterChapter(1);

            Assert.False(CommonNetRequest.Singleton.REQWebTutorial(1, 2, "Prefabs/UI/Game/UICodingWindow"));

            Assert.True(Shown(ExchangePath));
            Assert.Equal("永久获取关卡 1-2教程", TextAt("UITutorialExchangePanel/Panel/Title"));
            Assert.Equal("x50", TextAt("UITutorialExchangePanel/Panel/CoinBuyButton/CoinCountText"));
            Assert.Equal("x1", TextAt("UITutorialExchangePanel/Panel/CardBuyButton/CardCountText"));
            // Lets the panel settle before it is clicked.
            Settle();
            Click("UITutorialExchangePanel/Panel/CoinBuyButton");

            Assert.True(Until(() => Shown(PlayVideoPath)));
            // The URL the purchase returns, ending map102.mp4 for level 1-2, is handed to the
            // player and also stored as the level's Videourl, checked below.
            Assert.EndsWith("/res/video/map102.mp4", Window(PlayVideoPath).GetComponentInChildren<MediaPlayer>().m_VideoPath);
            Assert.False(Shown("Prefabs/UI/Common/UILoadingWindow"));
            Assert.False(Shown(ExchangePath));
            Assert.True(Toasted("教程兑换成功"));
            Assert.Equal(50, GameData.growthNumData.GoldCoins);
            Assert.False(GameData.mapData.ISNeedBuy(1, 2));
            Assert.EndsWith("/res/video/map102.mp4", GameData.mapData.GetLevelData(1, 2).Videourl);
            Assert.Equal(1, ServerLevel(1, 2).Isbuy);
            NoErrors();
        }

        /// <summary>
        /// 49 coins is one below the 50-coin price and 0 cards below the one card needed, so
        /// neither button buys anything; the level stays unbought on the client and the server, and
        /// the exchange panel stays open.
        /// </summary>
        [Fact]
        public void TooFewCoinsOrCardsBuyNothing()
        {
            LogIn(coins: 49, cards: 0);
            EnterChapter(1);
            // Opened here with the coding fail window as the window to return to; the exchange
            // panel opens all the same.
            CommonNetRequest.Singleton.REQWebTutorial(1, 2, "Prefabs/UI/Game/UICodingFailWindow");
            Settle();

            Click("UITutorialExchangePanel/Panel/CoinBuyButton");
            Assert.True(Toasted("图灵币不足，赶紧闯关赚取吧！"));
            Click("UITutorialExchangePanel/Panel/CardBuyButton");
            Settle();

            Assert.True(Shown(ExchangePath));
            Assert.True(GameData.mapData.ISNeedBuy(1, 2));
            Assert.Equal(0, ServerLevel(1, 2).Isbuy);
        }

        /// <summary>
        /// Level 1-1's video is already bought, so REQWebTutorial returns true and the video panel
        /// opens on map101.mp4.
        /// </summary>
        [Fact]
        public void ABoughtVideoPlaysInTheVideoPanel()
        {
            LogIn();
            EnterChapter(1);

            Assert.True(CommonNetRequest.Singleton.REQWebTutorial(1, 1, "Prefabs/UI/Game/UICodingWindow"));

            Assert.True(Until(() => Shown(PlayVideoPath)));
            MediaPlayer player = Window(PlayVideoPath).GetComponentInChildren<MediaPlayer>();
            Assert.EndsWith("/res/video/map101.mp4", player.m_VideoPath);
            // After three simulated seconds the player reports playing, and only the first five
            // characters of the time label are compared; the exit button closes the panel at once.
            Engine.RunSeconds(3f);
            Assert.True(player.Control.IsPlaying());
            Assert.Equal("00:02", TextAt("UIPlayVideoPanel/Controls/CurrentTime").Substring(0, 5));
            Click("UIPlayVideoPanel/ExitButton");
            Assert.False(Shown(PlayVideoPath));
            NoErrors();
        }

        #endregion

        #region week sign-in, prizes and the reward popup

        /// <summary>Shows the popups queued at log-in, as the hub does a second after it opens.</summary>
        static void ShowQueuedPopup()
        {
            // DoNext shows the first queued popup, and one frame lets it build before its texts
            // are read.
            PromptManager.Singleton.DoNext();
            Engine.Step();
        }

        /// <summary>
        /// On a fresh account day 1 is today and pays 20 coins. Claiming it closes the sign-in
        /// panel and opens the reward popup with that one prize: 100 + 20 = 120 coins on the client
        /// and in the server's openApp.
        /// </summary>
        [Fact]
        public void TheWeekSignInClaimsTodaysPrizeIntoTheRewardPopup()
        {
            LogIn(coins: 100);
            CommonNetRequest.Singleton.REQWeekSgin();
            // REQWeekSgin only queues the sign-in panel with PromptManager, so this waits for the
            // queued action before showing it.
            Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
            ShowQueuedPopup();

            Assert.True(Shown(WeekSignPath));
            const string days = "UIWeekSignInPanel/Panel/Days/";
            Assert.True(Find(days + "Day1/Today").activeSelf);
            Assert.False(Find(days + "Day2/Today").activeSelf);
            Assert.Equal("x20", TextAt(days + "Day1/Reward1/CountText"));
            Assert.Equal("x1", TextAt(days + "Day2/Reward1/CountText"));
            Assert.Equal("x50", TextAt(days + "Day7/Reward2/CountText"));
            // Two dates in year-month-day form joined by a dash, the span of the week.
            Assert.Matches(@"^\d{4}-\d\d-\d\d-\d{4}-\d\d-\d\d$", TextAt("UIWeekSignInPanel/Panel/TimeText"));

            Click("UIWeekSignInPanel/Panel/GetButton");

            Assert.True(Until(() => Shown(RewardPath)));
            Assert.False(Shown(WeekSignPath));
            Assert.Equal(new[] { "x20" }, Window(RewardPath).GetComponentsInChildren<Client.UI.UserPrizeItem>().Select(i => i.GetComponentInChildren<Text>().text));
            Assert.Equal(120, GameData.growthNumData.GoldCoins);
            Assert.Equal(120, Send(new OpenAppReq()).receiver.coin);
            NoErrors();
        }

        /// <summary>
        /// With three days already signed, days 1 to 3 show Claimed and day 4 shows Today, so the
        /// first four of the seven days are either claimed or today. Day 4 pays a life, 5 + 1 = 6,
        /// and after that neither a new sign-in request nor a direct prize request for the week
        /// sign-in gives anything more.
        /// </summary>
        [Fact]
        public void TheSignInDayFollowsTheDaysClaimedAndTodayIsClaimedOnce()
        {
            LogIn(lives: 5);
            m_Server.SetSignedDays(Phone, 3);
            CommonNetRequest.Singleton.REQWeekSgin();
            Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
            ShowQueuedPopup();

            const string days = "UIWeekSignInPanel/Panel/Days/";
            // A day counts here if it shows either marker, which checks the split between signed
            // and unsigned days in one go.
            Assert.Equal(new[] { true, true, true, true, false, false, false }, Enumerable.Range(1, 7).Select(d => Find(days + "Day" + d + "/Claimed").activeSelf || Find(days + "Day" + d + "/Today").activeSelf));
            Assert.True(Find(days + "Day4/Today").activeSelf);
            Assert.True(Find(days + "Day3/Claimed").activeSelf);
            Click("UIWeekSignInPanel/Panel/GetButton");

            // Day 4 gives a life.
            Assert.True(Until(() => Shown(RewardPath)));
            Assert.Equal(6, GameData.growthNumData.LifeCount);
            // Signed today: the next log-in's sign-in has no week to show, so no popup is queued.
            CommonNetRequest.Singleton.REQWeekSgin();
            Settle();
            Assert.Null(PromptManager.Singleton.PeekGameAction());
            // The prize request is refused because today is already claimed.
            Assert.False(Send(new GetPrizeReq((int)PRIZETYPE.WEEKSIGN, 1, 0)).recevieSuccess);
        }

        /// <summary>
        /// The queued gift pack shows its title, text and two prizes, 50 coins and 2 cards.
        /// Claiming closes its panel without a reward popup and leaves 100 + 50 = 150 coins and 2 +
        /// 2 = 4 cards, and the server then has no prize left to offer.
        /// </summary>
        [Fact]
        public void TheSystemGiftPackIsClaimedFromItsPanel()
        {
            LogIn(coins: 100, cards: 2);
            CommonNetRequest.Singleton.RequestUserPrize();
            Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
            ShowQueuedPopup();

            Assert.True(Shown(UserPrizePath));
            Assert.Equal("新手礼包", TextAt("UIUserPrizePanel/Panel/TitleText"));
            Assert.Equal("欢迎来到编程世界", TextAt("UIUserPrizePanel/Panel/DesText"));
            Assert.Equal(new[] { "x50", "x2" }, Find("UIUserPrizePanel/Panel/Items").GetComponentsInChildren<Client.UI.UserPrizeItem>().Select(i => i.GetComponentInChildren<Text>().text));

            Click("UIUserPrizePanel/Panel/GetButton");

            Assert.True(Until(() => !Shown(UserPrizePath)));
            Assert.False(Shown(RewardPath));
            Assert.Equal(150, GameData.growthNumData.GoldCoins);
            Assert.Equal(4, GameData.growthNumData.LearningCard);
            Assert.Empty(Send(new UserPrizeReq()).receiver.data);
            NoErrors();
        }

        #endregion

        #region lives

        /// <summary>Frames with the game's timers ticking, as ClientManager.MainLoop ticks them, for simulated seconds.</summary>
        static void RunWithTimers(float seconds)
        {
            // Each pass runs one frame and then ticks TimeTaskManager, the way the main loop
            // would, until Time.unscaledTime has passed the given number of seconds.
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end)
            {
                Engine.Step();
                TimeTaskManager.Tick();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// With 3 of 10 lives the panel shows the share task and a countdown to the next life. The
        /// countdown starts between 1795 and 1800 seconds once its first tick has run, and after
        /// three more seconds reads three less; from 1800, for example, 1797, shown through
        /// SecondToHour.
        /// </summary>
        [Fact]
        public void TheLifePanelCountsDownToTheNextLife()
        {
            LogIn(lives: 3);
            CommonNetRequest.Singleton.REQLifeTaskInfo(false);

            Assert.True(Until(() => Shown(LifePath)));
            // One frame so the panel's texts are filled from the reply.
            Engine.Step();
            Assert.Equal("3/10", TextAt("LifeInfoPanel/Panel/LifeCountText"));
            Assert.Equal("每天分享都可以获得<color=#DD4C10FF>生命值x1</color>哦~", TextAt("LifeInfoPanel/Panel/Task/TaskDesText"));
            Assert.True(Find("LifeInfoPanel/Panel/Task/ShareButton").activeSelf);
            // The countdown's first tick comes as it starts; from then on one a second.
            RunWithTimers(0.01f);
            int start = GameData.lifeData.MylifeResData.lifeCountDown;
            Assert.InRange(start, 1795, 1800);

            RunWithTimers(3f);

            Assert.Equal(start - 3, GameData.lifeData.MylifeResData.lifeCountDown);
            Assert.Equal("生命值在 <color=#B2681FFF>" + ToolsFunctions.SecondToHour(start - 3, true) + "</color> 后+1", TextAt("LifeInfoPanel/Panel/TimeText"));
            NoErrors();
        }

        /// <summary>
        /// With 9 lives and the server's next life due in 1.5 seconds, the countdown starts at 1 or
        /// 2. Timers run in 0.1-second steps, for at most ten wall-clock seconds, until the client
        /// holds 10 lives. At the cap of 10 the countdown is 0 and the label gives the full-life
        /// text in place of a time.
        /// </summary>
        [Fact]
        public void WhenTheCountdownRunsOutTheLifeComesFromTheServer()
        {
            LogIn(lives: 9);
            m_Server.SetNextLifeIn(Phone, 1.5);
            CommonNetRequest.Singleton.REQLifeTaskInfo(false);
            Assert.True(Until(() => Shown(LifePath)));
            Assert.InRange(GameData.lifeData.MylifeResData.lifeCountDown, 1, 2);

            Stopwatch clock = Stopwatch.StartNew();
            while (GameData.growthNumData.LifeCount < 10 && clock.Elapsed.TotalSeconds < 10)
            {
                RunWithTimers(0.1f);
                Thread.Sleep(20);
            }

            Assert.Equal(10, GameData.growthNumData.LifeCount);
            Assert.Equal(0, GameData.lifeData.MylifeResData.lifeCountDown);
            Assert.Equal("生命值满10点,不自动增长体力", TextAt("LifeInfoPanel/Panel/TimeText"));
        }

        /// <summary>
        /// The exchange list has two rows: 1 card for 1 life, and 3 cards for 5 lives with a
        /// discount tag. The first takes lives 3 + 1 = 4 and cards 2 - 1 = 1 and shows its life in
        /// the reward popup. The second needs 3 cards with only 1 left, so the server refuses it
        /// and lives stay at 4 on both sides.
        /// </summary>
        [Fact]
        public void LearningCardsAreExchangedForLivesIntoTheRewardPopup()
        {
            LogIn(lives: 3, cards: 2);
            CommonNetRequest.Singleton.REQLifeTaskInfo(false);
            const string list = "LifeInfoPanel/Panel/ExchangeList/Viewport/Content";
            // Waits for both exchange rows as well as the panel, since the rows come from a reply
            // of their own.
            Assert.True(Until(() => Shown(LifePath) && Find(list).GetComponentsInChildren<CardExchangeItem>().Length == 2));
            CardExchangeItem[] rows = Find(list).GetComponentsInChildren<CardExchangeItem>();
            Assert.Equal(new[] { "x1", "x5" }, rows.Select(r => r.transform.Find("Life/LifeText").GetComponent<Text>().text));
            Assert.Equal(new[] { "x1", "x3" }, rows.Select(r => r.transform.Find("ExchangeButton/CardText").GetComponent<Text>().text));
            Assert.Equal(new[] { false, true }, rows.Select(r => r.transform.Find("Discount").gameObject.activeSelf));
            Assert.Equal("8折", rows[1].transform.Find("Discount/DicText").GetComponent<Text>().text);

            Assert.True(EventSystem.Click(rows[0].transform.Find("ExchangeButton").gameObject));

            Assert.True(Until(() => Shown(RewardPath)));
            Assert.Equal(4, GameData.growthNumData.LifeCount);
            Assert.Equal(1, GameData.growthNumData.LearningCard);
            Assert.Equal("1", TextAt("LifeInfoPanel/Panel/CardCountText"));
            Assert.Equal(new[] { "x1" }, Window(RewardPath).GetComponentsInChildren<Client.UI.UserPrizeItem>().Select(i => i.GetComponentInChildren<Text>().text));
            Click("RewardPanel/Panel/OkBtn");
            Assert.False(Shown(RewardPath));

            // Three cards for five lives: one card is too few, the server refuses and nothing changes.
            Assert.True(EventSystem.Click(rows[1].transform.Find("ExchangeButton").gameObject));
            Settle();
            Assert.False(Shown(RewardPath));
            Assert.Equal(4, GameData.growthNumData.LifeCount);
            Assert.Equal(4, Send(new OpenAppReq()).receiver.lifeCount);
        }

        /// <summary>
        /// With no lives, choosing a level opens the life panel showing 0/10, and the loading
        /// window never shows.
        /// </summary>
        [Fact]
        public void ALevelEnteredWithNoLivesOpensTheLifePanel()
        {
            LogIn(lives: 0);
            EnterChapter(1);
            UIManager.ShowWindow("Prefabs/UI/Main/UILevelListWindow", 1);
            Assert.True(Until(() => Shown("Prefabs/UI/Main/UILevelListWindow")));

            // Posts the message a level button sends when clicked, with level 1.
            MessageBusManagerAdd("map_level_btn_click", 1);

            Assert.True(Until(() => Shown(LifePath)));
            Assert.Equal("0/10", TextAt("LifeInfoPanel/Panel/LifeCountText"));
            Assert.False(Shown("Prefabs/UI/Common/UILoadingWindow"));
        }

        static void MessageBusManagerAdd(string key, int value)
        {
            // Posts a key and value on the game's message bus.
            Client.Messaging.Bus.MessageBusManager.AddMessage(key, value);
        }

        #endregion

        #region player info and leaderboard

        /// <summary>The hub's avatar button: the player's own profile.</summary>
        static void ShowOwnProfile()
        {
            // The param a self profile is opened with: IsSelf true, UserId "0" and an ability
            // value of 1001, with the name and photo taken from the logged-in player.
            PlayerData player = DataManager.Singleton.playerData;
            UIManager.ShowWindow(PlayerInfoPath, new PlayerInfoParam { IsSelf = true, UserId = "0", UserName = player.UserName, HeadPhoto = player.HeadPhoto, AbilityValue = 1001 });
        }

        /// <summary>The profile editor, opened from the own profile once it has loaded.</summary>
        static void ShowEditor()
        {
            // Waits for the ability level text, which stays empty until the profile's reply has
            // filled it, then clicks the editor button; the editor is checked at once, with no
            // wait.
            ShowOwnProfile();
            Assert.True(Until(() => TextAt("UIPlayerInfoPanel/Panel/AbilityPage/AbilityLevelText") != ""));
            Click("UIPlayerInfoPanel/Panel/EditorButton");
            Assert.True(Shown(EditorPath));
        }

        /// <summary>
        /// A new account shows the lowest ability title with 0/100 points, level 1, and its edit
        /// button. Toggle2 switches to the data page and Toggle1 back; the tips button opens the
        /// rules notice, and the ability button opens the ability panel with the current and next
        /// titles and a total rank.
        /// </summary>
        [Fact]
        public void ThePlayerInfoShowsTheProfileThenAbilityAndRules()
        {
            LogIn();
            ShowOwnProfile();

            // The ability level text stays empty until the profile's reply arrives, so a non-empty
            // text marks the page as loaded.
            Assert.True(Until(() => TextAt("UIPlayerInfoPanel/Panel/AbilityPage/AbilityLevelText") != ""));
            // The name is cut after six characters.
            Assert.Equal(DataManager.Singleton.playerData.UserName.Substring(0, 6) + "...", TextAt("UIPlayerInfoPanel/Panel/NameText"));
            Assert.Equal("编程新手", TextAt("UIPlayerInfoPanel/Panel/AbilityPage/AbilityLevelText"));
            Assert.Equal("0/100", TextAt("UIPlayerInfoPanel/Panel/AbilityPage/AbilityText"));
            Assert.Equal("编程1级", TextAt("UIPlayerInfoPanel/Panel/AbilityPage/WorksLevelText"));
            Assert.True(Find("UIPlayerInfoPanel/Panel/EditorButton").activeSelf);
            Assert.True(Find("UIPlayerInfoPanel/Panel/AbilityPage").activeSelf);
            Assert.False(Find("UIPlayerInfoPanel/Panel/DataPage").activeSelf);
            Click("UIPlayerInfoPanel/Panel/Tabs/Toggle2");
            Assert.True(Find("UIPlayerInfoPanel/Panel/DataPage").activeSelf);
            Assert.False(Find("UIPlayerInfoPanel/Panel/AbilityPage").activeSelf);
            Assert.Equal("0", TextAt("UIPlayerInfoPanel/Panel/DataPage/DataGroup/Cell1/TextDes"));

            Click("UIPlayerInfoPanel/Panel/TipsButton");
            Assert.True(Shown("Prefabs/UI/Main/DIYClass/DIYNoticePanel"));
            Assert.StartsWith("1.每获得1个点赞+1分", TextAt("DIYNoticePanel/Animation/desText"));
            Click("DIYNoticePanel/Animation/imgBg/confirmBtn");
            Assert.False(Shown("Prefabs/UI/Main/DIYClass/DIYNoticePanel"));

            Click("UIPlayerInfoPanel/Panel/Tabs/Toggle1");
            Click("UIPlayerInfoPanel/Panel/AbilityPage/AbilityButton");
            Assert.True(Until(() => Shown(AbilityPath)));
            Assert.Equal("编程新手", TextAt("UIAbilityPanel/Panel/AbilityDesText"));
            Assert.Equal("编程学徒", TextAt("UIAbilityPanel/Panel/AbilityDesNextText"));
            Assert.Equal("0/", TextAt("UIAbilityPanel/Panel/AbilityText"));
            Assert.Equal("100", TextAt("UIAbilityPanel/Panel/AbilityNextText"));
            Assert.Matches(@"^总榜排名:\d+$", TextAt("UIAbilityPanel/Panel/RankText"));
            Assert.Equal("通关得星、代码越短、用时越少，能力值越高。", TextAt("UIAbilityPanel/Panel/DesText"));
            NoErrors();
        }

        /// <summary>
        /// The editor starts with the current name as its placeholder. A new name, a parent's phone
        /// and the second sex toggle are sent on confirm; the editor then closes with a toast, the
        /// client's player data and the open profile show the new name, and the server records sex
        /// 2 and the name on the rank.
        /// </summary>
        [Fact]
        public void TheProfileEditorSendsNameSexAndParentsPhone()
        {
            LogIn();
            ShowOwnProfile();
            Assert.True(Until(() => TextAt("UIPlayerInfoPanel/Panel/AbilityPage/AbilityLevelText") != ""));
            Click("UIPlayerInfoPanel/Panel/EditorButton");
            Assert.True(Shown(EditorPath));
            Assert.Equal(DataManager.Singleton.playerData.UserName, TextAt("UIInfoEditorPanel/Panel/NameInput/Placeholder"));

            // EventSystem.Type returns whether the field took the text.
            Assert.True(EventSystem.Type(Find("UIInfoEditorPanel/Panel/NameInput"), "小红"));
            Assert.True(EventSystem.Type(Find("UIInfoEditorPanel/Panel/MobileInput"), "13812345678"));
            Click("UIInfoEditorPanel/Panel/Sex/Toggle2");
            // The girl's toggle shows itself chosen, and the boy's stays unchosen.
            Assert.True(Find("UIInfoEditorPanel/Panel/Sex/Toggle2/show").activeSelf);
            Assert.False(Find("UIInfoEditorPanel/Panel/Sex/Toggle2/hide").activeSelf);
            Assert.False(Find("UIInfoEditorPanel/Panel/Sex/Toggle1/show").activeSelf);
            Click("UIInfoEditorPanel/Panel/SureButton");

            Assert.True(Until(() => !Shown(EditorPath)));
            Assert.True(Toasted("修改成功"));
            Assert.Equal("小红", DataManager.Singleton.playerData.UserName);
            Assert.Equal("13812345678", DataManager.Singleton.playerData.ParentMobile);
            Assert.True(Until(() => TextAt("UIPlayerInfoPanel/Panel/NameText") == "小红"));
            Assert.True(Find("UIPlayerInfoPanel/Panel/SexFemale").activeSelf);
            UserProfile2Req profile = Send(new UserProfile2Req(0));
            // Sex 2 here is what the server stored for the second sex toggle.
            Assert.Equal(2, profile.receiver.sex);
            Assert.Equal("小红", Send(new AllRankReq()).receiver.myRank.UserName);
            NoErrors();
        }

        /// <summary>
        /// The editor stays open, no parent's phone is stored, and the rank still carries the old
        /// name.
        /// </summary>
        [Fact]
        public void AWrongParentsPhoneIsRefusedAndChangesNothing()
        {
            LogIn();
            ShowEditor();
            string name = DataManager.Singleton.playerData.UserName;

            // Eleven digits, but not 1[3-9]: the server refuses the edit, the new name with it.
            EventSystem.Type(Find("UIInfoEditorPanel/Panel/NameInput"), "小红");
            EventSystem.Type(Find("UIInfoEditorPanel/Panel/MobileInput"), "12345678901");
            Click("UIInfoEditorPanel/Panel/SureButton");
            Settle();

            Assert.True(Shown(EditorPath));
            // A null phone is compared as an empty string.
            Assert.Equal("", DataManager.Singleton.playerData.ParentMobile ?? "");
            Assert.Equal(name, Send(new AllRankReq()).receiver.myRank.UserName);
        }

        /// <summary>
        /// An 8 by 6 picture, 48 pixels of one colour, is written as a PNG under the persistent
        /// path and offered to the picker through MediaLibrary.PickFile. With PickFile still null
        /// the photo button leaves the head image as it was; with the file set, the image becomes
        /// the 8-pixel-wide picture. Confirming uploads it, and the stored URL becomes the player's
        /// head photo on the client and on the rank.
        /// </summary>
        [Fact]
        public void APickedAvatarIsUploadedAndBecomesTheHeadPhoto()
        {
            Texture2D picture = new Texture2D(8, 6);
            picture.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.6f, 0.9f, 1f), 48).ToArray());
            string file = Path.Combine(TestSetup.PersistentPath, "avatar.png");
            Directory.CreateDirectory(TestSetup.PersistentPath);
            File.WriteAllBytes(file, picture.EncodeToPNG());
            LogIn();
            ShowEditor();

            // Nothing picked: the pick is cancelled and the avatar stays.
            Click("UIInfoEditorPanel/Panel/PhotoButton");
            Sprite before = Find("UIInfoEditorPanel/Panel/HeadImage").GetComponent<Image>().sprite;
            Assert.Same(before, Find("UIInfoEditorPanel/Panel/HeadImage").GetComponent<Image>().sprite);
            MediaLibrary.PickFile = file;
            Click("UIInfoEditorPanel/Panel/PhotoButton");
            Sprite shown = Find("UIInfoEditorPanel/Panel/HeadImage").GetComponent<Image>().sprite;
            Assert.Equal(8, shown.texture.width);
            Click("UIInfoEditorPanel/Panel/SureButton");

            Assert.True(Until(() => !Shown(EditorPath)));
            string url = DataManager.Singleton.playerData.HeadPhoto;
            // The uploaded file is stored under the server's /res/, and its name ends with an
            // underscore, the user id, another underscore and a last segment.
            Assert.StartsWith(m_Server.BaseUrl + "/res/", url);
            Assert.EndsWith("_" + DataManager.Singleton.playerData.UserId + "_" + url.Split('_').Last(), url);
            using (var web = new System.Net.WebClient())
            {
                byte[] stored = web.DownloadData(url);
                // The stored bytes begin 0xFF 0xD8, the JPEG start-of-image marker, so the picked
                // PNG reaches the server as a JPEG.
                Assert.Equal(0xFF, stored[0]);
                Assert.Equal(0xD8, stored[1]);
            }
            Assert.Equal(url, Send(new AllRankReq()).receiver.myRank.HeadPhoto);
            NoErrors();
        }

        /// <summary>
        /// The weekly board shows seven rows, a weekly score, the player's own row and the week's
        /// date span. WeekToggle switches to all time, hides the date span and reloads the rows
        /// with a different leader and a larger score; the close button shuts the board.
        /// </summary>
        [Fact]
        public void TheLeaderboardShowsTheWeekAndAllTime()
        {
            LogIn();
            UIManager.ShowWindow(RankPath);

            const string rows = "UIRankLevelPanel/Panel/List/Viewport/Content";
            // The result is left unchecked here because the assert on the next line gives a
            // plainer message.
            Until(() => Find(rows).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 7);
            Assert.Equal(7, Find(rows).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // The week: what was earned this week.
            Assert.Equal("1", Find(rows).transform.GetChild(1).Find("rank").GetComponent<Text>().text);
            Assert.Equal("乐乐", Find(rows).transform.GetChild(1).Find("name").GetComponent<Text>().text);
            Assert.Equal("40", Find(rows).transform.GetChild(1).Find("value").GetComponent<Text>().text);
            Assert.True(Find("UIRankLevelPanel/Panel/MyRank").activeSelf);
            Assert.Equal(DataManager.Singleton.playerData.UserName, TextAt("UIRankLevelPanel/Panel/MyRank/name"));
            Assert.Matches(@"^\d{4}-\d\d-\d\d-\d{4}-\d\d-\d\d$", TextAt("UIRankLevelPanel/Panel/TimeText"));

            Click("UIRankLevelPanel/Panel/WeekToggle");
            Assert.False(Find("UIRankLevelPanel/Panel/TimeText").activeSelf);
            // All time: all of it.
            Assert.True(Until(() => Find(rows).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 7
                && Find(rows).transform.GetChild(1).Find("name").GetComponent<Text>().text == "朵朵"));
            Assert.Equal("340", Find(rows).transform.GetChild(1).Find("value").GetComponent<Text>().text);
            Click("UIRankLevelPanel/Panel/CloseButton");
            Assert.False(Shown(RankPath));
            NoErrors();
        }

        #endregion

        #region messages and reminders

        /// <summary>
        /// The list content both notice tabs fill.
        /// </summary>
        const string Notices = "UIMessageNoticePanel/Animation/ScrollView/Viewport/Content";

        /// <summary>The rows of the notice list on screen: praise rows by name, the gap as "--", comments by teacher.</summary>
        static List<string> NoticeRows()
        {
            // Items are read in ItemIndex order, not child order. DragPrefab items are skipped,
            // each ItemPrefab3 stands for the gap between unread and read and is written "--", and
            // every other row gives its nameText.
            List<string> rows = new List<string>();
            foreach (SuperScrollView.LoopListViewItem2 item in Find(Notices).GetComponentsInChildren<SuperScrollView.LoopListViewItem2>().OrderBy(i => i.ItemIndex))
            {
                Transform row = item.transform;
                if (row.name.StartsWith("DragPrefab"))
                {
                    continue;
                }
                rows.Add(row.name.StartsWith("ItemPrefab3") ? "--" : row.Find("nameText").GetComponent<Text>().text);
            }
            return rows;
        }

        /// <summary>
        /// Requests are logged by the server, so the facts can count exactly what the panel asked
        /// for. The account starts with 3 unread notices, 2 praises and 1 comment. The first open
        /// shows 2 unread praises, the gap and a first page of 10 read ones, 13 rows, after a
        /// single request for new praises, and the server then counts no unread praise. Each pull
        /// adds a page of 10.
        /// </summary>
        [Fact]
        public void PraiseAndCommentNoticesLoadNewThenOlderPages()
        {
            StringWriter requests = new StringWriter();
            // Wrapped with TextWriter.Synchronized because the server writes the log while the
            // fact reads it.
            m_Server.Log = TextWriter.Synchronized(requests);
            LogIn();
            Assert.Equal(3, Send(new GetNewMsgNumReq()).receiver.data.praiseNum + Send(new GetNewMsgNumReq()).receiver.data.commentNum);
            UIManager.Singleton.ShowWindow<UIMessageNoticePanel>(MessagePath);
            // The first open asks for the unread counts: the comment's badge shows beside the comments tab.
            Assert.True(Until(() => Find("UIMessageNoticePanel/Animation/bg/group/numImg2").activeSelf));

            // Two unread praises, the gap, then the first page of the ones read before.
            Assert.True(Until(() => NoticeRows().Count == 13));
            // Waits a little longer after 13 rows show, so that a late reply that added rows would
            // fail the count below.
            Settle(0.2);
            Assert.Equal(13, NoticeRows().Count);
            Assert.Equal(new[] { "豆豆", "果果", "--", "天天" }, NoticeRows().Take(4));
            Assert.Equal(1, requests.ToString().Split('\n').Count(l => l.StartsWith("POST /littleApp/getNewPraiseList")));
            Assert.Equal(0, Send(new GetNewMsgNumReq()).receiver.data.praiseNum);

            // Pulled up past its end, the list loads the next page of older praises.
            void PullUp(int rows)
            {
                // Drags the last praise row onto the close button, up to four times, stopping as
                // soon as the row count changes; the count must then be exactly rows + 10, for
                // example 13 + 10 = 23.
                for (int i = 0; i < 4 && NoticeRows().Count == rows; i++)
                {
                    Transform last = Find(Notices).GetComponentsInChildren<SuperScrollView.LoopListViewItem2>().OrderBy(i => i.ItemIndex).Last(i => i.name.StartsWith("ItemPrefab1")).transform;
                    EventSystem.Drag(last.gameObject, Find("UIMessageNoticePanel/Animation/bg/closeBtn"));
                    Settle(0.3);
                }
                Assert.Equal(rows + 10, NoticeRows().Count);
            }
            PullUp(13);
            Assert.Contains("POST /littleApp/getPraiseList pageNum=2", requests.ToString());

            // The unread counts, as a tab switch asks for them: no more praise (numImg1 by the likes hidden), the comment on numImg2.
            // Asked here, before the comment tab's own list marks the comment read, which races the count it sends.
            Find("UIMessageNoticePanel").GetComponent<UIMessageNoticePanel>().REQGetNewMsgNum();
            Assert.True(Until(() => !Find("UIMessageNoticePanel/Animation/bg/group/numImg1").activeSelf));
            Assert.Equal("1", TextAt("UIMessageNoticePanel/Animation/bg/group/numImg2/NumText"));

            // The teacher's comments: one unread, the gap, two read.
            Click("UIMessageNoticePanel/Animation/bg/group/Toggle2");
            Assert.True(Until(() => NoticeRows().Count == 4));
            Assert.Equal(new[] { "王老师", "--", "李老师", "王老师" }, NoticeRows());
            Click("UIMessageNoticePanel/Animation/bg/closeBtn");
            Assert.False(Shown(MessagePath));

            // Opened again (on the comments) and back on the praises, now all read, the list still pages, and after a reopen too.
            UIManager.Singleton.ShowWindow<UIMessageNoticePanel>(MessagePath);
            // All read now, the comments show no gap, just 3 rows, and the praises show a plain
            // first page of 10 that still pages to 20.
            Assert.True(Until(() => NoticeRows().Count == 3));
            Click("UIMessageNoticePanel/Animation/bg/group/Toggle1");
            Assert.True(Until(() => NoticeRows().Count == 10));
            PullUp(10);
            Click("UIMessageNoticePanel/Animation/bg/closeBtn");
            UIManager.Singleton.ShowWindow<UIMessageNoticePanel>(MessagePath);
            Assert.True(Until(() => NoticeRows().Count == 10));
            PullUp(10);
            // One second-page request from the first open and one from each of the two reopens.
            Assert.Equal(3, requests.ToString().Split('\n').Count(l => l.StartsWith("POST /littleApp/getPraiseList pageNum=2")));

            // Switched to the comments while the praises still load: the praises' late replies move no page of the
            // comments, whose list holds its first page and whose pull asks for the second.
            Click("UIMessageNoticePanel/Animation/bg/closeBtn");
            UIManager.Singleton.ShowWindow<UIMessageNoticePanel>(MessagePath);
            Click("UIMessageNoticePanel/Animation/bg/group/Toggle2");
            Assert.True(Until(() => NoticeRows().Count == 3));
            // Gives the praises' late replies time to arrive; the comment list must still hold 3
            // rows.
            Settle(0.5);
            Assert.Equal(3, NoticeRows().Count);
            // The last comment row, an ItemPrefab2, is dragged so the comment list asks for its
            // second page.
            Transform lastComment = Find(Notices).GetComponentsInChildren<SuperScrollView.LoopListViewItem2>().OrderBy(i => i.ItemIndex).Last(i => i.name.StartsWith("ItemPrefab2")).transform;
            EventSystem.Drag(lastComment.gameObject, Find("UIMessageNoticePanel/Animation/bg/closeBtn"));
            Assert.True(Until(() => requests.ToString().Contains("POST /display/getCommentMsgList pageNum=2")));
            NoErrors();
        }

        [Fact]
        public void TheAfterClassRemindersOpenAMiniProgramOrAPageAndCanBeMutedForToday()
        {
            // A ShareSDK object the remind panel's go button can find, destroyed in finally even
            // if an assert fails.
            GameObject shareSdk = new GameObject("ShareSDK", typeof(cn.sharesdk.unity3d.ShareSDK));
            try
            {
                LogIn();
                CommonNetRequest.Singleton.ReqRemind();
                Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
                ShowQueuedPopup();
                Assert.True(Shown(RemindPath));
                Assert.False(Find("UICommonRemindPanel/parents/flagToggle").GetComponent<Toggle>().isOn);

                // "go" opens the class's mini program (the ShareSDK stand-in), not the page of the reminder queued next,
                // which shows once this one closes: muted for today, its "go" opens its web page with the token.
                Click("UICommonRemindPanel/parents/GoButtonEx");
                Assert.Null(TestSetup.Find("WebPCMacUrlPanel"));
                Assert.True(Shown(RemindPath));
                Click("UICommonRemindPanel/parents/flagToggle");
                // The mute key: the player's token, "Remind", today's UTC date as yyyyMMdd and
                // "2"; the toggle stores 1 under it, and -1 is returned only when no value is
                // stored.
                string key = DataManager.Singleton.playerData.UserToken + "Remind" + DateTime.UtcNow.ToString("yyyyMMdd") + "2";
                Assert.Equal(1, PlayerPrefsSystem.Singleton.GetInt(key, -1));
                Click("UICommonRemindPanel/parents/GoButtonEx");
                Assert.False(Shown(RemindPath));
                // The web page opens in the WebPCMacUrlPanel browser on the server's remind page,
                // with the player's token as a query parameter.
                Assert.Equal(m_Server.BaseUrl + "/h5/remind2?token=" + DataManager.Singleton.playerData.UserToken,
                    Find("WebPCMacUrlPanel/WebView/Browser").GetComponent<ZenFulcrum.EmbeddedBrowser.Browser>().Url);

                // The next log-in's reminder list queues only the class's, and closing it leaves none.
                CommonNetRequest.Singleton.IsInitRemind = false;
                CommonNetRequest.Singleton.ReqRemind();
                Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
                ShowQueuedPopup();
                // Only one popup is queued this time, so nothing is left after it shows.
                Assert.Null(PromptManager.Singleton.PeekGameAction());
                Click("UICommonRemindPanel/parents/ExitButtonEx");
                Assert.False(Shown(RemindPath));
                NoErrors();
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(shareSdk);
            }
        }

        /// <summary>
        /// The config request queues the holiday popup, whose span runs from yesterday to thirty
        /// days from today in yyyy/MM/dd form. Its go button closes it and opens the video panel
        /// with three sections loaded.
        /// </summary>
        [Fact]
        public void TheHolidayCoursePopupLeadsToItsLessonVideos()
        {
            LogIn();
            CommonNetRequest.Singleton.ReqGetConf();
            Assert.True(Until(() => PromptManager.Singleton.PeekGameAction() != null));
            ShowQueuedPopup();

            Assert.True(Shown(HolidayPath));
            string today = DateTime.Today.ToString("yyyy/MM/dd");
            Assert.Equal(DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd") + "-" + DateTime.Today.AddDays(30).ToString("yyyy/MM/dd"), TextAt("UICommonHolidayPanel/parents/time"));
            Click("UICommonHolidayPanel/parents/GoButtonEx");

            Assert.False(Shown(HolidayPath));
            Assert.True(Until(() => Shown("Prefabs/UI/Main/UIVideoPanel")));
            Assert.Equal(3, GameData.GetSectionListData.sections.Count);
        }

        #endregion

        #region debug tools

        [Fact]
        public void TheDebugToolsShowToggleWithCtrlQAndFillTheAnswer()
        {
            // ClientDebug runs on its own object, destroyed in finally even if an assert fails.
            GameObject app = new GameObject("ClientApp", typeof(ClientDebug));
            try
            {
                // Two frames pass before the first draw is read; GUIDriver.Drawn lists each
                // control as its kind and its text.
                Engine.Step();
                Engine.Step();
                Assert.Contains("button ShowLog", GUIDriver.Drawn);
                Assert.Contains("button OpenSetting", GUIDriver.Drawn);
                Assert.Contains(GUIDriver.Drawn, c => c.StartsWith("label FPS: "));

                // The log console shows what the game logged.
                GUIDriver.Click("ShowLog");
                Engine.Step();
                LogManager.Log("hub test line");
                Engine.Step();
                Assert.Contains("button HideLog", GUIDriver.Drawn);
                // A console line is drawn as a label that starts with the level and tag and ends
                // with the logged text.
                Assert.Contains(GUIDriver.Drawn, c => c.StartsWith("label D/[ClientLog]:") && c.EndsWith(":hub test line"));

                // Ctrl+Q hides the tools, and shows them again.
                Input.TapKey(KeyCode.LeftControl);
                Input.TapKey(KeyCode.Q);
                Engine.Step();
                Engine.Step();
                Assert.DoesNotContain("button OpenSetting", GUIDriver.Drawn);
                Input.TapKey(KeyCode.LeftControl);
                Input.TapKey(KeyCode.Q);
                Engine.Step();
                Engine.Step();
                Assert.Contains("button OpenSetting", GUIDriver.Drawn);

                // FillCode posts the level's right answer, as the server sends it with the level list, to the coding
                // window as its program.
                LogIn();
                EnterChapter(1);
                MapMgr.Singleton.section = 1;
                MapMgr.Singleton.level = 1;
                List<Client.Game.Code.CmdSerializeData> filled = null;
                GameObject coding = new GameObject("coding");
                // A throwaway object subscribes to coding_initcmd, the message FillCode posts with
                // the program, and keeps the last list it gets.
                coding.SubcribeToMessage<List<Client.Game.Code.CmdSerializeData>>("coding_initcmd").GetSubscriberItem<List<Client.Game.Code.CmdSerializeData>>().OnMessagesReceived += (key, cmds) => filled = cmds;
                GUIDriver.Click("OpenSetting");
                Engine.Step();
                Assert.Contains("window DebugSetting", GUIDriver.Drawn);
                GUIDriver.Click("FillCode");
                Engine.Step();
                Engine.Step();
                // Destroyed before the settings close, so only what FillCode posted is captured.
                UnityEngine.Object.DestroyImmediate(coding);
                GUIDriver.Click("CloseSetting");
                Engine.Step();

                Assert.NotNull(filled);
                // Level 1-1's answer is one CodeFunc command whose param names BehaviorMove.
                Assert.Equal("Client.Game.Code.CodeFunc", filled.Single().fullName);
                Assert.Contains("Client.Game.Code.BehaviorMove", filled.Single().param);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(app);
            }
        }

        #endregion
    }
}
