using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Client;
using Client.Framework;
using Client.Game;
using Client.Game.Code;
using Client.Game.Role;
using Client.Messaging.Bus;
using Client.UI;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSetup;

namespace Tests
{
    // The levels: the chapter map, the level list and start panel, the coding window with its
    // palette and blocks, running a program on a shipped level, and the result windows, through the game's own
    // windows, views, level data and requests against an in-process stand-in server (student 100010001 logged in),
    // with the game's main loop (ClientManager) ticking every frame as ClientApp ticks it. Then the rules these
    // rest on, through the game's interpreter on a loaded level.
    public class LevelTests : IDisposable
    {
        const string MainMapPath = "Prefabs/UI/Main/UIMainMapWindow";
        const string LevelListPath = "Prefabs/UI/Main/UILevelListWindow";
        const string StartPanelPath = "Prefabs/UI/Main/UILevelsStartPanel";
        const string CodingPath = "Prefabs/UI/Game/UICodingWindow";
        const string SuccPath = "Prefabs/UI/Game/UICodingSuccWindow";
        const string FailPath = "Prefabs/UI/Game/UICodingFailWindow";
        const string MapTipPath = "Prefabs/UI/Game/UIMapTipWindow";
        const string GuidePath = "Prefabs/UI/Game/UIGuideWindow";
        const string Program = "UICodingWindow/CodingPanel/CanvasGroup/EditFuncPanel(Clone)/ScrollView/ExecuteScrollContentView";
        const string Palette = "UICodingWindow/CmdTypePanel/SelectPanel/Scroll/Viewport/Content";
        const string Levels = "UILevelListWindow/Scroll/Viewport/Content/Scenes1(Clone)/";

        readonly GameServer.Server m_Server = new GameServer.Server();
        readonly GameObject m_Root;
        readonly ClientManager m_Client;
        readonly TextWriter m_Output;
        readonly StreamWriter m_Log;

        public LevelTests()
        {
            TestSetup.ResetGame();
            SceneManager.SceneBuilder = Player.Scenes.Lay;
            m_Output = UnityEngine.Debug.Output;
            if (Environment.GetEnvironmentVariable("LEVEL_LOG") != null)
            {
                m_Log = new StreamWriter(Environment.GetEnvironmentVariable("LEVEL_LOG"), true) { AutoFlush = true };
                UnityEngine.Debug.Output = TextWriter.Synchronized(m_Log);
            }
            new GameObject("EventSystem", typeof(EventSystem));
            m_Root = new GameObject("UIWindowRoot", typeof(RectTransform), typeof(Canvas), typeof(WindowRoot));
            WindowRoot.s_Current.InitRoot();
            m_Server.Start(0);
            TextConfig.Singleton.Init();
            DataManager.Singleton.Init();
            // As a fresh install: no choice saved by another test's run.
            DataManager.Singleton.GetData<PlayerSetting>().Clear();
            m_Client = new ClientManager(m_Root);
            Engine.BeforeFrame += Tick;
            var config = GameConfig.Singleton;
            config.ServerInterFaceBaseURL = config.CodeBoxInterfaceBaseUrl = config.CodeBox2InterfaceBaseUrl = config.AppleInnerBaseUrl = m_Server.BaseUrl;
            Global.IsDeliverIOS = false;
            Time.timeScale = 1f;

            bool started = false;
            VersionUpdateView.CheckUpdateVersion(() => started = true);
            Pump(() => started);
            var login = new StudentNoLoginReq("100010001", "123456");
            bool loggedIn = false;
            login.callback = sender => loggedIn = true;
            NLoader.Send(login);
            Pump(() => loggedIn);
            DataManager.Singleton.SetPlayerData(login.receiver.weixinLoginData, PLAYERLOGINTYPE.MP_LOGIN);
            bool opened = false;
            CommonNetRequest.Singleton.REQOpenApp(ok => opened = true);
            Pump(() => opened);
        }

        public void Dispose()
        {
            // The last result window's two seconds pass, so that it gives input back, before the game goes.
            Engine.RunSeconds(2.5f);
            Engine.BeforeFrame -= Tick;
            m_Server.Stop();
            TestSetup.ResetGame();
            UnityEngine.Debug.Output = m_Output;
            if (m_Log != null) m_Log.Dispose();
        }

        /// <summary>The game's main loop, once a frame, as ClientApp runs it.</summary>
        void Tick()
        {
            m_Client.MainLoop((long)(Time.deltaTime * 1000));
        }

        /// <summary>Runs frames (with real time for the server's replies) until the condition holds.</summary>
        static void Pump(Func<bool> until, double seconds = 20)
        {
            Assert.True(TestSetup.Until(until, seconds), "timed out");
        }

        static string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        static bool Active(string path)
        {
            var target = Find(path);
            return target != null && target.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Waits until the coding window of the loaded level can be edited: its tip (maptip.xml) clicked away once the
        /// camera has shown the map, and its guide (guide.xml) skipped unless the test follows it. Returns the tip texts seen.
        /// </summary>
        static List<string> WaitForEditing(int section, int level, bool skipGuide = true)
        {
            var tips = new List<string>();
            Pump(() => Find(Program) != null && Shown(CodingPath) && PlayerMgr.Singleton.primary != null
                && MapMgr.Singleton.section == section && MapMgr.Singleton.level == level);
            if (MaptipConfig.Singleton.GetDataBySectionAndLevel(section, level) != null)
            {
                Pump(() => Shown(MapTipPath));
                // A click ends the typing, the next one goes on to the chained tip, and after the last the game starts.
                Pump(() =>
                {
                    if (Shown(MapTipPath))
                    {
                        tips.Add(Text("UIMapTipWindow/Panel/Text"));
                        EventSystem.Click(Find("UIMapTipWindow").gameObject);
                    }
                    return !Shown(MapTipPath);
                });
            }
            if (GuideConfig.Singleton.IsInGuide())
            {
                Pump(() => Shown(GuidePath));
                if (skipGuide)
                {
                    Click("UIGuideWindow/SkipBtn");
                }
            }
            Pump(() => Find(Program).gameObject.activeInHierarchy && !Shown("Prefabs/UI/Common/UILoadingWindow"));
            Settle(0.3);
            return tips;
        }

        /// <summary>Loads the chapters (MyScenesReq) as the main map does before any level list.</summary>
        static void LoadChapters()
        {
            bool loaded = false;
            CommonNetRequest.Singleton.RequestToMainMap(() => loaded = true, false);
            Pump(() => loaded);
        }

        /// <summary>
        /// Enters a level as the start panel's Start does (map_level_btn_click to the chapter's level list), and waits
        /// until the player can edit.
        /// </summary>
        static List<string> EnterLevel(int section, int level, bool skipGuide = true)
        {
            LoadChapters();
            CommonNetRequest.Singleton.RequestToLevel(section, null, true);
            Pump(() => Shown(LevelListPath));
            MessageBusManager.AddMessage<int>("map_level_btn_click", level);
            return WaitForEditing(section, level, skipGuide);
        }

        /// <summary>Opens a block type of the palette, as the player taps it.</summary>
        static void ChooseType(string item)
        {
            Click("UICodingWindow/CmdTypePanel/TypeScroll/Viewport/Content/" + item);
            Settle(0.1);
        }

        /// <summary>A plain click on a palette block appends it to the program.</summary>
        static void Append(string block)
        {
            var item = Find(Palette + "/" + block + "(Clone)");
            Assert.True(item != null, "no palette block " + block);
            Assert.True(EventSystem.Click(item.gameObject));
            Settle(0.2);
        }

        static List<UICodeState> Statements()
        {
            var list = new List<UICodeState>();
            var content = Find(Program);
            for (int i = 0; i < content.childCount; i++)
            {
                var cmd = content.GetChild(i).GetComponent<UICodeState>();
                if (cmd != null) list.Add(cmd);
            }
            return list;
        }

        /// <summary>Builds "move N" from the palette, the count set with the count picker, and runs it.</summary>
        static void RunMove(int cells)
        {
            ChooseType("TypeItem");
            Append("CmdMove");
            SetMoveCount(cells);
            Click("UICodingWindow/CodingPanel/Functions/StartToggle");
        }

        /// <summary>Sets the count of the program's first statement, a move, with the count picker.</summary>
        static void SetMoveCount(int cells)
        {
            var move = Statements()[0];
            EventSystem.Click(move.transform.Find("Number/IntVal").gameObject);
            Settle(0.1);
            Click("UISelectCountWindow/Frame/PopFrame/Item_" + cells);
            Settle(0.1);
            Assert.Equal(cells.ToString(), move.transform.Find("Number/IntVal/val").GetComponent<Text>().text);
        }

        // ---- the chapter map and the level list ---------------------------------------------------------------------

        [Fact]
        public void TheMainMapShowsTheServersChaptersAndOpensTheFirst()
        {
            // As the hub's adventure item does once the intro has played.
            CommonNetRequest.Singleton.RequestToMainMap(null);
            Pump(() => Shown(MainMapPath));
            Settle(0.3);
            Assert.Equal("0/12", Text("UIMainMapWindow/Chapter1/Stars"));
            Assert.Equal("0", Text("UIMainMapWindow/LBottGroup/StarsBtn/Text"));
            // The rules are the server's, a bullet a line; the stars window shows the rate the server gives.
            Click("UIMainMapWindow/RBottGroup/HGroup/RuleBtn");
            Assert.StartsWith("●每关最多可得3颗星", Text("RuleTipsPanel/Panel/Text"));
            Click("RuleTipsPanel/Panel/CloseBtn");
            Assert.False(Shown("Prefabs/UI/Main/RuleTipsPanel"));
            Click("UIMainMapWindow/LBottGroup/StarsBtn");
            Pump(() => Shown("Prefabs/UI/Main/StarTipsPanel"));
            Assert.Equal("0%", Text("StarTipsPanel/Panel/Text"));
            Click("StarTipsPanel/Panel/CloseBtn");
            Click("UIMainMapWindow/UITitleBar/RuleBtn");
            Assert.True(Shown("Prefabs/UI/Main/RuleTipsPanel"));
            Click("RuleTipsPanel/Panel/CloseBtn");
            Assert.True(Active("UIMainMapWindow/Chapter1/Unlock"));
            // Chapter 2 needs stars first: locked, under a cloud, and its click opens nothing.
            Assert.True(Active("UIMainMapWindow/Chapter2/Lock") && Active("UIMainMapWindow/Chapter2/Cloud"));
            Assert.False(Active("UIMainMapWindow/Chapter2/Unlock"));
            Click("UIMainMapWindow/Chapter2");
            Settle(1);
            Assert.False(Shown(LevelListPath));

            Click("UIMainMapWindow/Chapter1");
            Pump(() => Shown(LevelListPath));
            Assert.Equal(1, DataManager.Singleton.playerData.selectedSection);
            Assert.Equal("04", Text(Levels + "LevelBtn(4)/Number"));

            // The list's back shows the map again, which hid itself when the list opened.
            Click("UILevelListWindow/UITitleBar/BackBtn");
            Assert.True(Shown(MainMapPath) && !Shown(LevelListPath));
        }

        [Fact]
        public void TheLevelListOpensTheStartPanelOfAnOpenLevelOnlyAndItsStartEntersTheLevel()
        {
            LoadChapters();
            CommonNetRequest.Singleton.RequestToLevel(1, null, true);
            Pump(() => Shown(LevelListPath));
            Settle(2);
            if (Shown(StartPanelPath)) Click("UILevelsStartPanel/Panel/CloseBtn");
            // Level 2 is neither passed nor the next to play: a lock toast and a shake, whose end opens no start panel
            // (not even level 1's, whose unlock played on the same animation).
            Click(Levels + "LevelBtn(2)");
            Engine.RunSeconds(2f);
            Assert.False(Shown(StartPanelPath));
            Assert.NotEqual(2, DataManager.Singleton.playerData.selectedLevel);

            Click(Levels + "LevelBtn(1)");
            Pump(() => Shown(StartPanelPath));
            Assert.Equal("魔法森林 第1关", Text("UILevelsStartPanel/Panel/Title"));
            Assert.Equal("x10", Text("UILevelsStartPanel/Panel/Coin"));
            Assert.Equal("想一想：最少需要几步？", Text("UILevelsStartPanel/Panel/Tips"));
            Click("UILevelsStartPanel/Panel/StartBtn");
            WaitForEditing(1, 1);
            Assert.Equal("1-1", Text("UICodingWindow/CodingPanel/Functions/Level"));
        }

        [Fact]
        public void TheFirstLevelListOfASessionPlaysTheUnlockOfTheLevelAfterThePassedOnes()
        {
            // A new session (as a log-out leaves it), level 1 passed in an earlier one: the list unlocks level 2.
            Global.Clear();
            var pass = new AddThroughReq(1, 1, "[]", 1, 1, 1, 12);
            bool passed = false;
            pass.callback = sender => passed = sender.recevieSuccess;
            NLoader.Send(pass);
            Pump(() => passed);
            LoadChapters();
            CommonNetRequest.Singleton.RequestToLevel(1, null, true);
            Pump(() => Shown(LevelListPath));
            Pump(() => Active(Levels + "UnLockAnim(Clone)"));
            Assert.Equal(Find(Levels + "LevelBtn(2)").GetComponent<LevelBtn>().CenterPosition(), Find(Levels + "UnLockAnim(Clone)").position);
        }

        // ---- the coding window and its result windows ---------------------------------------------------------------

        [Fact]
        public void TheFirstLevelsGuideLeadsToAProgramThatReachesTheTargetAndTheServersStars()
        {
            StringWriter requests = new StringWriter();
            m_Server.Log = TextWriter.Synchronized(requests);
            // The ability rank, as the hub loads it, for the result's ability bar.
            CommonNetRequest.Singleton.REQMyAlibityRank(false);
            Pump(() => GameData.playerInfoData.myAlibityRankRsp != null);
            // The level's tip and the one chained to it, then the guide.
            List<string> tips = EnterLevel(1, 1, false);
            MapTipData tip = MaptipConfig.Singleton.GetDataBySectionAndLevel(1, 1);
            Assert.Contains(tip.text, tips);
            Assert.Contains(MaptipConfig.Singleton.GetData(tip.next).text, tips);
            // The guide (guide.xml): the program area explained, a click on the mask; the palette opened through the
            // guide's copy of its tab; the move block dragged into the program; the run started through the copy.
            Assert.Equal(1, Find("UIGuideWindow/TargetParent").childCount);
            Click("UIGuideWindow");
            Pump(() => Find("UIGuideWindow/TargetParent/TypeItem") != null);
            Click("UIGuideWindow/TargetParent/TypeItem");
            Pump(() => Find(Palette + "/CmdMove(Clone)") != null && Find("UIGuideWindow/TargetParent").childCount == 0);
            Assert.True(EventSystem.Drag(Find(Palette + "/CmdMove(Clone)").gameObject, Find(Program).gameObject));
            Pump(() => Find("UIGuideWindow/TargetParent/StartToggle") != null);
            SetMoveCount(4);
            Click("UIGuideWindow/TargetParent/StartToggle");
            Assert.False(Shown(GuidePath));
            // The guide's end is saved on the server: read back at the next start, it keeps the guide away.
            Pump(() => requests.ToString().Contains("POST /user/modifyInfo userName=&headPhoto=&sex=&guideProgress=1"));
            GuideConfig.Singleton.Progress = 0;
            bool opened = false;
            CommonNetRequest.Singleton.REQOpenApp(ok => opened = true);
            Pump(() => opened);
            Assert.Equal(1, GuideConfig.Singleton.Progress);
            Assert.False(GuideConfig.Singleton.IsInGuide());
            Pump(() => Shown(SuccPath), 30);
            Pump(() => Find("UICodingSuccWindow/Success").gameObject.activeSelf);
            Assert.Equal(new Vector2(4.5f, 1.5f), (Vector2)((Client.Game.Vision.VisionPlayer)PlayerMgr.Singleton.primary.iPlayer).transform.position);
            Pump(() => Active("UICodingSuccWindow/Success/animation/a_xingxing3"));
            // The ability bar counts the gain once: its fill is the label's value over the next level's.
            Assert.Equal("35/", Text("UICodingSuccWindow/Success/Data/Ability/Value"));
            Assert.Equal("100", Text("UICodingSuccWindow/Success/Data/Ability/Next"));
            Assert.Equal(0.35, Find("UICodingSuccWindow/Success/Data/Ability/Slider").GetComponent<Slider>().normalizedValue, 3);

            // Retry: the level's clock, paused while the program ran, counts again from 00:00.
            Pump(() => Active("UICodingSuccWindow/Success/Wind/ReStartBtn"));
            Click("UICodingSuccWindow/Success/Wind/ReStartBtn");
            Engine.RunSeconds(1.5f);
            Assert.Equal("00:01", Text("UICodingWindow/CodingPanel/Functions/Time"));
            Engine.RunSeconds(1f);
            Assert.Equal("00:02", Text("UICodingWindow/CodingPanel/Functions/Time"));
            UIGuideWindow.ShowGuide();
            Assert.False(Shown(GuidePath));

            // The clock stops while the bought tutorial plays, and counts on once its window is closed.
            Click("UICodingWindow/TopLeft/Edit/BuyTutorial");
            Pump(() => Shown("Prefabs/UI/Main/UIPlayVideoPanel"));
            Engine.RunSeconds(1f);
            Assert.Equal("00:02", Text("UICodingWindow/CodingPanel/Functions/Time"));
            Click("UIPlayVideoPanel/ExitButton");
            Engine.RunSeconds(1f);
            Assert.Equal("00:03", Text("UICodingWindow/CodingPanel/Functions/Time"));
        }

        [Fact]
        public void AProgramThatHitsTheStoneShowsTheFailureAndTheServerTakesALife()
        {
            EnterLevel(1, 2);
            int lives = GameData.growthNumData.LifeCount;
            RunMove(3);
            Pump(() => Shown(FailPath), 30);
            Pump(() => Find("UICodingFailWindow/Fail").gameObject.activeSelf);
            // textinfo.xml's text for an obstacle.
            Assert.Equal("前面有东西挡住了路", Text("UICodingFailWindow/Fail/Message"));
            Pump(() => GameData.growthNumData.LifeCount == lives - 1);
            Assert.Equal((lives - 1).ToString(), Text("UICodingFailWindow/Fail/Life/Count"));

            // Run again once the log-in has lapsed: the server refuses the result, and the game leaves the level.
            Settle(2.5);
            Click("UICodingFailWindow/Fail/RepairBtn");
            Settle(0.5);
            DataManager.Singleton.playerData.UserToken = "lapsed";
            Click("UICodingWindow/CodingPanel/Functions/StartToggle");
            Pump(() => !Shown(FailPath) && !Shown(CodingPath), 30);
        }

        [Fact]
        public void TheRunButtonShowsOnlyWhileTheProgramHoldsABlock()
        {
            EnterLevel(1, 2);
            Assert.True(Active(Program + "/CmdEmpty"));
            Assert.False(Active("UICodingWindow/CodingPanel/Functions/StartToggle"));
            ChooseType("TypeItem");
            Append("CmdMove");
            Assert.False(Active(Program + "/CmdEmpty"));
            Assert.True(Active("UICodingWindow/CodingPanel/Functions/StartToggle"));
            // The last block dragged back onto the palette is deleted: the empty hint returns and the run button goes.
            Assert.True(EventSystem.Drag(Statements()[0].gameObject, Find(Palette).gameObject, 5, 1f));
            Settle(0.2);
            Assert.Empty(Statements());
            Assert.True(Active(Program + "/CmdEmpty"));
            Assert.False(Active("UICodingWindow/CodingPanel/Functions/StartToggle"));
        }

        [Fact]
        public void NextLevelLeadsToTheNextLevelWhoseRunEndsToo()
        {
            // The first level's game over must not stay over: the next level's run ends with its own result.
            EnterLevel(1, 1);
            RunMove(4);
            Pump(() => Shown(SuccPath), 30);
            Pump(() => Active("UICodingSuccWindow/Success/Wind/NextBtn"));
            Settle(1);
            Click("UICodingSuccWindow/Success/Wind/NextBtn");
            Pump(() => Shown(LevelListPath) && !Shown("Prefabs/UI/Common/UILoadingWindow"));
            Assert.Equal(2, DataManager.Singleton.playerData.selectedLevel);
            Pump(() => Active(Levels + "LevelBtn(2)"));
            Click(Levels + "LevelBtn(2)");
            Pump(() => Shown(StartPanelPath));
            Click("UILevelsStartPanel/Panel/StartBtn");
            WaitForEditing(1, 2);
            RunMove(3);
            Pump(() => Shown(FailPath), 30);
        }

        [Fact]
        public void TurnsChosenInTheirIconPickerLeadAroundTheStone()
        {
            // Level 1-2: the booker at (0, 0) facing right, a stone at (2, 0), the terminal at (4, 0).
            EnterLevel(1, 2);
            ChooseType("TypeItem");
            foreach (string block in new[] { "CmdTurn", "CmdMove", "CmdTurn", "CmdMove", "CmdTurn", "CmdMove" }) Append(block);
            var program = Statements();
            foreach (int i in new[] { 2, 4 })
            {
                EventSystem.Click(program[i].transform.Find("Number").gameObject);
                Settle(0.1);
                Click("UISelectCountIconWindow/Frame/PopFrame/Item_向右");
                Settle(0.1);
            }
            EventSystem.Click(program[3].transform.Find("Number/IntVal").gameObject);
            Settle(0.1);
            Click("UISelectCountWindow/Frame/PopFrame/Item_4");
            Settle(0.1);
            Assert.Equal(new[] { "-1", "1" }, new[] { 0, 2 }.Select(i => program[i].transform.Find("Number/val").GetComponent<Text>().text));
            Click("UICodingWindow/CodingPanel/Functions/StartToggle");
            Pump(() => Shown(SuccPath), 30);
        }

        // ---- The rules, through the interpreter -------------------------------------------------------------------

        const string Booker = "\"player\":10001";

        static string Move(int cells) { return "{\"id\":1101,\"full_name\":\"Client.Game.Code.BehaviorMove\",\"param\":{" + Booker + ",\"number\":" + cells + "}}"; }
        static string MoveBy(string variable) { return "{\"id\":1101,\"full_name\":\"Client.Game.Code.BehaviorMove\",\"param\":{" + Booker + ",\"number\":" + Variable(variable) + "}}"; }
        static string Turn(int quarters) { return "{\"id\":1102,\"full_name\":\"Client.Game.Code.BehaviorTurn\",\"param\":{" + Booker + ",\"number\":" + quarters + "}}"; }
        static string Attack() { return "{\"id\":1103,\"full_name\":\"Client.Game.Code.BehaviorAttack\",\"param\":{" + Booker + "}}"; }
        static string Push() { return "{\"id\":1104,\"full_name\":\"Client.Game.Code.BehaviorPush\",\"param\":{" + Booker + "}}"; }
        static string Variable(string name) { return "{\"id\":1301,\"full_name\":\"Client.Game.Code.IntValVariable\",\"param\":{\"val_name\":\"" + name + "\"}}"; }
        static string InitVar(string name, int value) { return "{\"id\":1302,\"full_name\":\"Client.Game.Code.SentenceInitVar\",\"param\":{\"variate\":" + Variable(name) + ",\"number\":" + value + "}}"; }
        /// <summary>Whether the actor with this table id is next to the booker on a side relative to its facing (1 ahead, 2 right, 3 behind, 4 left).</summary>
        static string Sees(int objectId, int side) { return "{\"id\":1501,\"full_name\":\"Client.Game.Code.ConditionEqualDirect\",\"param\":{" + Booker + ",\"number\":" + objectId + ",\"direct\":" + side + "}}"; }
        static string Not(string condition) { return "{\"id\":1502,\"full_name\":\"Client.Game.Code.ConditionNot\",\"param\":{\"condition\":" + condition + "}}"; }
        static string If(string condition, params string[] body) { return "{\"id\":1201,\"full_name\":\"Client.Game.Code.SentenceIf\",\"param\":{\"subs\":[" + string.Join(",", body) + "],\"condition\":" + condition + "}}"; }
        static string Repeat(int times, params string[] body) { return "{\"id\":1202,\"full_name\":\"Client.Game.Code.SentenceWhile\",\"param\":{\"subs\":[" + string.Join(",", body) + "],\"number\":" + times + "}}"; }
        static string RepeatBy(string variable, params string[] body) { return "{\"id\":1202,\"full_name\":\"Client.Game.Code.SentenceWhile\",\"param\":{\"subs\":[" + string.Join(",", body) + "],\"number\":" + Variable(variable) + "}}"; }
        /// <summary>The block runs, and repeats, while the condition holds.</summary>
        static string While(string condition, params string[] body) { return "{\"id\":0,\"full_name\":\"Client.Game.Code.SentenceWhileC\",\"param\":{\"subs\":[" + string.Join(",", body) + "],\"condition\":" + condition + "}}"; }
        static string Forever(params string[] body) { return "{\"id\":1203,\"full_name\":\"Client.Game.Code.SentenceWhileI\",\"param\":{\"subs\":[" + string.Join(",", body) + "]}}"; }
        static string Main(params string[] body) { return "{\"id\":0,\"full_name\":\"Client.Game.Code.CodeFunc\",\"param\":{\"subs\":[" + string.Join(",", body) + "],\"func_name\":\"main\"}}"; }

        static CodeFunc Deserialize(string program)
        {
            var data = new CmdSerializeData();
            data.Parse(JsonMapper.ToObject(program));
            var main = Expression.DeserializeObject<CodeFunc>(data);
            Assert.NotNull(main);
            return main;
        }

        /// <summary>
        /// Runs a main function on the loaded level as the coding window runs its blocks (map and program restored,
        /// the program saved to ExecutionMgr, the map prepared, then one UpdateExecute a frame) until the game over
        /// message; returns its result and where the booker ended.
        /// </summary>
        static ErrorCode Run(string program, out Vector2 at)
        {
            MapHelper.Restore();
            ExecutionMgr.Singleton.ClearCode();
            ExecutionMgr.Singleton.Restore();
            Settle(0.2);
            ErrorCode? result = null;
            var over = MessageBusManager.Subscribe<ErrorCode>("coding_game_over");
            over.OnMessageReceived += (key, code) => { if (result == null) result = code; };
            try
            {
                ExecutionMgr.Singleton.AddFunc(Deserialize(program));
                MapHelper.Prepare();
                ExecutionMgr.Singleton.Execute();
                var clock = Stopwatch.StartNew();
                while (result == null && clock.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Engine.Step();
                    ExecutionMgr.Singleton.UpdateExecute();
                }
            }
            finally
            {
                MessageBusManager.UnsubscribeFromAllKeys(over);
            }
            Assert.True(result != null, "the program did not end");
            var booker = PlayerMgr.Singleton.primary;
            at = new Vector2(booker.mapRectData.x, booker.mapRectData.y);
            return result.Value;
        }

        static ErrorCode Run(string program)
        {
            Vector2 at;
            return Run(program, out at);
        }

        [Fact]
        public void StatementsAndConditionsSteerTheBooker()
        {
            // Level 1-1: the booker at (0, 1) facing right, the terminal at (4, 1), a stone at (2, 2).
            EnterLevel(1, 1);
            Vector2 at;
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(Repeat(4, Move(1))), out at));
            Assert.Equal(new Vector2(4, 1), at);
            // Too few steps: main ends short of the target.
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(Repeat(3, Move(1))), out at));
            Assert.Equal(new Vector2(3, 1), at);
            // Walks while the terminal is not right ahead, then one more step; a false condition skips the block.
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(While(Not(Sees(30003, 1)), Move(1)), Move(1))));
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(While(Sees(30003, 1), Move(4)))));
            // An if runs its body only when its condition holds: no terminal ahead at the start, a stone on the left
            // only after two steps.
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(If(Sees(30003, 1), Move(4)))));
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(If(Not(Sees(30003, 1)), Move(4)))));
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(Move(2), If(Sees(41001, 4), Move(2)))));
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(Move(1), If(Sees(41001, 4), Move(3)))));
            // Turning right from facing right faces down: a step goes to y 0.
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(Turn(1), Move(1)), out at));
            Assert.Equal(new Vector2(0, 0), at);
            // A loop that never ends on its own ends at the target.
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(Forever(Move(1)))));
        }

        [Fact]
        public void ObstaclesTheMapsEdgeAndPushesAndAttacksOnNothingFail()
        {
            // Level 1-1 (stone at (2, 2)): off the map, into the stone, a push and an attack with nothing ahead.
            EnterLevel(1, 1);
            Vector2 at;
            Assert.Equal(ErrorCode.OutOfRange, Run(Main(Turn(2), Move(1)), out at));
            Assert.Equal(new Vector2(0, 1), at);
            Assert.Equal(ErrorCode.Obstacles, Run(Main(Move(2), Turn(-1), Move(1)), out at));
            Assert.Equal(new Vector2(2, 1), at);
            Assert.Equal(ErrorCode.PushError, Run(Main(Push())));
            Assert.Equal(ErrorCode.AttackError, Run(Main(Attack())));
        }

        [Fact]
        public void APushMovesTheBoxThatBlocksAWalk()
        {
            // Level 1-3: the box at (1, 1) between the booker and the terminal; pushed twice it stands at (3, 1).
            EnterLevel(1, 3);
            Vector2 at;
            Assert.Equal(ErrorCode.NotArriveTarget, Run(Main(Push(), Push()), out at));
            Assert.Equal(new Vector2(2, 1), at);
            // Walking into the box is running into an obstacle.
            Assert.Equal(ErrorCode.Obstacles, Run(Main(Move(1))));
        }

        [Fact]
        public void AnAttackedMonsterNoLongerBlocksTheWay()
        {
            // Level 1-4: the snow monster at (2, 1) between the booker and the terminal.
            EnterLevel(1, 4);
            Assert.Equal(ErrorCode.Obstacles, Run(Main(Move(4))));
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(Move(1), Attack(), Move(3))));
        }

        [Fact]
        public void AVariableMustBeSetBeforeItIsUsed()
        {
            EnterLevel(1, 1);
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(InitVar("a", 4), MoveBy("a"))));
            Assert.Equal(ErrorCode.UndefineVar, Run(Main(MoveBy("a"))));
            Assert.Equal(ErrorCode.UndefineVar, Run(Main(InitVar("a", 1), RepeatBy("b", Move(1)))));
            Assert.Equal(ErrorCode.ArriveTarget, Run(Main(InitVar("b", 2), RepeatBy("b", Move(2)))));
        }

        [Fact]
        public void AProgramSurvivesItsSerializationRoundTrip()
        {
            // The program as AddThroughReq uploads it and a level's commandInit holds it (the interpreter's writer),
            // read back into blocks of the coding window and saved again from those blocks, is the same program.
            EnterLevel(1, 4);
            string program = Main(InitVar("a", 1), Repeat(2, Turn(1), Turn(-1)), If(Not(Sees(20701, 1)), MoveBy("a")), Attack(), Forever(Move(1)));
            string written = CodeSerialize.Serialize(new List<CodeFunc> { Deserialize(program) });
            Assert.Equal(written, CodeSerialize.Serialize(new List<CodeFunc> { Deserialize(JsonMapper.ToObject(written)[0].ToJson()) }));
            List<CmdSerializeData> cmds = null;
            MJson.ParseArray(JsonMapper.ToObject(written), ref cmds);
            MessageBusManager.AddMessage("coding_initcmd", cmds);
            Settle(0.5);
            Assert.Equal(5, Statements().Count);
            // Run from the blocks, it does what it says (one step, the monster cleared, on to the terminal), and
            // what the coding window handed the interpreter, which AddThroughReq uploads, is the program as written.
            ErrorCode? result = null;
            var over = MessageBusManager.Subscribe<ErrorCode>("coding_game_over");
            over.OnMessageReceived += (key, code) => result = code;
            Click("UICodingWindow/CodingPanel/Functions/StartToggle");
            Pump(() => result != null, 30);
            MessageBusManager.UnsubscribeFromAllKeys(over);
            Assert.Equal(ErrorCode.ArriveTarget, result);
            Assert.Equal(written, ExecutionMgr.Singleton.Serialize());
        }
    }
}
