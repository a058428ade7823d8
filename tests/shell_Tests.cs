/*
 * Exercises the client shell end to end. One test boots SingleManager with the CodeBox method name
 * and checks that each manager and the Loom object exist. Another connects SocketClient to a
 * loopback TcpListener, checks the big-endian frame it writes and feeds back a framed reply.
 * GamePrepareTests starts a local GameServer.Server, points NativeHost.ResourceUrl at it and loads
 * the Prepare scene; each test then prepares server files or the archive and only afterwards calls
 * RunForceInit. RunForceInit steps frames until Start loads or the host records OnUnityInitFailed.
 * The singletons, the scene builder, the log handler and the resource URL are shared global state
 * that the constructor sets and Dispose restores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBufSocket;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    // The host-app shell on the boot path: ClientInit.Start calls SingleManager.Init with Global.strMethodName.
    public class ShellTests
    {
        [Fact]
        public void BootInitWithTheCodeBoxMethodCreatesEveryManager()
        {
            // The singleton outlives a single test, so whatever Init builds here stays for later
            // tests unless it is torn down.
            var managers = SingleManager.Singleton;
            managers.Init("CodeBox");

            // Without a class named CodeBoxMethodAdapter, Init logs an error and returns before all of these.
            Assert.NotNull(managers.GetMethodManager());
            Assert.NotNull(managers.GetDownLoadManager());
            Assert.NotNull(managers.GetGameConfig());
            Assert.NotNull(managers.GetRAssetMap());
            Assert.NotNull(managers.GetTimeManager());
            Assert.NotNull(managers.GetSocketClient());
            Assert.NotNull(managers.GetNativeWebView());
            Assert.NotNull(managers.GetVersion());
            // The test asserts that Init created a GameObject named Loom, then destroys it so it
            // does not carry into other tests.
            Assert.NotNull(GameObject.Find("Loom"));
            UnityEngine.Object.DestroyImmediate(GameObject.Find("Loom"));
        }

        /// <summary>SocketClient frames a message (head, id, length, protobuf body; big-endian) and reads a framed reply back.</summary>
        [Fact]
        public void SocketClientFramesAMessageAndReadsAFramedReplyBack()
        {
            SingleManager.Singleton.Init();
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
            // connecting.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new SocketClient();
            TcpMessage received = null;
            try
            {
                // The last argument is the receive callback; it only sets received, which the
                // polling loop below watches.
                Assert.True(client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, null, null, m => received = m));
                using (var peer = listener.AcceptTcpClient())
                {
                    var stream = peer.GetStream();
                    // The read timeout makes a client that never writes fail the test after 5000
                    // ms instead of hanging it.
                    stream.ReadTimeout = 5000;
                    var command = new CSCommandMessage { cmd = "move" };
                    command.param.Add(new Param { key = "steps", val = "2" });
                    client.SendMessage(new TcpMessage(TcpMessage.MessageId.COMMAND, command));

                    // The frame is read in order: head value, message id, body length, then
                    // exactly that many body bytes, with every int big-endian.
                    Assert.Equal(612517207, ReadInt(stream));
                    Assert.Equal((int)TcpMessage.MessageId.COMMAND, ReadInt(stream));
                    var sent = ProtobufSerilizer.DeSerialize<CSCommandMessage>(ReadBytes(stream, ReadInt(stream)));
                    Assert.Equal("move", sent.cmd);
                    // Single also asserts that the repeated param field holds exactly one entry.
                    Assert.Equal("steps=2", sent.param.Single().key + "=" + sent.param.Single().val);

                    var body = ProtobufSerilizer.Serialize(new SCCommonMessage { code = 99999, msg = "ok", data = "{}" });
                    // The 12 bytes are three 4-byte ints ahead of the body, so a 10-byte body
                    // makes a 22-byte frame.
                    var reply = ByteBuffer.Allocate(12 + body.Length);
                    reply.WriteInt(612517207);
                    reply.WriteInt((int)TcpMessage.MessageId.SCCOMMONMESSAGE);
                    reply.WriteInt(body.Length);
                    reply.WriteBytes(body);
                    stream.Write(reply.GetBytes(), 0, reply.GetBytes().Length);

                    var clock = Stopwatch.StartNew();
                    // received is polled while Update is pumped every 10 ms, for at most 5 seconds
                    // of real time.
                    while (received == null && clock.Elapsed.TotalSeconds < 5)
                    {
                        client.Update();
                        Thread.Sleep(10);
                    }
                    Assert.Equal(TcpMessage.MessageId.SCCOMMONMESSAGE, received.messageId);
                    var common = (SCCommonMessage)received.message;
                    // The code field is unsigned, hence the u suffix on the expected value.
                    Assert.Equal(99999u, common.code);
                    Assert.Equal("ok", common.msg);
                    // Closed before the peer: a connection the peer ends would queue a reconnect on Loom for later tests.
                    client.Close();
                }
            }
            finally
            {
                // Close runs again here to cover failures before the inner Close, so the test
                // relies on a second Close doing no harm.
                client.Close();
                listener.Stop();
                UnityEngine.Object.DestroyImmediate(GameObject.Find("Loom"));
            }
        }

        static int ReadInt(Stream stream)
        {
            // Four bytes are converted from network order; for example 00 00 00 05 on the wire
            // gives 5.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ReadBytes(stream, 4), 0));
        }

        static byte[] ReadBytes(Stream stream, int length)
        {
            var bytes = new byte[length];
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading until the
            // buffer is full; a read of 0 means the peer closed, which fails the assert instead of
            // looping forever.
            for (int at = 0; at < length;)
            {
                int n = stream.Read(bytes, at, length - at);
                Assert.True(n > 0, "the socket closed");
                at += n;
            }
            return bytes;
        }
    }

    // GamePrepare's ForceInit from the native host stand-in, in the Player's "Prepare" scene: the resource URL from the
    // host, methodversion.xml and the method file from the stand-in server, kept under the archive path, and each failure
    // reported to the host as OnUnityInitFailed.
    public class GamePrepareTests : IDisposable
    {
        const string Method = "CodeBox";
        /// <summary>
        /// The JSON the host sends; its methodName must match Method for the archive path and URLs
        /// to line up.
        /// </summary>
        const string ForceInit = "{\"funName\":\"ForceInit\",\"methodName\":\"CodeBox\"}";

        readonly GameServer.Server m_Server = new GameServer.Server();
        readonly StringWriter m_Requests = new StringWriter();
        readonly List<string> m_Exceptions = new List<string>();
        /// <summary>
        /// ResourceUrl is static and some tests overwrite it, so the earlier value is captured and
        /// restored in Dispose.
        /// </summary>
        readonly string m_OldResourceUrl = NativeHost.ResourceUrl;
        /// <summary>
        /// Keep writes kept versions under this directory, and the tests read the downloaded files
        /// back from it.
        /// </summary>
        readonly string m_Archive = Path.Combine(Application.persistentDataPath, "Archive", Application.version, Method, "method");

        public GamePrepareTests()
        {
            // Steps run in a set order: BaseUrl exists only after the server starts, and the
            // archive is deleted so no version kept by an earlier test changes the path taken.
            TestSetup.ResetGame();
            SingleManager.Singleton.Init();
            MethodManager.Singleton.Clear();
            // Synchronized puts the server's log writes and the test's ToString reads under one
            // lock.
            m_Server.Log = TextWriter.Synchronized(m_Requests);
            m_Server.Start(0);
            NativeHost.ResourceUrl = m_Server.BaseUrl;
            // This lock matches the one RunForceInit takes while it reads the recorded calls.
            lock (NativeHost.Calls) NativeHost.Calls.Clear();
            if (Directory.Exists(m_Archive)) Directory.Delete(m_Archive, true);
            Application.logMessageReceived += OnLog;
            // The Player's host scene; "Start" (loaded after an update) is laid empty here.
            SceneManager.SceneBuilder = name => { if (name == Player.Scenes.Prepare) Player.Scenes.Lay(name); };
            // The builder lays only the Prepare scene; any other scene name loads empty.
            SceneManager.LoadNow(Player.Scenes.Prepare);
        }

        public void Dispose()
        {
            // logMessageReceived is a static event, so without this the handler would keep
            // collecting exceptions from later tests.
            Application.logMessageReceived -= OnLog;
            SceneManager.SceneBuilder = null;
            NativeHost.ResourceUrl = m_OldResourceUrl;
            MethodManager.Singleton.Clear();
            TestSetup.ResetGame();
            m_Server.Stop();
        }

        /// <summary>
        /// Logged exceptions are collected here and RunForceInit asserts the list is empty, so an
        /// exception fails a test even when the flow reports success.
        /// </summary>
        void OnLog(string condition, string stackTrace, LogType type)
        {
            // FileUtils.ReadXMLFile logs a file that is no XML as it reads it (a bad version file).
            if (type == LogType.Exception && !condition.StartsWith("System.Xml.XmlException")) m_Exceptions.Add(condition + "\n" + stackTrace);
        }

        [Fact]
        public void ANewerServerVersionIsDownloadedKeptAndLoaded()
        {
            // The kept one-byte file under version 1 can never load, so reaching Start proves
            // version 2 was downloaded.
            Keep("1", new byte[] { 1 });
            m_Server.SetMethodVersionFile("<root><version methodVersion=\"2\"/></root>");
            byte[] method = AnAssemblyImage();
            m_Server.SetMethodFile("2", method);

            // A null return means no OnUnityInitFailed call, and the loop ended with Start active.
            Assert.Null(RunForceInit());
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Assert.Equal("2", MethodManager.Singleton.GetCodeVersion());
            Assert.Equal(method, File.ReadAllBytes(Path.Combine(m_Archive, "2", Method + ".bytes")));
            Assert.Contains("methodVersion=\"2\"", File.ReadAllText(Path.Combine(m_Archive, "methodversion.xml")));
            // Method files are requested as /method name/app version/method/Windows/version/method
            // name.bytes.
            Assert.Contains("GET /CodeBox/" + Application.version + "/method/Windows/2/CodeBox.bytes", m_Requests.ToString());
        }

        [Fact]
        public void TheSameVersionKeptUnderTheArchiveIsNotDownloadedAgain()
        {
            // The kept version equals the one the server reports, so only methodversion.xml should
            // be fetched.
            Keep("1", AnAssemblyImage());

            Assert.Null(RunForceInit());
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
            Assert.Equal("1", MethodManager.Singleton.GetCodeVersion());
            Assert.Contains("GET /CodeBox/" + Application.version + "/method/Windows/methodversion.xml", m_Requests.ToString());
            Assert.DoesNotContain(".bytes", m_Requests.ToString());
        }

        [Theory]
        [InlineData("")]
        [InlineData("http://127.0.0.1:1")]
        public void ABadResourceUrlIsReportedToTheHost(string url)
        {
            NativeHost.ResourceUrl = url;
            // An empty URL and an unreachable port both give url_error; only the start of the call
            // is checked.
            Assert.StartsWith("OnUnityInitFailed CodeBox reason url_error", RunForceInit());
        }

        [Fact]
        public void ABadVersionFileIsReportedWhenNoneIsKept()
        {
            m_Server.SetMethodVersionFile("this is no xml");
            Assert.Equal("OnUnityInitFailed CodeBox reason versionfile_error " + VersionUrl(), RunForceInit());
        }

        [Fact]
        public void AMissingMethodFileIsReportedWhenNoneIsKept()
        {
            // With nothing kept, the failure names the version 1 method URL, and no version file
            // may be written to the archive before its method file is in.
            Assert.Equal("OnUnityInitFailed CodeBox reason methodfile_error " + VersionUrl().Replace("methodversion.xml", "1/CodeBox.bytes"), RunForceInit());
            Assert.False(File.Exists(Path.Combine(m_Archive, "methodversion.xml")));
        }

        [Fact]
        public void AMissingMethodFileFallsBackOnTheKeptVersion()
        {
            // The server reports version 2 but has no file for it, so the kept version 1 is
            // expected to load instead.
            Keep("1", AnAssemblyImage());
            m_Server.SetMethodVersionFile("<root><version methodVersion=\"2\"/></root>");

            Assert.Null(RunForceInit());
            Assert.Equal("1", MethodManager.Singleton.GetCodeVersion());
            Assert.Equal("Start", SceneManager.GetActiveScene().name);
        }

        /// <summary>The real method file is encrypted hot-fix code that is not in the files: the path ends there, reported and logged.</summary>
        [Fact]
        public void AMethodFileThatIsNoAssemblyEndsReportedNotWithACrash()
        {
            // The bytes are no .NET image, so loading ends in exception_error and the Prepare
            // scene stays active.
            m_Server.SetMethodFile("1", new byte[] { 0x12, 0x34, 0x56 });

            Assert.Equal("OnUnityInitFailed CodeBox reason exception_error ", RunForceInit());
            Assert.Equal(Player.Scenes.Prepare, SceneManager.GetActiveScene().name);
        }

        string VersionUrl()
        {
            return m_Server.BaseUrl + "/CodeBox/" + Application.version + "/method/Windows/methodversion.xml";
        }

        /// <summary>A method file of an earlier ForceInit, kept under the archive path with its methodversion.xml.</summary>
        void Keep(string version, byte[] method)
        {
            Directory.CreateDirectory(Path.Combine(m_Archive, version));
            File.WriteAllBytes(Path.Combine(m_Archive, version, Method + ".bytes"), method);
            File.WriteAllText(Path.Combine(m_Archive, "methodversion.xml"), "<root><version methodVersion=\"" + version + "\"/></root>");
        }

        /// <summary>Any .NET image stands for the decrypted hot-fix assembly (the stand-in AesDecrypt decodes nothing).</summary>
        static byte[] AnAssemblyImage()
        {
            // The test assembly's own file serves as a valid .NET image.
            return File.ReadAllBytes(typeof(GameServer.Server).Assembly.Location);
        }

        /// <summary>
        /// The host sends ForceInit; frames run (real time passing, for the server) until "Start" is loaded or the host
        /// hears of a failure. Returns the host's OnUnityInitFailed call, or null.
        /// </summary>
        string RunForceInit()
        {
            NativeHost.Send(ForceInit);
            var clock = Stopwatch.StartNew();
            string failure = null;
            // The loop ends when Start is active, when a failure call appears, or after 20
            // seconds.
            while (clock.Elapsed.TotalSeconds < 20 && SceneManager.GetActiveScene().name != "Start" && failure == null)
            {
                Engine.Step();
                // The sleep gives the server real time to answer between frames.
                Thread.Sleep(2);
                lock (NativeHost.Calls) failure = NativeHost.Calls.FirstOrDefault(c => c.StartsWith("OnUnityInitFailed"));
            }
            Assert.True(failure != null || SceneManager.GetActiveScene().name == "Start", "timed out waiting for GamePrepare");
            // This is checked on success as well as failure, so an exception logged along either
            // path fails the test.
            Assert.Empty(m_Exceptions);
            return failure;
        }
    }
}
