// Stand-in for DOTween (DG.Tweening): Tween, Tweener, TweenerCore and Sequence, run for real on the stand-in engine's
// simulated clock. Every frame (StandIn.Engine.BeforeFrame) each playing tween moves by Time.deltaTime (or
// Time.unscaledDeltaTime after SetUpdate(true)), through its delay, ease and loops, and fires its callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        const float Epsilon = 1e-5f;

        internal object m_Id;
        internal object m_Target;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = DOTween.defaultLoopType;
        internal Ease m_Ease;
        internal float m_Delay;
        internal float m_ElapsedDelay;
        internal bool m_AutoKill = DOTween.defaultAutoKill;
        internal bool m_UpdateUnscaled;
        internal bool m_Active = true;
        internal bool m_IsPlaying = true;
        internal bool m_IsComplete;
        internal bool m_CreationLocked;
        internal Sequence m_Parent;
        internal TweenCallback m_OnStart, m_OnUpdate, m_OnComplete, m_OnKill, m_OnStepComplete;

        bool m_StartupDone;
        bool m_PlayedOnce;
        /// <summary>True until the current loop has been applied once, so a sequence callback at 0 fires in each loop.</summary>
        bool m_LoopFresh = true;
        int m_CompletedLoops;
        float m_Position;

        internal float FullDuration { get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; } }

        internal bool TargetDestroyed
        {
            get
            {
                var o = m_Target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && !o;
            }
        }

        /// <summary>One frame: the delay first, then the tween moves by what is left of dt.</summary>
        internal void Update(float dt)
        {
            if (m_ElapsedDelay < m_Delay)
            {
                m_ElapsedDelay += dt;
                if (m_ElapsedDelay < m_Delay) return;
                dt = m_ElapsedDelay - m_Delay;
            }
            MoveTo(m_CompletedLoops * m_Duration + m_Position + dt, true, true);
        }

        /// <summary>
        /// Moves forward to a position on the whole timeline (loops included). Update mode is a played frame (OnStart
        /// and OnStepComplete fire); otherwise it is a jump, as Complete makes. withCallbacks runs a Sequence's
        /// inserted callbacks.
        /// </summary>
        internal void MoveTo(float to, bool updateMode, bool withCallbacks)
        {
            m_CreationLocked = true;
            if (!m_StartupDone)
            {
                m_StartupDone = true;
                Startup();
            }
            if (updateMode && !m_PlayedOnce)
            {
                m_PlayedOnce = true;
                Fire(m_OnStart);
                if (!m_Active) return;
            }

            bool complete = to >= FullDuration - Epsilon;
            if (m_Duration <= 0f)
            {
                ApplyCycle(TakeFrom(), 0f, 0, updateMode, withCallbacks);
                if (!m_Active) return;
                if (m_Loops >= 0)
                {
                    complete = true;
                    m_CompletedLoops = m_Loops;
                    if (updateMode) Fire(m_OnStepComplete);
                    if (!m_Active) return;
                }
            }
            else
            {
                int toLoops = complete ? m_Loops : (int)(to / m_Duration);
                float toPosition = complete ? 0f : to - toLoops * m_Duration;
                while (m_CompletedLoops < toLoops)
                {
                    ApplyCycle(TakeFrom(), m_Duration, m_CompletedLoops, updateMode, withCallbacks);
                    if (!m_Active) return;
                    m_CompletedLoops++;
                    m_Position = 0f;
                    if (updateMode) Fire(m_OnStepComplete);
                    if (!m_Active) return;
                    if (m_Loops < 0 || m_CompletedLoops < m_Loops)
                    {
                        BeginLoop(m_CompletedLoops);
                        m_LoopFresh = true;
                    }
                }
                if (!complete)
                {
                    ApplyCycle(TakeFrom(), toPosition, m_CompletedLoops, updateMode, withCallbacks);
                    if (!m_Active) return;
                    m_Position = toPosition;
                }
            }

            Fire(m_OnUpdate);
            if (!m_Active || !complete || m_IsComplete) return;
            m_IsComplete = true;
            m_IsPlaying = false;
            Fire(m_OnComplete);
            if (m_AutoKill && m_Parent == null) DoKill();
        }

        float TakeFrom()
        {
            float from = m_LoopFresh ? -1f : m_Position;
            m_LoopFresh = false;
            return from;
        }

        /// <summary>Goes to the end, as DOTween's Complete: not for infinite loops, and OnStart does not fire.</summary>
        internal bool DoComplete(bool withCallbacks)
        {
            if (!m_Active || m_Parent != null || m_Loops < 0 || m_IsComplete) return false;
            m_ElapsedDelay = m_Delay;
            MoveTo(FullDuration, false, withCallbacks);
            return true;
        }

        internal void DoKill()
        {
            if (!m_Active) return;
            m_Active = false;
            m_IsPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
            Fire(m_OnKill);
        }

        /// <summary>Back to the start without callbacks: the start values are put back and the loops reset.</summary>
        internal void Rewind()
        {
            if (m_StartupDone) RewindValues();
            m_CompletedLoops = 0;
            m_Position = 0f;
            m_IsComplete = false;
            m_LoopFresh = true;
        }

        internal void DoRestart()
        {
            Rewind();
            m_ElapsedDelay = 0f;
            m_IsPlaying = true;
        }

        /// <summary>Runs a callback as DOTween's safe mode does: an exception is logged, not thrown into the frame.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal virtual void Startup() { }

        internal virtual void OnKilled() { }

        internal virtual void BeginLoop(int loopIndex) { }

        /// <summary>Moves within one loop from one position to another (from is -1 when the loop has just begun).</summary>
        internal abstract void ApplyCycle(float from, float to, int loopIndex, bool updateMode, bool withCallbacks);

        /// <summary>Sets the values for a position on the whole timeline, firing nothing.</summary>
        internal abstract void Render(float position);

        internal abstract void RewindValues();

        internal static void Split(Tween t, float position, out int loop, out float inLoop)
        {
            if (t.m_Duration <= 0f)
            {
                loop = 0;
                inLoop = 0f;
                return;
            }
            loop = (int)(position / t.m_Duration);
            inLoop = position - loop * t.m_Duration;
            if (t.m_Loops > 0 && loop >= t.m_Loops)
            {
                loop = t.m_Loops - 1;
                inLoop = t.m_Duration;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            m_Ease = DOTween.defaultEaseType;
        }

        /// <summary>The value at an eased time (loop count added for Incremental loops).</summary>
        internal abstract void ApplyEased(float eased);

        internal void Apply(float position, int loopIndex)
        {
            if (TargetDestroyed) return;
            float p = m_LoopType == LoopType.Yoyo && loopIndex % 2 == 1 ? m_Duration - position : position;
            float eased = EaseManager.Evaluate(m_Ease, p, m_Duration);
            if (m_LoopType == LoopType.Incremental) eased += loopIndex;
            ApplyEased(eased);
        }

        internal override void ApplyCycle(float from, float to, int loopIndex, bool updateMode, bool withCallbacks)
        {
            Apply(to, loopIndex);
        }

        internal override void Render(float position)
        {
            int loop;
            float inLoop;
            Split(this, position, out loop, out inLoop);
            Apply(inLoop, loop);
        }

        internal override void RewindValues() { Apply(0f, 0); }
    }

    public sealed class Sequence : Tween
    {
        internal class Item
        {
            public float start;
            public float end;
            public Tween tween;
            public TweenCallback callback;
        }

        internal readonly List<Item> m_Items = new List<Item>();
        float m_LastTweenInsertTime;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        /// <summary>As DOTween: the tween leaves the playing list and runs inside this one; its delay becomes an interval.</summary>
        internal void DoInsert(float at, Tween t)
        {
            if (m_CreationLocked || t == null || !t.m_Active || t.m_Parent != null) return;
            TweenManager.Remove(t);
            at += t.m_Delay;
            m_LastTweenInsertTime = at;
            t.m_Parent = this;
            t.m_CreationLocked = true;
            if (t.m_Loops < 0) t.m_Loops = 1;
            t.m_AutoKill = false;
            t.m_Delay = t.m_ElapsedDelay = 0f;
            var item = new Item { start = at, end = at + t.m_Duration * t.m_Loops, tween = t };
            if (item.end > m_Duration) m_Duration = item.end;
            m_Items.Add(item);
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            if (m_CreationLocked) return;
            m_Items.Add(new Item { start = at, end = at, callback = callback });
            if (at > m_Duration) m_Duration = at;
        }

        internal void DoAppendInterval(float interval)
        {
            if (!m_CreationLocked) m_Duration += interval;
        }

        internal float LastTweenInsertTime { get { return m_LastTweenInsertTime; } }

        float Eased(float position)
        {
            return m_Duration > 0f ? EaseManager.Evaluate(m_Ease, position, m_Duration) * m_Duration : position;
        }

        internal override void ApplyCycle(float from, float to, int loopIndex, bool updateMode, bool withCallbacks)
        {
            if (m_LoopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                RenderInLoop(m_Duration - to);
                return;
            }
            if (from >= 0f) from = Eased(from);
            to = Eased(to);
            foreach (var item in m_Items.ToArray())
            {
                if (!m_Active) return;
                if (item.callback != null)
                {
                    if (withCallbacks && from < item.start && item.start <= to) Fire(item.callback);
                }
                else if (to >= item.start && !item.tween.m_IsComplete)
                {
                    item.tween.MoveTo(Math.Min(to - item.start, item.end - item.start), updateMode, withCallbacks);
                }
            }
        }

        internal override void Render(float position)
        {
            int loop;
            float inLoop;
            Split(this, position, out loop, out inLoop);
            RenderInLoop(m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - inLoop : inLoop);
        }

        void RenderInLoop(float inLoop)
        {
            inLoop = Eased(inLoop);
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                var item = m_Items[i];
                if (item.tween != null) item.tween.Render(Mathf.Clamp(inLoop - item.start, 0f, item.end - item.start));
            }
        }

        /// <summary>Restart and Incremental loops, and the forward half of Yoyo, begin from the nested tweens' start.</summary>
        internal override void BeginLoop(int loopIndex)
        {
            if (m_LoopType != LoopType.Yoyo || loopIndex % 2 == 0) RewindValues();
        }

        internal override void RewindValues()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
                if (m_Items[i].tween != null) m_Items[i].tween.Rewind();
        }

        internal override void OnKilled()
        {
            foreach (var item in m_Items)
                if (item.tween != null) item.tween.DoKill();
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// A tween of one value through a getter and a setter. The start value is read when the tween first plays; the
    /// change and the value at an eased time come from the delegates the shortcut gives.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        DOGetter<T1> m_Getter;
        DOSetter<T1> m_Setter;
        T2 m_StartValue, m_EndValue, m_ChangeValue;
        Func<T1, T2> m_ReadStart;
        Func<T2, T2, T2> m_GetChange;
        Func<T2, T2, float, T1> m_Evaluate;

        internal static TweenerCore<T1, T2, TPlugOptions> Create(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> readStart, Func<T2, T2, T2> getChange, Func<T2, T2, float, T1> evaluate)
        {
            var t = new TweenerCore<T1, T2, TPlugOptions>
            {
                m_Getter = getter,
                m_Setter = setter,
                m_EndValue = endValue,
                m_Duration = duration,
                m_ReadStart = readStart,
                m_GetChange = getChange,
                m_Evaluate = evaluate
            };
            TweenManager.Add(t);
            return t;
        }

        internal override void Startup()
        {
            m_StartValue = m_ReadStart(m_Getter());
            m_ChangeValue = m_GetChange(m_StartValue, m_EndValue);
        }

        internal override void ApplyEased(float eased)
        {
            m_Setter(m_Evaluate(m_StartValue, m_ChangeValue, eased));
        }
    }

    /// <summary>The playing tweens, moved once a frame before the scripts' Update.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> s_Active = new List<Tween>();
        static bool s_Hooked;

        internal static void Add(Tween t)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                UnityEngine.StandIn.Engine.BeforeFrame += Update;
            }
            s_Active.Add(t);
        }

        internal static void Remove(Tween t) { s_Active.Remove(t); }

        internal static List<Tween> Active() { return new List<Tween>(s_Active); }

        /// <summary>DOTween's filter: the id or the target equals the given object.</summary>
        internal static List<Tween> Matching(object targetOrId, bool orTarget)
        {
            var list = new List<Tween>();
            foreach (var t in s_Active)
                if (t.m_Id != null && targetOrId.Equals(t.m_Id) || orTarget && t.m_Target != null && targetOrId.Equals(t.m_Target)) list.Add(t);
            return list;
        }

        /// <summary>Tweens made during this frame's run wait for the next frame; a tween whose target is destroyed is killed.</summary>
        static void Update()
        {
            foreach (var t in s_Active.ToArray())
            {
                if (!t.m_Active || !t.m_IsPlaying) continue;
                if (t.TargetDestroyed)
                {
                    t.DoKill();
                    continue;
                }
                t.Update(t.m_UpdateUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    /// <summary>The standard (Penner) easing equations, as DOTween computes them: overshoot 1.70158, default period.</summary>
    internal static class EaseManager
    {
        const float Overshoot = 1.70158f;
        const float PiOver2 = Mathf.PI * 0.5f;
        const float TwoPi = Mathf.PI * 2f;

        internal static float Evaluate(Ease ease, float time, float duration)
        {
            if (duration <= 0f) return 1f;
            float t;
            float s = Overshoot;
            switch (ease)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1f;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Mathf.PI * time / duration) - 1f);
                case Ease.InQuad:
                    t = time / duration;
                    return t * t;
                case Ease.InOutQuad:
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * t * t;
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.InCubic:
                    t = time / duration;
                    return t * t * t;
                case Ease.OutCubic:
                    t = time / duration - 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InQuart:
                    t = time / duration;
                    return t * t * t * t;
                case Ease.OutQuart:
                    t = time / duration - 1f;
                    return -(t * t * t * t - 1f);
                case Ease.InOutQuart:
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * t * t * t * t;
                    t -= 2f;
                    return -0.5f * (t * t * t * t - 2f);
                case Ease.InQuint:
                    t = time / duration;
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    t = time / duration - 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InOutQuint:
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * t * t * t * t * t;
                    t -= 2f;
                    return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2, 10f * (time / duration - 1f));
                case Ease.OutExpo:
                    return time >= duration ? 1f : -(float)Math.Pow(2, -10f * time / duration) + 1f;
                case Ease.InOutExpo:
                    if (time == 0f) return 0f;
                    if (time >= duration) return 1f;
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * (float)Math.Pow(2, 10f * (t - 1f));
                    return 0.5f * (-(float)Math.Pow(2, -10f * (t - 1f)) + 2f);
                case Ease.InCirc:
                    t = time / duration;
                    return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc:
                    t = time / duration - 1f;
                    return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    t = time / (duration * 0.5f);
                    if (t < 1f) return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
                    t -= 2f;
                    return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
                case Ease.InElastic:
                    return InElastic(time, duration, duration * 0.3f);
                case Ease.OutElastic:
                    return OutElastic(time, duration, duration * 0.3f);
                case Ease.InOutElastic:
                    if (time == 0f) return 0f;
                    if (time >= duration) return 1f;
                    return time < duration * 0.5f
                        ? 0.5f * InElastic(time * 2f, duration, duration * 0.45f)
                        : 0.5f * OutElastic(time * 2f - duration, duration, duration * 0.45f) + 0.5f;
                case Ease.InBack:
                    t = time / duration;
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t = time / duration - 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    s *= 1.525f;
                    t = time / (duration * 0.5f);
                    if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                case Ease.InBounce:
                    return 1f - OutBounce(duration - time, duration);
                case Ease.OutBounce:
                    return OutBounce(time, duration);
                case Ease.InOutBounce:
                    return time < duration * 0.5f
                        ? (1f - OutBounce(duration - time * 2f, duration)) * 0.5f
                        : OutBounce(time * 2f - duration, duration) * 0.5f + 0.5f;
                // In this stub, every ease without a case above falls back to OutQuad. DOTween
                // computes its Flash eases with their own equations.
                default:
                    // OutQuad.
                    t = time / duration;
                    return -t * (t - 2f);
            }
        }

        /// <summary>With DOTween's default amplitude (the overshoot, above 1), the phase comes from asin(1 / amplitude).</summary>
        static float ElasticPhase(float period)
        {
            return period / TwoPi * (float)Math.Asin(1f / Overshoot);
        }

        static float InElastic(float time, float duration, float period)
        {
            if (time == 0f) return 0f;
            float t = time / duration;
            if (t >= 1f) return 1f;
            t -= 1f;
            return -(Overshoot * (float)Math.Pow(2, 10f * t) * (float)Math.Sin((t * duration - ElasticPhase(period)) * TwoPi / period));
        }

        static float OutElastic(float time, float duration, float period)
        {
            if (time == 0f) return 0f;
            float t = time / duration;
            if (t >= 1f) return 1f;
            return Overshoot * (float)Math.Pow(2, -10f * t) * (float)Math.Sin((t * duration - ElasticPhase(period)) * TwoPi / period) + 1f;
        }

        static float OutBounce(float time, float duration)
        {
            float t = time / duration;
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
