// Stand-in for Unity's UnityEvent (UnityEngine.Events): runtime listeners plus persistent ones (a target object and a
// method name, as a view file sets them). Instantiate copies the persistent ones only, pointed at the copies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A listener set in a view: method on target, with an optional fixed argument.</summary>
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }

        readonly List<PersistentCall> m_Persistent = new List<PersistentCall>();
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        public int GetPersistentEventCount() { return m_Persistent.Count; }

        public void AddPersistentListener(Object target, string methodName) { m_Persistent.Add(new PersistentCall { target = target, methodName = methodName }); }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_Persistent.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in m_Persistent)
                copy.m_Persistent.Add(new PersistentCall { target = remap(p.target), methodName = p.methodName, argument = p.argument, hasArgument = p.hasArgument });
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in m_Persistent.ToArray())
            {
                if (!p.target) continue;
                var methods = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);
                MethodInfo best = null;
                foreach (var m in methods)
                {
                    if (m.Name != p.methodName) continue;
                    int n = m.GetParameters().Length;
                    if (p.hasArgument ? n == 1 : n == args.Length || n == 0) best = m;
                    if (best != null && (p.hasArgument || n == args.Length)) break;
                }
                if (best == null)
                {
                    Debug.LogError("Persistent listener " + p.target.GetType().Name + "." + p.methodName + " not found");
                    continue;
                }
                int count = best.GetParameters().Length;
                best.Invoke(p.target, p.hasArgument ? new[] { Convert(p.argument, best.GetParameters()[0].ParameterType) } : count == 0 ? null : args);
            }
            foreach (var d in m_Calls.ToArray()) d.DynamicInvoke(args);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.Parse(type, value.ToString());
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
}
