// Stand-in for Unity's coroutines and yield instructions (UnityEngine), headless: resumed by StandIn.Engine each frame
// on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_End;
        public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_End; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : m_Progress; } }
        internal float m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        Action<AsyncOperation> m_Completed;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            m_Completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        object m_Wait;
        float m_WaitUntil;
        int m_WaitFrame;
        public bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            Root = routine;
            m_Stack.Push(routine);
            StandIn.Engine.s_Coroutines.Add(this);
        }

        internal void Stop()
        {
            Done = true;
            m_Owner.m_Coroutines.Remove(this);
            StandIn.Engine.s_Coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

        /// <summary>True when what the coroutine waits on is over at this point of the frame.</summary>
        internal bool Ready
        {
            get
            {
                if (Done) return false;
                // WaitForFixedUpdate is treated like a one-frame yield in this stub. The coroutine
                // resumes once, in the next frame's coroutine pass after Update. Unity instead
                // resumes it right after a physics step, which may run zero or several times in a
                // frame.
                if (m_Wait == null || m_Wait is WaitForFixedUpdate || m_Wait is WaitForEndOfFrame) return Time.frameCount > m_WaitFrame;
                if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
                var co = m_Wait as Coroutine;
                if (co != null) return co.Done;
                var op = m_Wait as AsyncOperation;
                if (op != null) return op.isDone;
                return true;
            }
        }

        internal bool ReadyAtEndOfFrame { get { return !Done && m_Wait is WaitForEndOfFrame; } }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            m_Wait = null;
            while (!Done)
            {
                if (m_Stack.Count == 0)
                {
                    Stop();
                    return;
                }
                var top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                var wfs = y as WaitForSeconds;
                if (wfs != null) m_WaitUntil = Time.time + wfs.m_Seconds;
                return;
            }
        }
    }
}
