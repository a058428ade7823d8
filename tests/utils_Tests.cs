/*
 * Each test loads one part of the game's configuration or a runtime service from the shipped asset
 * files and checks known values. These cover server URLs and flags from the game XML, texts and
 * dialog definitions, player settings saved by one DataManager and read back by a second one, a
 * timeline firing over simulated frames, and command type entries. RunFrames drives the timers by
 * pairing one engine step with one TimerManager update per frame.
 */
using System;
using System.Collections.Generic;
using Client;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The game's settings, texts, saved data, timers and XML tables, read from the files shipped under Assets/.</summary>
    public class utils_Tests
    {
        [Fact]
        public void GameConfigReadsTheServerUrlsFromGameXml()
        {
            GameConfig.Singleton.Init();

            // All three server URL settings point at the same local address.
            Assert.Equal("http://127.0.0.1:18080", GameConfig.Singleton.ServerInterFaceBaseURL);
            Assert.Equal("http://127.0.0.1:18080", GameConfig.Singleton.CodeBoxInterfaceBaseUrl);
            Assert.Equal("http://127.0.0.1:18080", GameConfig.Singleton.AppleInnerBaseUrl);
            Assert.Equal("public_key.der", GameConfig.Singleton.CertificateName);
            Assert.True(GameConfig.Singleton.IsShowLog);
        }

        [Fact]
        public void TextConfigReadsTextsAndDialogs()
        {
            TextConfig.Singleton.Init();

            Assert.Equal("确定", TextConfig.GetString(TEXT_TYPE.CONFIRM));
            // The argument 5 is formatted into the text template.
            Assert.Equal("5秒后重发", TextConfig.GetString(TEXT_TYPE.TEXT_INFO_LAST_TIME, 5));
            // A plain int id is passed here, computed as 1051 + 3 = 1054, rather than a TEXT_TYPE
            // value.
            Assert.Equal("第3天", TextConfig.GetString(1051 + 3));
            TextConfig.Dialog quit = TextConfig.GetDialog(DIALOG_TYPE.QUIT_GAME);
            Assert.Equal("确定要退出游戏吗？", quit.content);
            Assert.Equal(3, quit.buttonType);
        }

        [Fact]
        public void DataManagerSavesPlayerSettingAndReadsItBack()
        {
            DataManager.Singleton.Init();
            PlayerSetting setting = DataManager.Singleton.GetData<PlayerSetting>();
            setting.playerData.UserToken = "token-7";
            setting.playerData.UserName = "Ann";
            DataManager.Singleton.SetData(setting);
            DataManager.Singleton.SaveData<PlayerSetting>();
            // Tick(0) runs after SaveData and before the reload, which expects the saved values to
            // be readable by then.
            DataManager.Singleton.Tick(0);

            // A second manager starts from what was written to PlayerPrefs, as on the next launch.
            DataManager reloaded = (DataManager)Activator.CreateInstance(typeof(DataManager), true);
            // With nonPublic set to true, Activator makes a separate DataManager outside the
            // singleton, and its Init reads the saved setting back.
            reloaded.Init();
            // hasLogin is true here because a user token was saved.
            Assert.True(reloaded.GetData<PlayerSetting>().hasLogin());
            Assert.Equal("token-7", reloaded.playerData.UserToken);
            Assert.Equal("Ann", reloaded.playerData.UserName);
        }

        [Fact]
        public void TimerManagerFiresATimeLineInSimulatedTime()
        {
            List<long> calls = new List<long>();
            // The callback records the timeline's CurrentDate each time it fires, so the list
            // shows both how many calls happened and which date each one had.
            TimeLine timeLine = TimerManager.Register(2, line => calls.Add(line.CurrentDate));
            try
            {
                RunFrames(45);
                Assert.Empty(calls);
                Assert.False(timeLine.IsEnd());

                // After 75 frames in total the timeline has fired once, with CurrentDate 2, and
                // has ended.
                RunFrames(30);
                Assert.Equal(new long[] { 2 }, calls);
                Assert.True(timeLine.IsEnd());

                // Sixty more frames after the end add no call.
                RunFrames(60);
                Assert.Single(calls);
            }
            finally
            {
                // Unregistering in finally keeps this timeline from reaching later tests through
                // the shared TimerManager.
                TimerManager.UnRegister(timeLine);
            }
        }

        [Fact]
        public void CmdTypeConfigLoadsCmdTypeXml()
        {
            CmdTypeConfig config = TSingleton<CmdTypeConfig>.Singleton;

            Assert.Equal(8, config.GetDatas().Count);
            // The CmdType value is cast to int because entries are looked up by their numeric
            // type.
            CmdTypeData variable = config.GetDataByType((int)CmdType.Variable);
            Assert.Equal(2003, variable.typeName);
            Assert.True(variable.havePoint);
            Assert.Equal("Client.Game.Map.CmdVariateInitData", variable.serializeFullName);
            // The entry that GetData(6) returns has an order of 6.
            Assert.Equal(6, config.GetData(6).order);
        }

        /// <summary>One frame of the engine, then the timers as ClientManager.MainLoop ticks them.</summary>
        static void RunFrames(int frames)
        {
            // Each pass is one frame, so the frames argument counts engine steps and timer updates
            // one for one.
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
                TimerManager.Singleton.Update();
            }
        }
    }
}
