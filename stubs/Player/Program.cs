// The start (stubs/Player): does Unity's part and no more. It loads the boot scene (or --scene NAME), runs the frame
// loop on the simulated clock, and turns typed commands (standard input, or --script FILE) into input:
//   click PATH | type PATH TEXT | drag FROM TO | key NAME | wait SECONDS | screen | quit      (# starts a comment)
// PATH is an object's path from its root ("UIWindowRoot/Win(Clone)/BtnOk") or any tail of it ("BtnOk").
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
                if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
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
            Run(script == null);
            return 0;
        }

        static void Run(bool interactive)
        {
            float waitUntil = 0f;
            while (!Application.QuitRequested)
            {
                if (Time.unscaledTime >= waitUntil)
                {
                    string line;
                    if (s_Commands.TryTake(out line))
                    {
                        waitUntil = Time.unscaledTime + Execute(line.Trim());
                        continue;
                    }
                    if (s_Commands.IsCompleted) break;
                }
                Engine.Step();
                // Real time passes too, so that the server's replies arrive while the frames run.
                Thread.Sleep(interactive ? 33 : 2);
            }
        }

        /// <summary>Carries out one command; returns the simulated seconds to run before the next one.</summary>
        static float Execute(string line)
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
                        Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true));
                        return 0.2f;
                    case "wait":
                        return float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                    case "screen":
                        ScreenPrinter.Print(Console.Out);
                        return 0f;
                    case "quit":
                        Application.Quit();
                        return 0f;
                    default:
                        Console.WriteLine("unknown command: " + verb + " (click, type, drag, key, wait, screen, quit)");
                        return 0f;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + e.Message);
                return 0f;
            }
        }

        static void Report(bool done, string failure)
        {
            if (!done) Console.WriteLine(failure);
        }

        /// <summary>An active object by its path from a root, else the first active one whose path ends with it.</summary>
        public static GameObject Find(string path)
        {
            var go = GameObject.Find(path);
            if (go != null) return go;
            string tail = "/" + path.Trim('/');
            go = ScreenPrinter.ActiveObjects().FirstOrDefault(o => ("/" + ScreenPrinter.PathOf(o)).EndsWith(tail));
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }
    }
}
