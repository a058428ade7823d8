using System;
using System.IO;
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

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", PersistentPath);
        }
    }
}
