// Stand-in for Unity's Input (UnityEngine), headless: mouse and key state is driven by a headless driver through the
// stand-in methods below; each change takes effect at the start of the next frame (StandIn.Engine.BeforeFrame).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();
        static Vector3 s_MousePosition;

        static Input()
        {
            Engine.BeforeFrame += OnBeforeFrame;
        }

        /// <summary>Clears last frame's Down/Up, then applies the driver's changes that are due this frame.</summary>
        static void OnBeforeFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            var due = new List<Action>();
            lock (s_Pending)
            {
                var later = new List<KeyValuePair<int, Action>>();
                foreach (var p in s_Pending)
                {
                    if (p.Key <= 0) due.Add(p.Value);
                    else later.Add(new KeyValuePair<int, Action>(p.Key - 1, p.Value));
                }
                s_Pending.Clear();
                s_Pending.AddRange(later);
            }
            foreach (var a in due) a();
        }

        static void Queue(Action action, int framesLater = 0)
        {
            lock (s_Pending) s_Pending.Add(new KeyValuePair<int, Action>(framesLater, action));
        }

        static void Press(KeyCode key)
        {
            if (s_Held.Add(key)) s_Down.Add(key);
        }

        static void Release(KeyCode key)
        {
            if (s_Held.Remove(key)) s_Up.Add(key);
        }

        static KeyCode MouseKey(int button)
        {
            if (button < 0 || button > 6) throw new ArgumentException("Invalid mouse button index " + button);
            return KeyCode.Mouse0 + button;
        }

        /// <summary>The scripted pointer of EventSystem's helpers: its position and button, at once.</summary>
        internal static void MirrorPointer(Vector2 position, bool pressed)
        {
            s_MousePosition = position;
            // Held at once for the handlers; the Down/Up edge is seen by the next frame's scripts.
            if (pressed && s_Held.Add(KeyCode.Mouse0)) Queue(() => s_Down.Add(KeyCode.Mouse0));
            else if (!pressed && s_Held.Remove(KeyCode.Mouse0)) Queue(() => s_Up.Add(KeyCode.Mouse0));
        }

        /// <summary>Stand-in for the headless driver: moves the mouse from the next frame on.</summary>
        public static void SetMousePosition(Vector3 position) { Queue(() => s_MousePosition = position); }

        /// <summary>Stand-in for the headless driver: the button goes down at the next frame (GetMouseButtonDown for that one frame) and is held until ReleaseMouse.</summary>
        public static void PressMouse(int button)
        {
            var key = MouseKey(button);
            Queue(() => Press(key));
        }

        /// <summary>Stand-in for the headless driver: the button comes up at the next frame (GetMouseButtonUp for that one frame).</summary>
        public static void ReleaseMouse(int button)
        {
            var key = MouseKey(button);
            Queue(() => Release(key));
        }

        /// <summary>Stand-in for the headless driver: the key goes down at the next frame and is held until ReleaseKey.</summary>
        public static void PressKey(KeyCode key) { Queue(() => Press(key)); }

        /// <summary>Stand-in for the headless driver: the key comes up at the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { Queue(() => Release(key)); }

        /// <summary>Stand-in for the headless driver: down at the next frame, up at the frame after.</summary>
        public static void TapKey(KeyCode key)
        {
            Queue(() => Press(key));
            Queue(() => Release(key), 1);
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

        public static bool mousePresent { get { return true; } }

        public static bool GetMouseButton(int button) { return s_Held.Contains(MouseKey(button)); }

        public static bool GetMouseButtonDown(int button) { return s_Down.Contains(MouseKey(button)); }

        public static bool GetMouseButtonUp(int button) { return s_Up.Contains(MouseKey(button)); }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        /// <summary>Stand-in: the keys (not mouse buttons) that went down this frame, for the GUI's key events.</summary>
        internal static List<KeyCode> KeysDownThisFrame()
        {
            var keys = new List<KeyCode>();
            foreach (var key in s_Down) if (key < KeyCode.Mouse0 || key > KeyCode.Mouse6) keys.Add(key);
            return keys;
        }

        /// <summary>Stand-in: the modifier keys held now, as the GUI's events carry them.</summary>
        internal static EventModifiers HeldModifiers()
        {
            var m = EventModifiers.None;
            if (s_Held.Contains(KeyCode.LeftShift) || s_Held.Contains(KeyCode.RightShift)) m |= EventModifiers.Shift;
            if (s_Held.Contains(KeyCode.LeftControl) || s_Held.Contains(KeyCode.RightControl)) m |= EventModifiers.Control;
            if (s_Held.Contains(KeyCode.LeftAlt) || s_Held.Contains(KeyCode.RightAlt)) m |= EventModifiers.Alt;
            if (s_Held.Contains(KeyCode.LeftCommand) || s_Held.Contains(KeyCode.RightCommand)) m |= EventModifiers.Command;
            return m;
        }

        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool anyKey { get { return s_Held.Count > 0; } }

        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        public static float GetAxis(string axisName) { return 0f; }

        public static float GetAxisRaw(string axisName) { return 0f; }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool touchSupported { get { return false; } }

        public static int touchCount { get { return 0; } }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311,
        RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }
}
