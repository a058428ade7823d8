// Stand-in for DOTween (DG.Tweening): the chained settings and controls on tweens, and the DO* shortcuts on Unity
// components that the game calls, each tweening the real value through Tween.cs.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            return t;
        }

        /// <summary>-1 loops forever; as in DOTween it has no effect once the tween has started or been nested.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked) return t;
            t.m_Loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked) return t;
            t.m_LoopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked) return t;
            t.m_Delay = delay;
            t.m_ElapsedDelay = 0f;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t == null || !t.m_Active || t.m_CreationLocked) return t;
            t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>True runs the tween on Time.unscaledDeltaTime, ignoring Time.timeScale.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            // This stub has only the bool form, so every tween moves once a frame on
            // Time.deltaTime or Time.unscaledDeltaTime. DOTween's SetUpdate also sets
            // UpdateType.Normal, and its other overloads offer late, fixed and manual updates.
            if (t != null && t.m_Active) t.m_UpdateUnscaled = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.m_Active) t.m_Target = target;
            return t;
        }

        /// <summary>Fires when the tween first plays, after its delay.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.m_OnStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.m_OnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.m_OnComplete = action;
            return t;
        }

        /// <summary>Fires when the tween is killed, also by itself after completing with autoKill.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.m_Active) t.m_OnKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.m_Active) s.DoInsert(s.m_Duration, t);
            return s;
        }

        /// <summary>Starts at the same time as the tween added last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.m_Active) s.DoInsert(s.LastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.m_Active) s.DoInsert(atPosition, t);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.m_Active && callback != null) s.InsertCallback(s.m_Duration, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.m_Active) s.DoAppendInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>With complete the tween first jumps to its end (OnComplete fires); OnKill fires either way.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            if (complete) t.DoComplete(false);
            t.DoKill();
        }

        /// <summary>Jumps to the end; a Sequence's inserted callbacks fire only withCallbacks.</summary>
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (t != null) t.DoComplete(withCallbacks);
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.m_Active && t.m_IsComplete;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.m_Active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.m_Active && t.m_IsPlaying;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && t.m_Parent == null) t.m_IsPlaying = false;
            return t;
        }

        /// <summary>A completed tween does not play again; Restart does that.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.m_Active && t.m_Parent == null && !t.m_IsComplete) t.m_IsPlaying = true;
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            t.Play();
        }

        /// <summary>
        /// Unlike DOTween's Restart, this stub takes no changeDelayTo argument, so a restart always
        /// keeps the tween's current delay.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.m_Active || t.m_Parent != null) return;
            t.DoRestart();
            if (!includeDelay) t.m_ElapsedDelay = t.m_Delay;
        }
    }

    /// <summary>Shortcuts on Transform and any Component.</summary>
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.position, x => target.position = x, endValue, duration, snapping, -1, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, snapping, 1, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, x => target.localPosition = x, endValue, duration, snapping, -1, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration, snapping, 0, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(() => target.localScale, x => target.localScale = x, endValue, duration, false, -1, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            var t = TweenerCore<Quaternion, Quaternion, NoOptions>.Create(() => target.rotation, x => target.rotation = x, endValue, duration,
                q => q, (s, e) => e, (s, e, t2) => Slerp(s, e, t2));
            t.m_Target = target;
            return t;
        }

        /// <summary>Tweens the local Euler angles: Fast turns each axis the shortest way, FastBeyond360 goes straight there.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = TweenerCore<Quaternion, Vector3, QuaternionOptions>.Create(() => target.localRotation, x => target.localRotation = x, endValue, duration,
                q => q.eulerAngles, (s, e) => mode == RotateMode.Fast ? ShortestChange(s, e) : e - s, (s, c, e) => Quaternion.Euler(s + c * e));
            t.m_Target = target;
            return t;
        }

        /// <summary>Adds the way moved since the last frame to localPosition, so several of these tweens add up.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 to = Vector3.zero;
            var t = DOTween.To(() => to, x =>
            {
                Vector3 diff = x - to;
                to = x;
                target.localPosition += diff;
            }, byValue, duration);
            t.m_Target = target;
            return t;
        }

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        /// <summary>axis -1 tweens the whole vector, 0/1/2 only x/y/z (the other axes keep their current value).</summary>
        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping, int axis, object target)
        {
            var t = TweenerCore<Vector3, Vector3, VectorOptions>.Create(getter, setter, endValue, duration, v => v, (s, e) => e - s, (s, c, e) =>
            {
                Vector3 v = s + c * e;
                if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                if (axis < 0) return v;
                Vector3 current = getter();
                if (axis == 0) current.x = v.x;
                else if (axis == 1) current.y = v.y;
                else current.z = v.z;
                return current;
            });
            t.m_Target = target;
            return t;
        }

        /// <summary>DOTween's Fast mode: end angles above 360 are wrapped, and each axis changes by at most 180 degrees.</summary>
        static Vector3 ShortestChange(Vector3 start, Vector3 end)
        {
            if (end.x > 360f) end.x %= 360f;
            if (end.y > 360f) end.y %= 360f;
            if (end.z > 360f) end.z %= 360f;
            Vector3 c = end - start;
            return new Vector3(Shortest(c.x), Shortest(c.y), Shortest(c.z));
        }

        static float Shortest(float change)
        {
            float abs = Math.Abs(change);
            if (abs <= 180f) return change;
            return change > 0f ? -(360f - abs) : 360f - abs;
        }

        static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            if (t <= 0f) return a;
            if (t >= 1f) return b;
            Quaternion end = b;
            float dot = Quaternion.Dot(a, b);
            if (dot < 0f)
            {
                end = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = (float)(Math.Sin((1 - t) * theta) / sin);
                wb = (float)(Math.Sin(t * theta) / sin);
            }
            var q = new Quaternion(wa * a.x + wb * end.x, wa * a.y + wb * end.y, wa * a.z + wb * end.z, wa * a.w + wb * end.w);
            float len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len);
        }
    }

    /// <summary>Shortcuts on SpriteRenderer.</summary>
    public static class ShortcutExtensions43
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions46.Alpha(() => target.color, x => target.color = x, endValue, duration, target);
        }
    }

    /// <summary>Shortcuts on the UI components.</summary>
    public static class ShortcutExtensions46
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration);
            t.m_Target = target;
            return t;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return Alpha(() => target.color, x => target.color = x, endValue, duration, target);
        }

        /// <summary>Types the text: the first characters of the end value replace those of the start value as it plays.</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration)
        {
            // This stub takes no richTextEnabled, scrambleMode or scrambleChars arguments and
            // types every character one by one, tags included. DOTween's DOText treats rich-text
            // tags as whole units by default and can scramble the part not yet typed.
            var t = TweenerCore<string, string, StringOptions>.Create(() => target.text, x => target.text = x, endValue, duration,
                v => v ?? "", (s, e) => e ?? "", (s, c, e) =>
                {
                    int n = Math.Max(0, Math.Min(c.Length, (int)Math.Round(c.Length * e)));
                    return c.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
                });
            t.m_Target = target;
            return t;
        }

        internal static TweenerCore<Color, Color, ColorOptions> Alpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, object target)
        {
            var t = TweenerCore<Color, Color, ColorOptions>.Create(getter, setter, new Color(0f, 0f, 0f, endValue), duration, v => v, (s, e) => e - s, (s, c, e) =>
            {
                Color current = getter();
                current.a = s.a + c.a * e;
                return current;
            });
            t.m_Target = target;
            return t;
        }
    }
}
