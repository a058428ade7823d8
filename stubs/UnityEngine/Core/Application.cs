// Stand-in for Unity's Application, Debug, SystemInfo and Screen (UnityEngine), headless. Application.dataPath is the
// project's Assets/ folder; persistentDataPath lies outside the checkout (GAME_PERSISTENT_PATH overrides it).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        static string s_DataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>The Assets/ folder: GAME_DATA_PATH, else the first Assets/ found upwards from the program.</summary>
        public static string dataPath
        {
            get
            {
                if (s_DataPath != null) return s_DataPath;
                s_DataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); s_DataPath == null && dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets"))) s_DataPath = Path.Combine(dir.FullName, "Assets");
                return s_DataPath = (s_DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets")).Replace('\\', '/');
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-standin");
                Directory.CreateDirectory(p);
                return p.Replace('\\', '/');
            }
        }

        public static string temporaryCachePath { get { return persistentDataPath + "/cache"; } }

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.standin";
        public static string productName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// The platform is always WindowsPlayer in this stub, whatever the host, and isEditor and
        /// isMobilePlatform are fixed too, unlike Unity, which reports where it actually runs.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by the stand-in when Quit was called; the Player stops its loop.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The last URL that OpenURL was asked to open (no browser runs).</summary>
        public static string LastOpenedUrl { get; private set; }

        /// <summary>
        /// Only raises QuitRequested here, and nothing stops until the Player loop reads the flag,
        /// unlike a Unity player, which shuts down.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        /// <summary>
        /// Records and logs the URL without opening it, unlike Unity, which hands it to the
        /// system's browser or URL handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("[Application.OpenURL] " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild { get; set; } = true;

        /// <summary>Where the log goes; the console by default.</summary>
        public static TextWriter Output = Console.Out;

        static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled) return;
            string text = message == null ? "Null" : message.ToString();
            string tag = type == LogType.Log ? "" : "[" + type + "] ";
            lock (Output) Output.WriteLine(tag + text);
            Application.RaiseLog(text, type == LogType.Exception ? Environment.StackTrace : "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored in this stub, where Unity uses it to point at the object
        /// in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        public static void Assert(bool condition, object message = null)
        {
            if (!condition) Write(LogType.Assert, message ?? "Assertion failed");
        }
    }

    public sealed class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        /// <summary>
        /// Fixed values in this stub, 8192 MB and support for every format, where Unity queries the
        /// device and its GPU.
        /// </summary>
        public static int systemMemorySize { get { return 8192; } }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Applies the new size at once, whereas Unity applies a resolution change when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }
}
