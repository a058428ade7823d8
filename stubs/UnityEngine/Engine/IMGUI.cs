// Stand-in for Unity's immediate-mode GUI (UnityEngine: GUI, GUILayout, GUIStyle, GUISkin, Event), headless: once a
// frame, after LateUpdate, the engine calls OnGUI on the running scripts: first a KeyDown event for each key that went
// down that frame (with the held modifier keys), then one pass that records what is drawn (StandIn.GUIDriver.Drawn).
// Nothing is shown; a button reports a click in the pass after GUIDriver.Click named its label; fields return their input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7,
        Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14,
        DragExited = 15, ContextClick = 16, MouseEnterWindow = 20, MouseLeaveWindow = 21
    }

    [Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8, Numeric = 16, CapsLock = 32, FunctionKey = 64 }

    public sealed class Event
    {
        /// <summary>The event being handled by OnGUI; null outside OnGUI, as in Unity (headless, always).</summary>
        public static Event current { get; set; }

        public EventType type { get; set; } = EventType.Ignore;
        public EventType rawType { get { return type; } }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
        public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
        public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
        public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }
        public void Use() { type = EventType.Used; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Color backgroundColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static bool Button(Rect position, string text) { return StandIn.GUIDriver.Button(text); }
        public static bool RepeatButton(Rect position, string text) { return StandIn.GUIDriver.Button(text); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) { StandIn.GUIDriver.Record("label", text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return StandIn.GUIDriver.Button(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            StandIn.GUIDriver.Record("window", text);
            func(id);
            return screenRect;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>Stand-in helper: the headless driver's side of the immediate-mode GUI.</summary>
    public static class GUIDriver
    {
        static readonly List<string> s_Clicks = new List<string>();
        static readonly List<string> s_Drawing = new List<string>();
        static List<string> s_Drawn = new List<string>();
        static bool s_Recording;

        /// <summary>The controls the last pass drew, as "button TEXT", "label TEXT" or "window TEXT".</summary>
        public static IList<string> Drawn { get { return s_Drawn.AsReadOnly(); } }

        /// <summary>Stand-in helper: the next pass that draws a button with this label gets a click from it (once).</summary>
        public static void Click(string label)
        {
            lock (s_Clicks) s_Clicks.Add(label);
        }

        internal static bool Button(string text)
        {
            Record("button", text);
            if (!s_Recording) return false;
            lock (s_Clicks)
            {
                if (!s_Clicks.Remove(text)) return false;
            }
            return true;
        }

        internal static void Record(string kind, string text)
        {
            if (s_Recording) s_Drawing.Add(kind + " " + text);
        }

        /// <summary>One frame's GUI: the key events, then the drawing pass, each calling OnGUI on every running script.</summary>
        internal static void Pass(IEnumerable<KeyCode> keysDown, EventModifiers modifiers, Action<string> callOnGui)
        {
            foreach (var key in keysDown)
            {
                Event.current = new Event { type = EventType.KeyDown, keyCode = key, modifiers = modifiers };
                callOnGui("OnGUI");
            }
            s_Drawing.Clear();
            s_Recording = true;
            Event.current = new Event { type = EventType.Repaint, modifiers = modifiers };
            try
            {
                callOnGui("OnGUI");
            }
            finally
            {
                s_Recording = false;
                Event.current = null;
                s_Drawn = new List<string>(s_Drawing);
            }
        }
    }
}
