// Stand-in for the game's own server: an HTTP server on 127.0.0.1 that answers the routes the
// game sends, in the shapes their receivers read, and keeps what the game changes in memory.
//
// Start:   mono stubs/GameServer/bin/Debug/net48/GameServer.exe [PORT [VERSION [force]]]
//          PORT: the first argument, else env GAME_SERVER_PORT, else 18080 (game.xml uses 18080).
//          VERSION: the newest version /base/getVersion offers (1.0.1 or 101, as the game numbers it; by
//          default the client's own, so no update is offered); "force" after it makes it a forced update.
// In tests: var server = new GameServer.Server(); server.Start(0); /* picks a free port: server.Port */ ... server.Stop();
//
// Rules:   every POST answers 200 with a JSON object; code 99999 is success, any other code comes
//          with a msg. Bodies are url-encoded forms (a repeated key keeps its first value) or JSON.
//          The session token is the "token" field; routes other than log-in refuse an unknown
//          token with code 10001. GET answers content: /h5/* a blank page, *.mp4 an empty video,
//          anything else a 1x1 PNG (images, the WeChat QR code at /cgi-bin/showqrcode).
//
// Log-in:  SMS code "123456" for any phone (a wrong code gives 20002); student number "100010001" (the game asks for 9 or 10 characters),
//          password "123456" (a wrong pair gives 20001). A phone's account is made on its first
//          log-in. The WeChat QR code counts as scanned from the second /student/subscribeLogin
//          poll on, always as the same WeChat user, who must bind a phone the first time.
// Purchases: every course and purchase flag answers "not bought"; only a test's own call to the
//          setters at the end of this file changes that. /course/buySuccess finds no payment and
//          refuses.
// Fixed hosts: the analytics dot-log goes to /data/data/dot-log, the WeChat QR image to
//          /cgi-bin/showqrcode?ticket=.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultPort = 18080;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            int latest = -1;
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if ((!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port)) || (args.Length > 1 && !int.TryParse(args[1].Replace(".", ""), out latest)))
            {
                Console.Error.WriteLine("usage: GameServer.exe [PORT [VERSION [force]]]");
                return 2;
            }
            Server server = new Server();
            if (latest >= 0)
            {
                server.SetLatestVersion(latest, args.Length > 2 && args[2] == "force");
            }
            server.Log = Console.Out;
            server.Start(port);
            Console.WriteLine("Game server stand-in listening on " + server.BaseUrl + "/");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }

    /// <summary>One request: its path, its fields (first value of each key) and the account of its token.</summary>
    public class Req
    {
        public string Path;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public Account User;

        public string Str(string key)
        {
            return Fields.TryGetValue(key, out string value) ? value : "";
        }

        public int Int(string key)
        {
            return int.TryParse(Str(key), out int value) ? value : 0;
        }

        public long Long(string key)
        {
            return long.TryParse(Str(key), out long value) ? value : 0;
        }

        public void Add(string key, string value)
        {
            if (!Fields.ContainsKey(key))
            {
                Fields.Add(key, value);
            }
        }
    }

    /// <summary>Builds replies as LitJson objects, with C# types mapped to the JSON types the receivers expect.</summary>
    public static class J
    {
        public static JsonData Obj(params object[] pairs)
        {
            JsonData obj = new JsonData();
            obj.SetJsonType(JsonType.Object);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                obj[(string)pairs[i]] = Val(pairs[i + 1]);
            }
            return obj;
        }

        public static JsonData Arr(IEnumerable<JsonData> items)
        {
            JsonData arr = new JsonData();
            arr.SetJsonType(JsonType.Array);
            foreach (JsonData item in items)
            {
                arr.Add(item);
            }
            return arr;
        }

        public static JsonData Val(object value)
        {
            switch (value)
            {
                case null: return new JsonData("");
                case JsonData data: return data;
                case int i: return new JsonData(i);
                case long l: return new JsonData(l);
                case double d: return new JsonData(d);
                case bool b: return new JsonData(b);
                case string s: return new JsonData(s);
                case IEnumerable<JsonData> list: return Arr(list);
                default: return new JsonData(value.ToString());
            }
        }
    }

    /// <summary>
    /// The server. Routes are added per area by the Routes*.cs parts; all of them run under one lock,
    /// so a reply always sees the state left by the request before it.
    /// </summary>
    public partial class Server
    {
        public const int Success = 99999;
        public const int CodeTokenInvalid = 10001;
        public const int CodeWrongPassword = 20001;
        public const int CodeWrongSmsCode = 20002;
        public const int CodeBadPhone = 20003;
        public const int CodeNeedBind = 30002;
        public const int CodeNotEnough = 30003;
        public const int CodeNotBought = 40301;
        public const int CodeRefused = 40001;
        public const int CodeNotFound = 40400;
        public const int CodeServerError = 50000;
        public const string SmsCode = "123456";

        delegate JsonData Handler(Req r);

        readonly Dictionary<string, KeyValuePair<bool, Handler>> m_Routes = new Dictionary<string, KeyValuePair<bool, Handler>>();
        readonly object m_Lock = new object();
        readonly State m_State = new State();
        HttpListener m_Listener;
        Thread m_Thread;

        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        /// <summary>Where each request is logged; null keeps the server quiet.</summary>
        public TextWriter Log { get; set; }

        public Server()
        {
            AddLoginRoutes();
            AddConfigRoutes();
            AddLevelRoutes();
            AddRewardRoutes();
            AddCourseRoutes();
            AddWorkRoutes();
            AddMessageRoutes();
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free one (see Port).</summary>
        public void Start(int port)
        {
            Port = port == 0 ? FreePort() : port;
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(BaseUrl + "/");
            m_Listener.Start();
            m_Thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            m_Thread.Start();
        }

        public void Stop()
        {
            if (m_Listener == null)
            {
                return;
            }
            m_Listener.Stop();
            m_Listener.Close();
            m_Listener = null;
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Listen()
        {
            HttpListener listener = m_Listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    Reply(context.Response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(Answer(context.Request).ToJson()));
                }
                else
                {
                    ServeContent(context);
                }
            }
            catch (Exception e)
            {
                Log?.WriteLine("error: " + e);
            }
        }

        JsonData Answer(HttpListenerRequest request)
        {
            Req r = new Req { Path = request.Url.AbsolutePath };
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string type = request.ContentType ?? "";
            try
            {
                if (type.StartsWith("application/json") || body.TrimStart().StartsWith("{"))
                {
                    ReadJson(r, body);
                }
                else
                {
                    ReadForm(r, body);
                }
            }
            catch (Exception e)
            {
                return Fail(CodeServerError, "bad request body: " + e.Message);
            }
            foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
            {
                r.Add(key, request.QueryString.GetValues(key)[0]);
            }
            JsonData reply;
            lock (m_Lock)
            {
                reply = Dispatch(r);
            }
            Log?.WriteLine("POST {0} {1} -> {2}", r.Path, string.Join("&", r.Fields.Select(f => f.Key + "=" + f.Value)), (int)reply["code"]);
            return reply;
        }

        JsonData Dispatch(Req r)
        {
            if (!m_Routes.TryGetValue(r.Path, out KeyValuePair<bool, Handler> route))
            {
                return Fail(CodeNotFound, "unknown route " + r.Path);
            }
            r.User = m_State.ByToken(r.Str("token"));
            if (route.Key && r.User == null)
            {
                return Fail(CodeTokenInvalid, "登录已失效，请重新登录");
            }
            try
            {
                return route.Value(r);
            }
            catch (Exception e)
            {
                Log?.WriteLine("error in " + r.Path + ": " + e);
                return Fail(CodeServerError, "server error: " + e.Message);
            }
        }

        static void ReadForm(Req r, string body)
        {
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                r.Add(key, eq < 0 ? "" : Decode(pair.Substring(eq + 1)));
            }
        }

        static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        static void ReadJson(Req r, string body)
        {
            JsonData data = JsonMapper.ToObject(body);
            if (!data.IsObject)
            {
                return;
            }
            foreach (string key in data.Keys)
            {
                JsonData value = data[key];
                r.Add(key, value == null ? "" : value.IsString ? (string)value : value.ToJson());
            }
        }

        static readonly byte[] s_Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        void ServeContent(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Log?.WriteLine("GET " + path);
            if (ServeMethodFile(context, path)) return;
            if (path.StartsWith("/h5/"))
            {
                Reply(context.Response, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body></body></html>"));
            }
            else if (path.StartsWith("/res/") && UploadedFile(path.Substring(5)) != null)
            {
                Reply(context.Response, 200, "image/jpeg", UploadedFile(path.Substring(5)));
            }
            else if (path.EndsWith(".mp4"))
            {
                Reply(context.Response, 200, "video/mp4", new byte[0]);
            }
            else
            {
                Reply(context.Response, 200, "image/png", s_Png);
            }
        }

        byte[] UploadedFile(string key)
        {
            lock (m_Lock)
            {
                return m_State.Uploads.TryGetValue(key, out byte[] data) ? data : null;
            }
        }

        static void Reply(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }

        void Open(string path, Handler handler)
        {
            m_Routes[path] = new KeyValuePair<bool, Handler>(false, handler);
        }

        void Auth(string path, Handler handler)
        {
            m_Routes[path] = new KeyValuePair<bool, Handler>(true, handler);
        }

        static JsonData Ok(params object[] pairs)
        {
            JsonData reply = J.Obj("code", Success, "msg", "");
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                reply[(string)pairs[i]] = J.Val(pairs[i + 1]);
            }
            return reply;
        }

        static JsonData Fail(int code, string msg)
        {
            return J.Obj("code", code, "msg", msg);
        }

        /// <summary>A content URL on this server.</summary>
        string Url(string path)
        {
            return BaseUrl + path;
        }

        static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        #region Test-only setters (course and purchase flags answer "not bought" until a test sets them)

        /// <summary>Marks a course bought (isBuy 1 in /course/getCourseList, and its sections' videos are served).</summary>
        public void SetCourseBought(int courseId, bool bought)
        {
            lock (m_Lock)
            {
                if (bought)
                {
                    m_State.CoursesBought.Add(courseId);
                }
                else
                {
                    m_State.CoursesBought.Remove(courseId);
                }
            }
        }

        /// <summary>Marks a level's tutorial video bought for every account (Isbuy 1 in /user/myMapList).</summary>
        public void SetLevelVideoBought(int mapId, bool bought)
        {
            lock (m_Lock)
            {
                if (bought)
                {
                    m_State.VideosBought.Add(mapId);
                }
                else
                {
                    m_State.VideosBought.Remove(mapId);
                }
            }
        }

        /// <summary>isJoinCodeWeb in /coding/getWorkFactory (the DIY workshop course), and /coding/bindWechat.</summary>
        public void SetJoinCodeWeb(bool joined)
        {
            lock (m_Lock)
            {
                m_State.JoinCodeWeb = joined;
            }
        }

        /// <summary>isPurchase and isBuyBind in /coding/userProfile2.</summary>
        public void SetPurchased(bool purchased)
        {
            lock (m_Lock)
            {
                m_State.Purchased = purchased;
            }
        }

        /// <summary>switchInfo.codeMatchSwitch in /version/getVersionUrl (on by default).</summary>
        public void SetCodeMatchSwitch(bool on)
        {
            lock (m_Lock)
            {
                m_State.CodeMatchSwitch = on;
            }
        }

        /// <summary>The Versionnum /base/getVersion answers (by default the client's own version, so no update is offered).</summary>
        public void SetLatestVersion(int versionnum, bool force)
        {
            lock (m_Lock)
            {
                m_State.LatestVersion = versionnum;
                m_State.ForceUpdate = force;
            }
        }

        /// <summary>This week's sign-in days already claimed by the account, the last one yesterday (today's is the next).</summary>
        public void SetSignedDays(string phoneOrStudentNo, int days)
        {
            lock (m_Lock)
            {
                Account account = m_State.ByKey(phoneOrStudentNo) ?? m_State.ByMobile(phoneOrStudentNo);
                account.SignDays = days;
                account.SignDate = DateTime.Today.AddDays(-1);
            }
        }

        /// <summary>When the account's next life grows back, in seconds from now.</summary>
        public void SetNextLifeIn(string phoneOrStudentNo, double seconds)
        {
            lock (m_Lock)
            {
                Account account = m_State.ByKey(phoneOrStudentNo) ?? m_State.ByMobile(phoneOrStudentNo);
                account.NextLifeAt = DateTime.Now.AddSeconds(seconds);
            }
        }

        /// <summary>Sets the lives, coins and learning cards of the account of a phone or student number.</summary>
        public void SetCounters(string phoneOrStudentNo, int lives, int coins, int cards)
        {
            lock (m_Lock)
            {
                Account account = m_State.ByKey(phoneOrStudentNo) ?? m_State.ByMobile(phoneOrStudentNo);
                account.Lives = lives;
                account.NextLifeAt = DateTime.Now.AddSeconds(State.LifeRefillSeconds);
                account.Coins = coins;
                account.Cards = cards;
            }
        }

        #endregion
    }
}
