// Part of the start (stubs/Player): lays the root objects of each scene as the game's Unity scenes held them.
// Scripts are named by class and resolved in the game's assembly, so a scene lays what the build holds.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        /// <summary>The first scene of the build: ClientInit boots the game and loads "Start".</summary>
        public const string Boot = "Splash";

        /// <summary>The map editor's scene; the game's roles check this name.</summary>
        public const string MapEditor = "_MapEditorScene";

        /// <summary>The native host app's scene (--scene Prepare): GamePrepare downloads the hot-fix method, then loads "Start".</summary>
        public const string Prepare = "Prepare";

        public static void Lay(string scene)
        {
            switch (scene)
            {
                case Boot:
                    MainCamera();
                    Root("ClientInit", "Client.ClientInit");
                    break;
                case "Start":
                    new GameObject("aniRoot").transform.SetParent(MainCamera().transform, false);
                    var app = Root("ClientApp", "Client.ClientApp");
                    UiRoot("UIWindowRoot", "Client.UI.WindowRoot");
                    Root("EventSystem", "UnityEngine.EventSystems.EventSystem");
                    // Under ClientApp, which keeps itself across scenes: the hub, the levels and the works share from it.
                    Root("ShareSDK", "cn.sharesdk.unity3d.ShareSDK").transform.SetParent(app.transform, false);
                    break;
                case "Begin":
                    new GameObject("aniRoot").transform.SetParent(MainCamera().transform, false);
                    var home = new GameObject("homeCamera");
                    home.tag = "homeCamera";
                    new GameObject("homeCamera").transform.SetParent(home.transform, false);
                    break;
                case "Coding":
                    Add(MainCamera(), "Client.Game.CodingCameraControl");
                    break;
                case Prepare:
                    // The host app's shell scene: the native host sends ForceInit (Player command: native JSON) to GamePrepare.
                    MainCamera();
                    Root("GamePrepare", "GamePrepare");
                    break;
                case "Login":
                    // Log-out loads it behind the loading window; its root brings the start window back.
                    MainCamera();
                    Root("ClientLogin", "Client.ClientLogin");
                    break;
                case MapEditor:
                    // MEDataMgr adds the camera's MECameraControl itself.
                    MainCamera();
                    UiRoot("Canvas", null);
                    var container = Root("MapContainer", "MapEditor.MapContainer");
                    var fields = container.GetComponent("MapContainer").GetType();
                    fields.GetField("friendIdPrefab").SetValue(container.GetComponent("MapContainer"), Resources.Load<GameObject>("Prefabs/MapEditor/FriendId"));
                    fields.GetField("outlineMaterials").SetValue(container.GetComponent("MapContainer"), new[] { new Material(Shader.Find("Sprites/Default")), new Material(Shader.Find("Sprites/Default")) });
                    Root("EventSystem", "UnityEngine.EventSystems.EventSystem");
                    Root("MainEntrance", "MapEditor.MainEntrance");
                    break;
                default:
                    Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                    break;
            }
        }

        static GameObject MainCamera()
        {
            var go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            var camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5.4f;
            go.transform.position = new Vector3(0, 0, -10);
            return go;
        }

        static GameObject UiRoot(string name, string script)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<Canvas>();
            go.AddComponent<UnityEngine.UI.CanvasScaler>();
            go.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            if (script != null) Add(go, script);
            return go;
        }

        static GameObject Root(string name, string script)
        {
            var go = new GameObject(name);
            Add(go, script);
            return go;
        }

        static void Add(GameObject go, string script)
        {
            var type = FindType(script);
            if (type == null) Debug.LogWarning("[Player] script " + script + " is not in the build; " + go.name + " is laid without it");
            else go.AddComponent(type);
        }

        public static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        }
    }
}
