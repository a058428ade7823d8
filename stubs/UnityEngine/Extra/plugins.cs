// Stand-in for Unity's three-argument UnityEvent (UnityEngine.Events), which AVPro's MediaPlayerEvent derives from; it
// works as the other UnityEvents of this stand-in do.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { m_Calls.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
}
