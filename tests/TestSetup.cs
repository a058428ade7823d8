using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Tests
{
    static class TestSetup
    {
        /// <summary>The game's saved data (PlayerPrefs, downloads) goes to a fresh temp folder for each test run.</summary>
        public static readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A fresh game for the next test: the engine's scenes and timers are ended, and the game's singletons
        /// (TSingleton, SingletonMono) and message bus start anew.
        /// </summary>
        public static void ResetGame()
        {
            UnityEngine.StandIn.Engine.Reset();
            Client.Messaging.Bus.MessageBusManager.ClearSubscriptionService();
            // NLoader's pool of HTTP workers is static: one that an ended test left busy is not the next test's.
            ((System.Collections.IList)typeof(Client.Framework.NLoader).GetField("requests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            foreach (var type in typeof(Client.TSingleton<>).Assembly.GetTypes())
            {
                for (var t = type.BaseType; t != null; t = t.BaseType)
                {
                    if (!t.IsGenericType || t.ContainsGenericParameters) continue;
                    var definition = t.GetGenericTypeDefinition();
                    if (definition != typeof(Client.TSingleton<>) && definition != typeof(Client.SingletonMono<>)) continue;
                    t.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// Runs frames, with real time passing for the server's replies, until the condition holds; false when the
        /// seconds are up first.
        /// </summary>
        public static bool Until(Func<bool> condition, double seconds = 10)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                UnityEngine.StandIn.Engine.Step();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Runs frames for a while of real time, so that replies that are due have come.</summary>
        public static void Settle(double seconds = 0.5)
        {
            Until(() => false, seconds);
        }

        /// <summary>Whether the window of this resource path is open and shown.</summary>
        public static bool Shown(string path)
        {
            return Client.TSingleton<Client.UI.UIManager>.Singleton.GetWindowActive(path);
        }

        public static UnityEngine.Transform Find(string path)
        {
            return Client.UI.WindowRoot.s_Current.transform.Find(path);
        }

        /// <summary>A click on the object at this path under the window root, which something must take.</summary>
        public static void Click(string path)
        {
            var target = Find(path);
            Xunit.Assert.True(target != null, "no object at " + path);
            Xunit.Assert.True(UnityEngine.EventSystems.EventSystem.Click(target.gameObject), "nothing took the click on " + path);
        }

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", PersistentPath);
            // The stand-in servers run in this process: their handlers and the game's HTTP transfers (a list fetches a
            // picture per row) share the thread pool with every test class running beside them, so it must not run dry.
            System.Threading.ThreadPool.SetMinThreads(Math.Max(64, Environment.ProcessorCount), 64);
        }
    }
}
