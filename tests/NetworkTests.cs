/*
 * Sends a phone login, a level list fetch and a level result through the game's request pipeline
 * to a test server started per test. The constructor resets game state, starts the server and
 * points every configured base URL at it. Dispose stops the server. Send turns off dialogs and
 * code handling and sets a flag in the callback.
 */
using System;
using Client;
using Client.Framework;
using Xunit;

namespace Tests
{
    // Requests go through the game's own NLoader/NHRequest/BestHTTP to the stand-in server, and their receivers read the replies.
    public class NetworkTests : IDisposable
    {
        readonly GameServer.Server m_Server = new GameServer.Server();

        public NetworkTests()
        {
            TestSetup.ResetGame();
            m_Server.Start(0);
            DataManager.Singleton.Init();
            var config = GameConfig.Singleton;
            config.ServerInterFaceBaseURL = config.CodeBoxInterfaceBaseUrl = config.CodeBox2InterfaceBaseUrl = config.AppleInnerBaseUrl = m_Server.BaseUrl;
        }

        public void Dispose()
        {
            m_Server.Stop();
        }

        static T Send<T>(T req) where T : NHSender
        {
            bool done = false;
            req.showIndicator = false;
            req.onErrorShowMessageBox = false;
            req.dealRecevieCode = false;
            req.callback = sender => done = true;
            NLoader.Send(req);
            // Until steps frames for up to ten seconds by default. On a timeout the test fails
            // with the request's api name.
            Assert.True(TestSetup.Until(() => done), req.api + " got no reply");
            return req;
        }

        [Fact]
        public void PhoneLogInThenLevelListAndLevelResult()
        {
            Assert.True(Send(new SendMobileCodeReq("13800000001", 1)).recevieSuccess);
            // The code "000000" must be refused with a non-success code and a message before
            // "123456" logs in.
            var refused = Send(new CheckLoginCodeReq("13800000001", "000000"));
            Assert.False(refused.recevieSuccess);
            Assert.NotEqual(MessageStatus.SUCCESS, refused.receiver.code);
            Assert.False(string.IsNullOrEmpty(refused.receiver.msg));

            var login = Send(new CheckLoginCodeReq("13800000001", "123456"));
            Assert.True(login.recevieSuccess);
            DataManager.Singleton.SetPlayerData(login.receiver.weixinLoginData, PLAYERLOGINTYPE.MP_LOGIN);
            Assert.False(string.IsNullOrEmpty(DataManager.Singleton.playerData.UserToken));

            var maps = Send(new MyMapListReq("1"));
            Assert.True(maps.recevieSuccess);
            var first = maps.receiver.data[0];
            Assert.Equal(0, first.Star);

            // The star count returned for level 1 lies between 1 and 3. A fresh level list must
            // show it on the first entry, which read 0 before.
            var result = Send(new AddThroughReq(1, 1, "[]", 1, 1, 1, 12));
            Assert.True(result.recevieSuccess);
            Assert.InRange(result.receiver.star, 1, 3);
            Assert.Equal(result.receiver.star, Send(new MyMapListReq("1")).receiver.data[0].Star);
        }
    }
}
