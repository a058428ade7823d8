// The start (stubs/Player): does Unity's part and no more. It loads the boot scene (or --scene NAME), runs the frame
// loop on the simulated clock, and turns typed commands (standard input, or --script FILE) into input:
//   click PATH | type PATH TEXT | drag FROM TO | key NAME | wait SECONDS | screen | quit      (# starts a comment)
//   pause on|off    the app goes to the background / comes back (OnApplicationPause to the running scripts)
//   native JSON     a message from the native host app (NativeHost.Send)
//   page PATH hybird://method/NAME?ARGS   a call from the web page in the window at PATH (its hybird:// bridge)
//   choose PATH INDEX                     picks option INDEX of the dropdown at PATH
//   key A+B                               taps keys together (key LeftControl+Q)
//   gui LABEL                             clicks the immediate-mode GUI button with this label (OnGUI scripts)
//   pick FILE|cancel                      the next photo picked from the device's library is this image file
//   mouse down|up|rdown|rup|move [PATH [DX DY]]   the mouse over an object, pressed or released (seen next frame)
// PATH is an object's path from its root ("UIWindowRoot/Win(Clone)/BtnOk") or any tail of it ("BtnOk"); a PATH#N
// picks the N-th match in the tree's order, where blocks of one kind share a name ("CmdMove(Clone)/Number#2").
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        static readonly BlockingCollection<string> s_Commands = new BlockingCollection<string>();

        public static int Main(string[] args)
        {
            string scene = Scenes.Boot, script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i] == "MapEditor" ? Scenes.MapEditor : args[i];
                else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
            }
            foreach (var name in new[] { "Assembly-CSharp", "Plugins" }) Assembly.Load(name);
            var input = script != null ? new StreamReader(script) : Console.In;
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) s_Commands.Add(line);
                s_Commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            SceneManager.SceneBuilder = Scenes.Lay;
            SceneManager.LoadNow(scene);
            Run(s_Commands, script == null);
            return 0;
        }

        /// <summary>Runs frames and the commands as they come, until the commands end (after the last one's wait) or the game quits.</summary>
        public static void Run(BlockingCollection<string> commands, bool interactive)
        {
            float waitUntil = Time.unscaledTime;
            while (!Application.QuitRequested)
            {
                if (Time.unscaledTime >= waitUntil)
                {
                    string line;
                    if (commands.TryTake(out line))
                    {
                        waitUntil = Time.unscaledTime + Execute(line.Trim());
                        continue;
                    }
                    if (commands.IsCompleted) break;
                }
                Engine.Step();
                // Real time passes too, so that the server's replies arrive while the frames run.
                Thread.Sleep(interactive ? 33 : 2);
            }
        }

        /// <summary>Carries out one command; returns the simulated seconds to run before the next one.</summary>
        public static float Execute(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return 0f;
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts[0].ToLowerInvariant();
            Console.WriteLine("> " + line);
            try
            {
                switch (verb)
                {
                    case "click":
                        Report(EventSystem.Click(Find(parts[1])), "nothing took the click on " + parts[1]);
                        return 0.5f;
                    case "type":
                        Report(EventSystem.Type(Find(parts[1]), parts.Length > 2 ? parts[2] : ""), "no input field at " + parts[1]);
                        return 0.2f;
                    case "drag":
                        Report(EventSystem.Drag(Find(parts[1]), Find(parts[2])), "nothing took the drop on " + parts[2]);
                        return 0.5f;
                    case "key":
                        foreach (var key in parts[1].Split('+')) Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
                        return 0.2f;
                    case "gui":
                        UnityEngine.StandIn.GUIDriver.Click(line.Substring(verb.Length).Trim());
                        return 0.2f;
                    case "pick":
                        PickImage(line.Substring(verb.Length).Trim());
                        return 0.2f;
                    case "mouse":
                        Mouse(parts[1], line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(2).ToArray());
                        return 0.2f;
                    case "wait":
                        return float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    case "screen":
                        ScreenPrinter.Print(Console.Out);
                        return 0f;
                    case "page":
                        Report(Page(Find(parts[1]), parts.Length > 2 ? parts[2] : ""), "no web page window at " + parts[1]);
                        return 0.5f;
                    case "choose":
                        Report(EventSystem.ChooseOption(Find(parts[1]), int.Parse(parts[2])), "no such option of a dropdown at " + parts[1]);
                        return 0.5f;
                    case "pause":
                        Broadcast("OnApplicationPause", parts[1] == "on");
                        return 0.2f;
                    case "native":
                        NativeHost.Send(line.Substring(verb.Length).Trim());
                        return 0.2f;
                    case "quit":
                        Application.Quit();
                        return 0f;
                    default:
                        Console.WriteLine("unknown command: " + verb + " (click, type, drag, key, mouse, wait, screen, page, choose, pause, native, gui, pick, quit)");
                        return 0f;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + e.Message);
                return 0f;
            }
        }

        /// <summary>
        /// A call from the web page to its window, as the page's hybird:// bridge delivers it: the window's
        /// HyBirdCallBack gets {"url":URL}.
        /// </summary>
        static bool Page(GameObject go, string url)
        {
            foreach (var component in go.GetComponentsInParent<MonoBehaviour>())
            {
                var method = component.GetType().GetMethod("HyBirdCallBack", new[] { typeof(string) });
                if (method == null) continue;
                try
                {
                    method.Invoke(component, new object[] { "{\"url\":\"" + url.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}" });
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
                return true;
            }
            return false;
        }

        /// <summary>Sends an application message to every running script, as Unity does (OnApplicationPause(bool) …).</summary>
        static void Broadcast(string message, object arg)
        {
            foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!script.isActiveAndEnabled) continue;
                for (var type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { arg.GetType() }, null);
                    if (method == null) continue;
                    try { method.Invoke(script, new[] { arg }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
            }
        }

        /// <summary>The photo library stand-in of the game (Client.NativePlugin.MediaLibrary) hands out this file next.</summary>
        static void PickImage(string file)
        {
            var library = Scenes.FindType("Client.NativePlugin.MediaLibrary");
            if (library == null) throw new InvalidOperationException("the game has no photo library");
            library.GetProperty("PickFile").SetValue(null, file == "cancel" ? null : Path.GetFullPath(file), null);
        }

        /// <summary>
        /// The mouse over an object (a UI object, or a scene object through the main camera), moved by DX DY pixels:
        /// mouse down|up|rdown|rup|move [PATH [DX DY]]. Scripts see it from the next frame on.
        /// </summary>
        static void Mouse(string action, string[] args)
        {
            if (args.Length > 0)
            {
                var go = Find(args[0]);
                Vector3 at = go.transform is RectTransform ? (Vector3)EventSystem.ScreenPosition(go) : Camera.main.WorldToScreenPoint(go.transform.position);
                if (args.Length > 2) at += new Vector3(float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture));
                Input.SetMousePosition(at);
            }
            if (action == "down") Input.PressMouse(0);
            else if (action == "up") Input.ReleaseMouse(0);
            else if (action == "rdown") Input.PressMouse(1);
            else if (action == "rup") Input.ReleaseMouse(1);
        }

        static void Report(bool done, string failure)
        {
            if (!done) Console.WriteLine(failure);
        }

        /// <summary>An active object by its path from a root, else the first (or PATH#N: N-th) active one whose path ends with it.</summary>
        public static GameObject Find(string path)
        {
            int mark = path.LastIndexOf('#'), nth;
            if (mark > 0 && int.TryParse(path.Substring(mark + 1), out nth)) path = path.Substring(0, mark);
            else nth = 1;
            var go = nth == 1 ? GameObject.Find(path) : null;
            if (go != null) return go;
            string tail = "/" + path.Trim('/');
            go = ScreenPrinter.ActiveObjects().Where(o => ("/" + ScreenPrinter.PathOf(o)).EndsWith(tail)).Skip(nth - 1).FirstOrDefault();
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }
    }
}
