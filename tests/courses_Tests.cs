using System;
using System.Linq;
using Client;
using Client.Framework;
using Client.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSetup;
using ZenFulcrum.EmbeddedBrowser;

namespace Tests
{
    // Courses, video lessons, works and web pages, through the game's own windows, views and requests,
    // against an in-process stand-in server: the player logs in as student 100010001 after the start-up version check.
    public class CoursesTests : IDisposable
    {
        /// <summary>
        /// Window resource paths are the keys UIManager uses in Shown, ShowWindow and GetWindow,
        /// whereas Find takes object names under the window root, such as "UIVideoPanel/...".
        /// </summary>
        const string EntrancePath = "Prefabs/UI/Main/UICodeEntrancePanel";
        const string VideoPath = "Prefabs/UI/Main/UIVideoPanel";
        const string PurchasePath = "Prefabs/UI/Main/Alert/PurchaseCourse/AlertPurchaseCourse";
        const string NotStartPath = "Prefabs/UI/Main/Alert/CourseNotStart/CourseNotStart";
        const string WebPath = "Prefabs/UI/Main/WebPCMacUrlPanel";
        const string GiftPath = "Prefabs/UI/Main/UIShowGiftPanel";
        const string AddressPath = "Prefabs/UI/Main/UIAddAddressPanel";
        const string ReleasePath = "Prefabs/UI/Main/DIYClass/DIYWorkReleaseSettingPanel";
        const string MyWorksPath = "Prefabs/UI/Main/DIYClass/DIYClassinCreateWorksWindow";
        const string DialogPath = "Prefabs/UI/Main/DIYClass/DIYDialogBox";
        const string CollectionPath = "Prefabs/UI/Main/DIYClass/DIYWorksCollectionWindow";
        const string MorePath = "Prefabs/UI/Main/DIYClass/DIYWorksCollectionWindowMore";
        const string HubPath = "Prefabs/UI/Main/UIMainHudWindow";

        /// <summary>
        /// One server per test instance; its BaseUrl is only read after Start in the constructor,
        /// and every expected address is built from it.
        /// </summary>
        readonly GameServer.Server m_Server = new GameServer.Server();
        /// <summary>
        /// Collects the server's log of requests, which Sent searches; it is wrapped with
        /// TextWriter.Synchronized before the server gets it, since handlers write from thread-pool
        /// threads.
        /// </summary>
        readonly System.IO.StringWriter m_Requests = new System.IO.StringWriter();
        readonly GameObject m_EventSystem;
        readonly GameObject m_Root;

        public CoursesTests()
        {
            // Runs before anything is created: the engine reset ends what the previous test left,
            // and the singletons and NLoader's workers start empty, so the objects made below are
            // this test's own.
            TestSetup.ResetGame();
            m_EventSystem = new GameObject("EventSystem", typeof(EventSystem));
            // The next line reads WindowRoot.s_Current, so this object with its WindowRoot
            // component has to exist first; Find and Toasts search under it.
            m_Root = new GameObject("UIWindowRoot", typeof(RectTransform), typeof(Canvas), typeof(WindowRoot));
            WindowRoot.s_Current.InitRoot();
            TSingleton<UIManager>.Singleton.Init();
            // The log is set before Start so that the version check and login requests below are
            // counted too.
            m_Server.Log = System.IO.TextWriter.Synchronized(m_Requests);
            m_Server.Start(0);
            TextConfig.Singleton.Init();
            DataManager.Singleton.Init();
            var config = GameConfig.Singleton;
            config.ServerInterFaceBaseURL = config.CodeBoxInterfaceBaseUrl = config.CodeBox2InterfaceBaseUrl = config.AppleInnerBaseUrl = m_Server.BaseUrl;
            Global.IsDeliverIOS = false;

            bool started = false;
            VersionUpdateView.CheckUpdateVersion(() => started = true);
            // Login has to wait for the version check; Pump fails the constructor, and so the
            // test, if it has not called back within ten seconds.
            Pump(() => started);
            var login = Send(new StudentNoLoginReq("100010001", "123456"));
            // Storing the login reply gives the player a UserToken, which tests later expect to
            // find appended to page addresses as token=.
            DataManager.Singleton.SetPlayerData(login.receiver.weixinLoginData, PLAYERLOGINTYPE.MP_LOGIN);
        }

        public void Dispose()
        {
            // Requests still on their way (a video's later sections, pictures) finish here, not in the next test.
            var requests = (System.Collections.IList)typeof(NLoader).GetField("requests", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // Reads NLoader's private static worker list by reflection and waits until each NHttp
            // is FREE; Until's result is not asserted, so workers still busy after ten seconds do
            // not fail the test here.
            Until(() => requests.Cast<NHttp>().All(r => r.state == NHttp.REQUEST_STATE.FREE));
            // A short run of frames lets callbacks of replies that have just arrived run before
            // the windows they touch are destroyed.
            Settle(0.1);
            UnityEngine.Object.DestroyImmediate(m_Root);
            UnityEngine.Object.DestroyImmediate(m_EventSystem);
            TSingleton<UIManager>.Singleton.Init();
            // The server stops last, after the waits above, so requests still in flight get their
            // replies.
            m_Server.Stop();
        }

        /// <summary>Runs frames (with real time for the server's replies) until the condition holds.</summary>
        static void Pump(Func<bool> until, double seconds = 10)
        {
            // Turns TestSetup.Until's false into a failed assertion, so every wait in these tests
            // either holds within the seconds given or fails with "timed out".
            Assert.True(Until(until, seconds), "timed out");
        }

        /// <summary>Sends a request of the game's own and waits for its reply.</summary>
        static T Send<T>(T req) where T : NHSender
        {
            bool done = false;
            // Overwrites any callback the request already had; it only flags completion, and the
            // caller reads receiver and recevieSuccess off the same object returned below.
            req.callback = sender => done = true;
            NLoader.Send(req);
            Pump(() => done);
            return req;
        }

        /// <summary>How many times the server was asked for a route.</summary>
        int Sent(string route)
        {
            string log = m_Requests.ToString();
            int count = 0;
            // Counts occurrences of "POST route " with its trailing space, so a longer route
            // sharing the same prefix is not counted; each search resumes one character after the
            // last match. A log with two "POST /course/getLessonList " lines gives 2.
            for (int at = log.IndexOf("POST " + route + " "); at >= 0; at = log.IndexOf("POST " + route + " ", at + 1)) count++;
            return count;
        }

        static string[] Toasts()
        {
            var toast = WindowRoot.s_Current.windowTop.Find("Toast");
            // No Toast object yields an empty array rather than null, so Assert.Contains fails
            // with the expected text instead of throwing.
            return toast == null ? new string[0] : toast.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        static void Type(string path, string text)
        {
            Assert.True(EventSystem.Type(Find(path).gameObject, text), "no input field at " + path);
        }

        static WWindow Window(string path)
        {
            return TSingleton<UIManager>.Singleton.GetWindow(path);
        }

        /// <summary>The shown item of a list (LoopListView2 or LoopStaggeredGridView) for a data index.</summary>
        static Transform Item(string contentPath, int index)
        {
            var content = Find(contentPath);
            // Lists reuse item objects and hide unused ones, so inactive children are skipped and
            // an item is matched by its ItemIndex, not by its position among the children.
            for (int i = 0; i < content.childCount; i++)
            {
                var child = content.GetChild(i);
                if (!child.gameObject.activeSelf) continue;
                var row = child.GetComponent<SuperScrollView.LoopListViewItem2>();
                var cell = child.GetComponent<SuperScrollView.LoopStaggeredGridViewItem>();
                // A child may carry either a list row or a grid cell; the first active one whose
                // ItemIndex equals index is returned, and null when that index is not currently
                // shown.
                if ((row != null && row.ItemIndex == index) || (cell != null && cell.ItemIndex == index)) return child;
            }
            return null;
        }

        static string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        static string BrowserUrl()
        {
            return Find("WebPCMacUrlPanel/WebView/Browser").GetComponent<Browser>().Url;
        }

        static void Page(string url)
        {
            ((WebPCMacUrlPanel)Window(WebPath)).HyBirdCallBack("{\"url\":\"" + url + "\"}");
        }

        /// <summary>Opens the course entrance as the hub does and waits for the first course's lessons.</summary>
        static void OpenEntrance()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UICodeEntrancePanel>(EntrancePath);
            // Waiting for the slot Obj2 of Map0 means the first course's lessons have arrived, so
            // both Lesson1 (slot Obj0) and Lesson3 (slot Obj2) can be found.
            Pump(() => Find("UICodeEntrancePanel/parents/LessonObj/MapScrollView/Viewport/Content/Map0/Obj2/SingleLesson(Clone)") != null);
        }

        const string Lesson1 = "UICodeEntrancePanel/parents/LessonObj/MapScrollView/Viewport/Content/Map0/Obj0/SingleLesson(Clone)";
        const string Lesson3 = "UICodeEntrancePanel/parents/LessonObj/MapScrollView/Viewport/Content/Map0/Obj2/SingleLesson(Clone)";

        [Fact]
        public void TheCourseEntranceListsTheCoursesAndTheFirstCoursesLessons()
        {
            OpenEntrance();

            Assert.Equal("L1", Text("UICodeEntrancePanel/parents/Title/txtL"));
            Assert.Equal("编程启蒙", Text("UICodeEntrancePanel/parents/Title/txtL/txtName"));
            Assert.Equal("认识小书虫", Text(Lesson1 + "/Name"));
            Assert.Equal("条件与选择", Text(Lesson3 + "/Name"));
            // The second course's card sits in ObjPos1 of the course picker, built even though the
            // picker has not been opened.
            Assert.Equal("算法进阶", Text("UICodeEntrancePanel/parents/CourseObj/ObjPos1/SingleCourse(Clone)/txtL/txtName"));
            Assert.True(Find("UICodeEntrancePanel/parents/MissionObj").gameObject.activeSelf);
        }

        [Fact]
        public void AnUnboughtLessonOpensThePurchaseWindowWhosePayPageCannotBuyTheCourse()
        {
            OpenEntrance();

            Click(Lesson1);
            Assert.True(Shown(PurchasePath));
            Assert.False(Shown(VideoPath));

            // Buying goes through a web page whose address carries the login token; the closeH5
            // call from that page closes it without the course becoming bought.
            Click("AlertPurchaseCourse/Panel/BuyButton");
            Assert.True(Shown(WebPath));
            Assert.StartsWith(m_Server.BaseUrl + "/h5/pay?token=", BrowserUrl());
            Page("hybird://method/closeH5");
            Assert.False(Shown(WebPath));

            // Closing asks the server again whether the course is bought: it is not.
            Click("AlertPurchaseCourse/Panel/CloseButton");
            // Each route was asked once when the entrance opened, so a count of 2 shows the close
            // re-fetched both; Settle then lets those replies apply before the lesson is clicked
            // again.
            Pump(() => Sent("/course/getCourseList") == 2 && Sent("/course/getLessonList") == 2);
            Settle();
            Click(Lesson1);
            Assert.True(Shown(PurchasePath));
            Assert.False(Shown(VideoPath));
        }

        [Fact]
        public void ABoughtStartedLessonPlaysItsFirstSectionsVideoFromTheDecryptedUrl()
        {
            // Set before the entrance opens, so its very first course list already shows course 1
            // as bought.
            m_Server.SetCourseBought(1, true);
            OpenEntrance();

            Click(Lesson1);
            Assert.True(Shown(VideoPath));
            Assert.False(Shown(PurchasePath));
            var player = Find("UIVideoPanel/MediaPlayer").GetComponent<MediaPlayer>();
            Pump(() => player.Control.IsPlaying());
            // The player is given the plain address, which the server only sends encrypted (see
            // the AES test below), so this also checks the decryption.
            Assert.Equal(m_Server.BaseUrl + "/res/video/section1011.mp4", player.m_VideoPath);
            // The section list fills after the video starts, so it is waited for before the title,
            // which names the lesson and its first section, is read.
            Pump(() => Find("UIVideoPanel/RightObj/SectionScrollView/Viewport/Content").childCount >= 3);
            Assert.Equal("认识小书虫 第1节", Text("UIVideoPanel/TitleName"));
        }

        [Fact]
        public void ALessonNotStartedShowsItsStartDate()
        {
            m_Server.SetCourseBought(1, true);
            OpenEntrance();

            Click(Lesson3);

            Assert.True(Shown(NotStartPath));
            // The expected date is computed from today's date, so the server has to put lesson 3's
            // start seven days after the day the test runs.
            Assert.Equal(DateTime.Today.AddDays(7).ToString("MM-dd"), Text("CourseNotStart/Panel/TimeDate"));
            Assert.False(Shown(VideoPath));
        }

        const string Missions = "UICodeEntrancePanel/parents/MissionObj/";
        const string Address = "UIAddAddressPanel/BackGround/AddressPanel/";
        const string Sections = "UIVideoPanel/RightObj/SectionScrollView/Viewport/Content/";

        [Fact]
        public void AReachedStarPrizeGoesToTheAddressWindowWhichRefusesAnEmptyNameOrPhone()
        {
            // The homework of a course not bought earns no star; bought, every section's homework of course 1 is done: six stars.
            Assert.False(Send(new UpdateWorkReq(8011, "", "", "", "", "", 1, 0, 0)).recevieSuccess);
            m_Server.SetCourseBought(1, true);
            foreach (int workId in new[] { 8011, 8012, 8021, 8022, 8031, 8032 })
            {
                // Every one of the six works succeeds once the course is bought, which is what
                // makes Mission2's image active on the entrance.
                Assert.True(Send(new UpdateWorkReq(workId, "", "", "", "", "", 1, 0, 0)).recevieSuccess);
            }
            OpenEntrance();
            Assert.True(Find(Missions + "Mission2/Image").gameObject.activeSelf);

            Click(Missions + "Mission2/Btn");
            Assert.True(Shown(GiftPath));
            Click("UIShowGiftPanel/BG/ConfirmObj");
            Pump(() => Shown(AddressPath));
            var province = Find(Address + "ShipAddressPanel/Dropdown1").GetComponent<Dropdown>();
            // The province choices come from the server, so they are waited for before the form is
            // touched.
            Pump(() => province.options.Count == 3);

            Type(Address + "ChildNameInputField", "小明");
            Type(Address + "DetailedAddressInputField", "天河路1号");
            Click(Address + "Submit");
            // The checks run in a fixed order, each submit showing only the first failing one: the
            // recipient name, which the parent name field fills and not the child's, then the
            // phone, then the region.
            Assert.Contains("收件人名字不能为空", Toasts());
            Type(Address + "ParentNameInputField", "王女士");
            Click(Address + "Submit");
            Assert.Contains("手机号码不能为空", Toasts());
            Type(Address + "PhoneInputField", "13800000002");
            Click(Address + "Submit");
            Assert.Contains("请选择区域", Toasts());
            // None of the three refused submits reached the server.
            Assert.Equal(0, Sent("/prize/submitCoursePrizeAddress"));

            Assert.True(EventSystem.ChooseOption(province.gameObject, 1));
            // Choosing a province fills the city dropdown from the server; once its label is set,
            // a submit passes every check.
            Pump(() => Text(Address + "ShipAddressPanel/Dropdown2/Label") == "广州市");
            Click(Address + "Submit");
            Pump(() => !Shown(AddressPath));
            Assert.Contains("提交成功", Toasts());
            Assert.Equal(1, Sent("/prize/submitCoursePrizeAddress"));
            // The chosen city's id travels in the submit request, so it shows in the server log.
            Assert.Contains("cityId=440100", m_Requests.ToString());
        }

        [Fact]
        public void TheHomeworkPageOfAVideoGetsTheDecryptedVideoAndItsGoHomeCallLeavesTheLesson()
        {
            m_Server.SetCourseBought(1, true);
            OpenEntrance();
            Click(Lesson1);
            // ItemPrefab_2 existing means the section list has been built far enough to click the
            // items the steps below need.
            Pump(() => Find(Sections).childCount >= 3 && Find(Sections + "ItemPrefab_2") != null);

            Click("UIVideoPanel/HomeWork");
            Assert.True(Shown(WebPath));
            string ide = GameData.ConfigData.BianChengApiH5IdeUrl;
            // The homework page opens the IDE for the lesson's first section with worksType=1,
            // followed by the token.
            Assert.StartsWith(ide + "?sectionId=1011&worksType=1&token=", BrowserUrl());
            // The play button shows only once the page has the section's video, which is then the
            // same decrypted address the video panel plays.
            Pump(() => Find("WebPCMacUrlPanel/PlayVideoBtn").gameObject.activeSelf);
            Click("WebPCMacUrlPanel/PlayVideoBtn");
            Assert.Equal(m_Server.BaseUrl + "/res/video/section1011.mp4", Find("WebPCMacUrlPanel/MediaPlayer").GetComponent<MediaPlayer>().m_VideoPath);

            Page("hybird://method/goHome");
            Assert.False(Shown(WebPath));
            // goHome closes the web page at once, while the video panel closes over later frames,
            // hence the wait.
            Pump(() => !Shown(VideoPath));
        }

        [Fact]
        public void ASectionChosenAfterFullScreenAndBackShowsItsOwnHomeworkAndTips()
        {
            m_Server.SetCourseBought(1, true);
            OpenEntrance();
            Click(Lesson1);
            Pump(() => Find(Sections + "ItemPrefab_2") != null);
            const string big = "UIVideoPanel/MediaRenderTexture/Layout/VideoKuang/ControlObj/BigBtn";
            Click(big);
            // The first BigBtn enters full screen; the second, on the control bar that moved,
            // leaves it, as the inactive GoToWorkFull below confirms.
            Click("UIVideoPanel/ControlMoveTo/ControlObj/BigBtn");
            Assert.False(Find("UIVideoPanel/GoToWorkFull").gameObject.activeSelf);

            Click(Sections + "ItemPrefab_2");

            // After full screen and back, choosing the third section item has to update the title,
            // the homework label, the tips and the video, not leave the first section's.
            Assert.Equal("挑战：认识小书虫", Text("UIVideoPanel/TitleName"));
            Assert.Equal("去做作业", Text("UIVideoPanel/HomeWork/Text"));
            Assert.False(Find("UIVideoPanel/TipsObj").gameObject.activeSelf);
            Assert.Equal(m_Server.BaseUrl + "/res/video/section1013.mp4", Find("UIVideoPanel/MediaPlayer").GetComponent<MediaPlayer>().m_VideoPath);
        }

        [Fact]
        public void TheVideoUrlsTheServerSendsAreReadableOnlyThroughTheGamesAesKey()
        {
            m_Server.SetCourseBought(1, true);
            var section = Send(new GetLessonSectionReq(1011)).receiver.data;

            // The url the server sends holds no readable address; only AES.Decrypt with the game's
            // key turns it into the video's address.
            Assert.DoesNotContain("http", section.videoUrl2);
            Assert.Equal(m_Server.BaseUrl + "/res/video/section1011.mp4", AES.Decrypt(section.videoUrl2));
        }

        [Fact]
        public void AnUnboughtCoursesVideosAreRefusedByTheServerToo()
        {
            var refused = Send(new GetLessonSectionReq(1011));

            Assert.False(refused.recevieSuccess);
            // The refusal comes from the server itself, with no section data, so the video cannot
            // be had without the client's purchase check.
            Assert.Null(refused.receiver.data);
        }

        [Fact]
        public void AnAnnualCourseNotBoughtOnlyAsksToContactTheTeacher()
        {
            OpenEntrance();
            // Clicking the title opens the course picker; the second course's card then loads its
            // lessons into Map1.
            Click("UICodeEntrancePanel/parents/Title");
            Click("UICodeEntrancePanel/parents/CourseObj/ObjPos1/SingleCourse(Clone)");
            Pump(() => Find("UICodeEntrancePanel/parents/LessonObj/MapScrollView/Viewport/Content/Map1/Obj1/SingleLesson(Clone)") != null);

            Click("UICodeEntrancePanel/parents/LessonObj/MapScrollView/Viewport/Content/Map1/Obj0/SingleLesson(Clone)");

            // An annual course unbought only shows a toast: neither the purchase window nor the
            // video opens.
            Assert.Contains("您还未开通此课程，请联系班主任开通", Toasts());
            Assert.False(Shown(PurchasePath));
            Assert.False(Shown(VideoPath));
        }

        [Fact]
        public void FreeStyleReopensTheDraftInTheIdeAndThePagesPublishCallPublishesIt()
        {
            OpenEntrance();
            // The entrance's requests fill FreeStyleWorkID with the id of the account's
            // unpublished draft, and 0 when there is none.
            Pump(() => Global.FreeStyleWorkID != 0);
            int draft = Global.FreeStyleWorkID;

            Click("UICodeEntrancePanel/parents/Layout/FreeStyleBtn");
            // OldBtn continues the draft, so the IDE address carries workId; the IDE itself is a
            // local build under StreamingAssets.
            Click("UICodeEntrancePanel/parents/ContinueObj/OldBtn");
            Assert.True(Shown(WebPath));
            Assert.StartsWith(GameData.ConfigData.BianChengApiH5IdeUrl + "?worksType=2&workId=" + draft + "&token=", BrowserUrl());
            Assert.EndsWith("StreamingAssets//build/index.html", GameData.ConfigData.BianChengApiH5IdeUrl);

            Page("hybird://method/setWorkInfoToPublish?worksType=2&workId=" + draft);
            // The page's publish call opens the release settings with the draft's current name,
            // which the reply fills in later, hence the wait on the text.
            Pump(() => Shown(ReleasePath) && Find("DIYWorkReleaseSettingPanel/Panel/WorkNameInput").GetComponent<InputField>().text == "还没想好");
            Type("DIYWorkReleaseSettingPanel/Panel/WorkNameInput", "飞向月球");
            Click("DIYWorkReleaseSettingPanel/Panel/ReleaseButton");
            Pump(() => !Shown(ReleasePath) && Shown(WebPath));

            // After release the browser shows the work's preview page, and the server holds the
            // new name with isPublish 1.
            Assert.StartsWith(GameData.ConfigData.BianChengApiH5WorkPreviewUrl + "?workId=" + draft + "&worksType=2&token=", BrowserUrl());
            var work = Send(new GetWorkInfoReq(draft)).receiver.data;
            Assert.Equal("飞向月球", work.workName);
            Assert.Equal(1, work.isPublish);
            Page("hybird://method/closeH5");
            Assert.False(Shown(WebPath));

            // Published, it is no longer a draft: the entrance opened again opens the IDE for a new work straight away.
            Click("UICodeEntrancePanel/parents/BackBtn");
            OpenEntrance();
            // The entrance opened again re-fetches the draft, and with none left FreeStyleWorkID
            // goes back to 0, so the button opens the IDE without a workId.
            Pump(() => Global.FreeStyleWorkID == 0);
            Click("UICodeEntrancePanel/parents/Layout/FreeStyleBtn");
            Assert.StartsWith(GameData.ConfigData.BianChengApiH5IdeUrl + "?worksType=2&token=", BrowserUrl());
        }

        const string CreatePanel = "DIYClassinCreateWorksWindow/mRoot/DIYCreateWorksPanel/parents/";
        /// <summary>
        /// The first row of the created-works grid, whose cells are ItemPrefab0 to ItemPrefab3.
        /// </summary>
        const string AllWorks = CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content/AllltemPrefab0(Clone)/";

        /// <summary>The created-works tab of my works, as the course entrance's my-works button opens it.</summary>
        static void OpenCreatedWorks()
        {
            OpenEntrance();
            Click("UICodeEntrancePanel/parents/Layout/MyWorkBtn");
            Pump(() => Shown(MyWorksPath) && Find("DIYClassinCreateWorksWindow/mRoot/DIYClassinWorksPanel") != null);
            Click("DIYClassinCreateWorksWindow/parents/toggle/CreateWork");
            // Waits for the tab's first card and for a count on Toggle2, so that the cards and the
            // counts are both loaded before a test reads them.
            Pump(() => Find(AllWorks + "ItemPrefab0") != null && Text(CreatePanel + "TopPanel/TitleToggleGroud/Toggle2/Label/textNum") != "");
        }

        [Fact]
        public void ClassHomeworkOfAnUnboughtCourseIsOnlyAPlaceholderThatAsksToBuy()
        {
            OpenEntrance();
            Click("UICodeEntrancePanel/parents/Layout/MyWorkBtn");
            const string panel = "DIYClassinCreateWorksWindow/mRoot/DIYClassinWorksPanel/parents/";
            // The class homework tile ItemPrefab4 appears only after the level and unit lists
            // below have loaded.
            const string tile = panel + "BottomPanel/ContentScrollView/Viewport/Content/ItemPrefab4(Clone)";
            Pump(() => Find(tile) != null);

            Assert.Equal("L1 编程启蒙", Item(panel + "LevelScrollView/Viewport/Content", 0).Find("Toggle/Label").GetComponent<Text>().text);
            Assert.Equal("L2 算法进阶", Item(panel + "LevelScrollView/Viewport/Content", 1).Find("Toggle/Label").GetComponent<Text>().text);
            Assert.Equal("认识小书虫", Item(panel + "BottomPanel/UnitScrollView/Viewport/Content", 0).Find("Toggle/Label").GetComponent<Text>().text);
            Click(tile + "/selfImageBg");
            // An unbought course's homework tile only toasts; no IDE page opens.
            Assert.Contains("尚未获得此课程，请购买课程！", Toasts());
            Assert.False(Shown(WebPath));
        }

        [Fact]
        public void OwnWorksCanBeWithdrawnAndThenDeletedAfterTheDialogConfirms()
        {
            OpenCreatedWorks();
            Assert.Equal("[1]", Text(CreatePanel + "TopPanel/TitleToggleGroud/Toggle3/Label/textNum"));
            // Newest first: the three works of the account.
            Assert.Equal("我的第一个作品", Text(AllWorks + "ItemPrefab2/courseNameText"));

            Click(AllWorks + "ItemPrefab2/BtnPanel/deleteBtn");
            // A published work cannot be deleted; the toast asks for it to be withdrawn first.
            Assert.Contains("下架后再删除", Toasts());
            Click(AllWorks + "ItemPrefab2/BtnPanel/downBtn");
            // Withdrawing moves the work from Toggle3's count, [1] to [0], to Toggle2's, which
            // then reads [2].
            Pump(() => Text(CreatePanel + "TopPanel/TitleToggleGroud/Toggle3/Label/textNum") == "[0]");
            Assert.Equal("[2]", Text(CreatePanel + "TopPanel/TitleToggleGroud/Toggle2/Label/textNum"));
            // The card shows again with the reloaded work: withdrawn, so Publish is back.
            Pump(() => Find(AllWorks + "ItemPrefab2").gameObject.activeSelf && Find(AllWorks + "ItemPrefab2/BtnPanel/publishBtn").gameObject.activeSelf);

            Click(AllWorks + "ItemPrefab2/BtnPanel/deleteBtn");
            Assert.True(Shown(DialogPath));
            // Deleting a withdrawn work asks first; only the dialog's confirm removes it, leaving
            // two of the account's three works.
            Click("DIYDialogBox/A_Container/Layout/ComfirmButton");
            Pump(() => Find(AllWorks + "ItemPrefab2").gameObject.activeSelf == false);
            Assert.Equal(2, Send(new GetWorkStateCountReq(DataManager.Singleton.playerData.UserToken)).receiver.data.totalCount);
        }

        [Fact]
        public void WithNoWorksTheEmptyItemOpensTheIdeForANewWork()
        {
            foreach (var work in Send(new GetCreateWorkListReq(10, 0, 2)).receiver.data)
            {
                // Each listed work gets operation 0 and then operation 2, in that order, so the
                // created list is empty when the window opens and the empty item shows.
                Send(new OperateMyWorkReq(work.workId, 0));
                Send(new OperateMyWorkReq(work.workId, 2));
            }
            // As the hub's first carousel item opens it.
            TSingleton<UIManager>.Singleton.ShowWindow<DIYClassinCreateWorksWindow>(MyWorksPath);
            Pump(() => Find("DIYClassinCreateWorksWindow/mRoot/DIYClassinWorksPanel") != null);
            Click("DIYClassinCreateWorksWindow/parents/toggle/CreateWork");
            Pump(() => Find(CreatePanel + "BottomPanel/EmptyPrefab").gameObject.activeSelf);

            Click(CreatePanel + "BottomPanel/EmptyPrefab/horizon/freeBtn");

            // The empty item's button opens the IDE with no workId, that is, for a new work.
            Assert.StartsWith(GameData.ConfigData.BianChengApiH5IdeUrl + "?worksType=2&token=", BrowserUrl());
        }

        [Fact]
        public void TheCreatedWorksListShowsTheFirstPageOfTenFourToARow()
        {
            for (int i = 0; i < 9; i++)
            {
                // workId 0 with a name of its own; sent in order, the works are named 作品0 to 作品8,
                // so 作品8 is the newest.
                Send(new UpdateWorkReq(0, "", "", "", "作品" + i, "", 0, 0, 0));
            }
            OpenCreatedWorks();

            var content = Find(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content");
            var rows = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(t => t.gameObject.activeSelf && t.name.StartsWith("AllltemPrefab0")).ToList();
            // Twelve works (nine new ones, three of the account): the ten newest, in rows of four.
            Assert.Equal(12, Send(new GetWorkStateCountReq(DataManager.Singleton.playerData.UserToken)).receiver.data.totalCount);
            // Twelve works with the first page at ten and four to a row give rows of 4, 4 and 2,
            // so three rows; the third row holds only cells 0 and 1.
            Assert.Equal(3, rows.Count);
            Assert.Equal("作品8", Item(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content", 0).Find("ItemPrefab0/courseNameText").GetComponent<Text>().text);
            Assert.Equal("作品7", Item(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content", 0).Find("ItemPrefab1/courseNameText").GetComponent<Text>().text);
            var last = Item(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content", 2);
            // The tenth newest is the account's draft, still with its default name, and cell 2 of
            // that row stays hidden.
            Assert.Equal("还没想好", last.Find("ItemPrefab1/courseNameText").GetComponent<Text>().text);
            Assert.False(last.Find("ItemPrefab2").gameObject.activeSelf);

            // Pulled up past its end and let go, the list loads the next page below the first.
            Assert.True(EventSystem.Drag(last.gameObject, Find(CreatePanel + "TopPanel").gameObject, 5, 0.5f));
            // The next page fills the third row's empty cells, so its fourth cell becomes active.
            Pump(() => Item(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content", 2).Find("ItemPrefab3").gameObject.activeSelf);
            // The first card is still 作品8: the next page is added below rather than replacing the
            // first.
            Assert.Equal("作品8", Item(CreatePanel + "BottomPanel/AllWorksScrollView/Viewport/Content", 0).Find("ItemPrefab0/courseNameText").GetComponent<Text>().text);
        }

        const string Collection = "DIYWorksCollectionWindow/parents/Scroll View/Viewport/Content/";
        const string MoreCards = "DIYWorksCollectionWindowMore/parents/WCRecommendedPanel/RecommendedScollView/Viewport/Content/";

        static void OpenCollection()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<DIYWorksCollectionWindow>(CollectionPath);
            // Waits for the fourth card of both the rank and the newest panels; the banner and
            // recommended panels are waited for by the test itself.
            Pump(() => Find(Collection + "WCRankPanel/Rank/ItemPrefab3").gameObject.activeSelf && Find(Collection + "WCNewProPanel/NewPro/ItemPrefab3").gameObject.activeSelf);
        }

        [Fact]
        public void TheCollectionShowsBannerRecommendedNewestAndRankAndACardOpensItsPreview()
        {
            OpenCollection();

            Pump(() => Find(Collection + "WCBannerPanel/DotsRoot").childCount == 3);
            Pump(() => Find(Collection + "WCRecommendedPanel/Recommend/ItemPrefab2").gameObject.activeSelf);
            Assert.Equal(" 森林音乐会 ", Text(Collection + "WCRankPanel/Rank/ItemPrefab0/TNameHor/courseNameText"));
            Assert.Equal("28赞", Text(Collection + "WCRankPanel/Rank/ItemPrefab0/Zan/goodText"));
            // Names on these cards are padded with spaces and a long one is cut short with "...".
            Assert.Equal(" 我的第一个作... ", Text(Collection + "WCNewProPanel/NewPro/ItemPrefab0/TNameHor/courseNameText"));

            // "Change a batch" brings other recommended works.
            Func<string> recommended = () => string.Join(",", new[] { 0, 1, 2 }.Select(i => Text(Collection + "WCRecommendedPanel/Recommend/ItemPrefab" + i + "/TNameHor/courseNameText")));
            string first = recommended();
            // The server may send the same batch again, so "change a batch" is clicked up to five
            // times, each followed by half a second of frames, until the names differ.
            for (int i = 0; i < 5 && recommended() == first; i++)
            {
                Click(Collection + "WCRecommendedPanel/Title/Image");
                Settle(0.5);
            }
            Assert.NotEqual(first, recommended());

            Click(Collection + "WCNewProPanel/NewPro/ItemPrefab0/courseBg");
            Assert.True(Shown(WebPath));
            Assert.StartsWith(GameData.ConfigData.BianChengApiH5WorkPreviewUrl + "?workId=", BrowserUrl());

            // A banner opens its page with the token added to its address.
            Page("hybird://method/closeH5");
            Click(Collection + "WCBannerPanel/Viewport/Content/ItemPrefab0(Clone)/icon");
            // The banner's own address gets the token appended as a query.
            Assert.Equal(m_Server.BaseUrl + "/h5/banner1?token=" + DataManager.Singleton.playerData.UserToken, BrowserUrl());
        }

        [Fact]
        public void MoreListsEveryPublishedWorkByPraiseAndAPraiseCountsOncePerWork()
        {
            OpenCollection();
            Click(Collection + "WCRankPanel/Title/Image");
            Assert.True(Shown(MorePath));
            Assert.Equal("点赞更多", Text("DIYWorksCollectionWindowMore/parents/title"));
            Pump(() => Find(MoreCards + "ItemPrefab0(Clone)") != null);
            var cards = Find(MoreCards);
            // Seven published works, one card each, shown in praise order.
            Assert.Equal(7, Enumerable.Range(0, cards.childCount).Count(i => cards.GetChild(i).gameObject.activeSelf));
            var top = Send(new GetTopPraiseRankReq(1, 0)).receiver.data[0];
            Assert.Equal(28, top.praiseCount);

            Click(MoreCards + "ItemPrefab0(Clone)/Zan");
            // One praise raises both the card and the server's count, 28 to 29.
            Pump(() => Text(MoreCards + "ItemPrefab0(Clone)/Zan/goodText") == "赞29");
            Assert.Equal(29, Send(new GetWorkInfoReq(top.workId)).receiver.data.praiseCount);

            Click(MoreCards + "ItemPrefab0(Clone)/Zan");
            // A second praise on the same work takes it back to 28, so one player counts only once
            // per work.
            Pump(() => Text(MoreCards + "ItemPrefab0(Clone)/Zan/goodText") == "赞28");
            Assert.Equal(28, Send(new GetWorkInfoReq(top.workId)).receiver.data.praiseCount);
        }

        /// <summary>The hub as the Begin scene holds it: the main camera and the object tagged homeCamera.</summary>
        GameObject[] OpenHub()
        {
            // These objects are not under m_Root, which Dispose destroys, so OpenHub returns them
            // and the tests destroy them in finally blocks.
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var home = new GameObject("homeCamera") { tag = "homeCamera" };
            new GameObject("homeCamera").transform.SetParent(home.transform, false);
            TSingleton<UIManager>.Singleton.ShowWindow<UIMainHudWindow>(HubPath);
            // Settle gives the hub's requests half a second to answer before its buttons are
            // checked.
            Settle();
            return new[] { camera, home };
        }

        [Fact]
        public void WithTheServersSwitchOnTheHubsActivityButtonOpensTheCodeMatchPage()
        {
            var scene = OpenHub();
            try
            {
                // The switch is on on a fresh server, so the activity button is shown without any
                // setup.
                Assert.True(Find("UIMainHudWindow/RBottGroup/HGroup/ActivityBtn").gameObject.activeInHierarchy);
                Click("UIMainHudWindow/RBottGroup/HGroup/ActivityBtn");

                Assert.True(Shown(WebPath));
                Assert.Equal(m_Server.BaseUrl + "/h5/codematch?token=" + DataManager.Singleton.playerData.UserToken, BrowserUrl());
            }
            finally
            {
                foreach (var go in scene) UnityEngine.Object.DestroyImmediate(go);
            }
        }

        [Fact]
        public void WithTheSwitchOffThereIsNoActivityButton()
        {
            m_Server.SetCodeMatchSwitch(false);
            bool checkedAgain = false;
            // The constructor's version check ran with the switch still on; it is run again so the
            // game has the changed switch before the hub opens.
            VersionUpdateView.CheckUpdateVersion(() => checkedAgain = true);
            Pump(() => checkedAgain);
            var scene = OpenHub();
            try
            {
                Assert.False(Find("UIMainHudWindow/RBottGroup/HGroup/ActivityBtn").gameObject.activeInHierarchy);
            }
            finally
            {
                foreach (var go in scene) UnityEngine.Object.DestroyImmediate(go);
            }
        }
    }
}
