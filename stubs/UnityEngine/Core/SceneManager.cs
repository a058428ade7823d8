// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): a scene is loaded at the start of the next frame;
// the old scene's roots are destroyed (unless DontDestroyOnLoad) and SceneBuilder, set by the Player, lays the new
// scene's root objects.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "" };
        static string s_Pending;
        static AsyncOperation s_PendingOp;

        /// <summary>Lays the root objects of the named scene (set by the Player).</summary>
        public static Action<string> SceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return s_Active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            s_Pending = sceneName;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        /// <summary>Loads the named scene now (the Player's first scene).</summary>
        public static void LoadNow(string sceneName)
        {
            s_Pending = sceneName;
            LoadPending();
        }

        internal static void LoadPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            var op = s_PendingOp;
            s_Pending = null;
            s_PendingOp = null;
            var old = s_Active;
            GameObject.UnloadScene();
            sceneUnloaded?.Invoke(old);
            s_Active = new Scene { name = name };
            Time.MarkLevelLoad();
            SceneBuilder?.Invoke(name);
            op?.Complete();
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
    }
}
