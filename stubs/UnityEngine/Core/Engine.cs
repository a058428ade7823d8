// Part of the Unity engine stand-in: the player loop that Unity itself runs. Each Step() is one frame on the simulated
// clock: scene loads, Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, then queued Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        class InvokeItem
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<InvokeItem> s_Invokes = new List<InvokeItem>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_BeforeFrame = new List<Action>();

        static float s_FixedTime;

        /// <summary>Simulated length of one frame in seconds, before Time.timeScale.</summary>
        public static float FrameSeconds = 1f / 30f;

        /// <summary>Called at the start of every frame, before the scripts (input, network replies, scene loads).</summary>
        public static event Action BeforeFrame;

        internal static void Register(Behaviour b)
        {
            if (!s_Behaviours.Contains(b)) s_Behaviours.Add(b);
        }

        internal static void Unregister(Behaviour b) { s_Behaviours.Remove(b); }

        /// <summary>Queues work to run on the main thread at the start of the next frame (safe from any thread).</summary>
        public static void Post(Action action)
        {
            lock (s_BeforeFrame) s_BeforeFrame.Add(action);
        }

        /// <summary>Calls a message method (Awake, Start, …) by name, as Unity does, logging what it throws.</summary>
        internal static void Call(Behaviour b, string message)
        {
            var m = FindMessage(b.GetType(), message);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, null);
                var routine = r as System.Collections.IEnumerator;
                if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Messages.TryGetValue(type, out byName)) s_Messages[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (byName.TryGetValue(message, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            byName[message] = m;
            return m;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeItem { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance(FrameSeconds);
            Action[] posted;
            lock (s_BeforeFrame)
            {
                posted = s_BeforeFrame.ToArray();
                s_BeforeFrame.Clear();
            }
            foreach (var a in posted) Guard(a);
            SceneManagement.SceneManager.LoadPending();
            BeforeFrame?.Invoke();

            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_Running) continue;
                b.m_Started = true;
                Call(b, "Start");
            }
            for (s_FixedTime += Time.deltaTime; s_FixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; s_FixedTime -= Time.fixedDeltaTime)
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Running && b.m_Started) Call(b, "FixedUpdate");
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Running && b.m_Started) Call(b, "Update");
            RunCoroutines(false);
            foreach (var item in s_Invokes.ToArray())
            {
                if (item.at > Time.time || !s_Invokes.Contains(item)) continue;
                if (item.repeat > 0) item.at += item.repeat;
                else s_Invokes.Remove(item);
                if (item.owner == null) continue;
                var m = item.owner.GetType().GetMethod(item.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + item.owner.GetType().Name + "." + item.method + " couldn't be called.");
                else Guard(() => m.Invoke(item.owner, null));
            }
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Running && b.m_Started) Call(b, "LateUpdate");
            GUIDriver.Pass(Input.KeysDownThisFrame(), Input.HeldModifiers(), message =>
            {
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Running && b.m_Started) Call(b, message);
            });
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                s_Destroys.Remove(d);
                if (d.Key) d.Key.DestroyNow();
            }
        }

        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (endOfFrame ? co.ReadyAtEndOfFrame : co.Ready && !co.WaitsForEndOfFrame) co.Step();
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Ends the running game as quitting the player would: destroys every object of the scenes (those kept with
        /// DontDestroyOnLoad too), drops pending coroutines, Invokes and posted work, and sets timeScale back to 1.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in GameObject.Roots.ToArray()) root.DestroyNow();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Coroutines.Clear();
            s_Behaviours.Clear();
            lock (s_BeforeFrame) s_BeforeFrame.Clear();
            s_FixedTime = 0f;
            Time.timeScale = 1f;
        }

        /// <summary>Runs frames until the simulated clock has moved by the given unscaled seconds.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-4f) Step();
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until the condition holds, at most the given unscaled seconds; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end) return false;
                Step();
            }
            return true;
        }
    }
}
