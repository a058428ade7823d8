using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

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
