// Stand-in for DOTween (DG.Tweening): the DOTween and DOVirtual entry points, the enums and the callback delegates.
// Tweens run for real on the stand-in engine's simulated clock (see Tween.cs).
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>Fast turns each axis the shortest way; FastBeyond360 goes straight from the start to the end angles.</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    /// <summary>What DOTween.Init returns.</summary>
    public interface IDOTweenInit
    {
    }

    public class DOTween : IDOTweenInit
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;

        static DOTween s_Instance;

        /// <summary>Nothing to set up here: tweens are always run in safe mode and nothing is logged.</summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            return s_Instance ?? (s_Instance = new DOTween());
        }

        /// <summary>A float tween on any getter and setter, starting from the getter's value when it first plays.</summary>
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenerCore<float, float, FloatOptions>.Create(getter, setter, endValue, duration, v => v, (s, e) => e - s, (s, c, t) => s + c * t);
        }

        internal static TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, VectorOptions> To(DOGetter<UnityEngine.Vector3> getter, DOSetter<UnityEngine.Vector3> setter, UnityEngine.Vector3 endValue, float duration)
        {
            return TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, VectorOptions>.Create(getter, setter, endValue, duration, v => v, (s, e) => e - s, (s, c, t) => s + c * t);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Kills the playing tweens (not the ones nested in a Sequence) whose id or target is the given object.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in TweenManager.Matching(targetOrId, true))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (var t in TweenManager.Active())
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        /// <summary>Sends the tweens with this id or target to their end; tweens with infinite loops are left alone.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (var t in TweenManager.Matching(targetOrId, true))
                if (t.DoComplete(withCallbacks)) count++;
            return count;
        }

        /// <summary>As DOTween: null when no tween is alive at all, else the (maybe empty) list of tweens with this id.</summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            if (id == null || TweenManager.Active().Count == 0) return null;
            var list = new List<Tween>();
            foreach (var t in TweenManager.Matching(id, false))
                if (!playingOnly || t.m_IsPlaying) list.Add(t);
            return list;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after the delay; as in DOTween it ignores Time.timeScale unless told otherwise.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence().AppendInterval(delay);
            s.m_OnStepComplete = callback;
            s.m_UpdateUnscaled = ignoreTimeScale;
            return s;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }

    public struct VectorOptions { }

    public struct ColorOptions { }

    public struct QuaternionOptions { }

    public struct StringOptions { }

    public struct NoOptions { }
}
