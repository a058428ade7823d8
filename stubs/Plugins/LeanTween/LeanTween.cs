// Stand-in for LeanTween (Dented Pixel): the calls the game makes (init, alpha, delayedCall, cancelAll and the LTDescr
// settings setFrom and updateNow), run for real on the stand-in engine's simulated clock with LeanTween's default
// linear ease and Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    static bool s_Hooked;

    public static void init(int maxSimultaneousTweens)
    {
        Hook();
    }

    /// <summary>Fades the object's sprite, or the _Color (else _TintColor) alpha of its renderers' materials, children included.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Push(new LTDescr(gameObject, to, time, null));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Push(new LTDescr(null, 0f, delayTime, callback));
    }

    /// <summary>Drops every tween without calling it back.</summary>
    public static void cancelAll()
    {
        s_Tweens.Clear();
    }

    static LTDescr Push(LTDescr d)
    {
        Hook();
        s_Tweens.Add(d);
        return d;
    }

    static void Hook()
    {
        if (s_Hooked) return;
        s_Hooked = true;
        UnityEngine.StandIn.Engine.BeforeFrame += Update;
    }

    static void Update()
    {
        foreach (var d in s_Tweens.ToArray())
        {
            if (!s_Tweens.Contains(d)) continue;
            if (d.Advance(Time.deltaTime)) s_Tweens.Remove(d);
        }
    }

    internal static void Remove(LTDescr d) { s_Tweens.Remove(d); }
}

public class LTDescr
{
    readonly GameObject m_Target;
    readonly bool m_HasTarget;
    readonly float m_To;
    readonly float m_Time;
    readonly Action m_OnComplete;
    float m_From;
    float m_Passed;
    bool m_Initialized;

    internal LTDescr(GameObject target, float to, float time, Action onComplete)
    {
        m_Target = target;
        m_HasTarget = !ReferenceEquals(target, null);
        m_To = to;
        m_Time = time;
        m_OnComplete = onComplete;
    }

    public LTDescr setFrom(float from)
    {
        m_From = from;
        m_Initialized = true;
        return this;
    }

    /// <summary>Applies the current value at once instead of on the next frame.</summary>
    public LTDescr updateNow()
    {
        if (Advance(0f)) LeanTween.Remove(this);
        return this;
    }

    /// <summary>Moves by dt; true when the tween is over (finished, or its object destroyed).</summary>
    internal bool Advance(float dt)
    {
        if (m_HasTarget && !m_Target) return true;
        if (!m_Initialized)
        {
            m_Initialized = true;
            if (m_HasTarget) m_From = ReadAlpha(m_Target);
        }
        m_Passed += dt;
        bool done = m_Passed >= m_Time;
        float ratio = done ? 1f : m_Passed / m_Time;
        if (m_HasTarget) SetAlpha(m_Target.transform, m_From + (m_To - m_From) * ratio);
        if (!done) return false;
        if (m_OnComplete != null) m_OnComplete();
        return true;
    }

    static float ReadAlpha(GameObject go)
    {
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null) return sprite.color.a;
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null && renderer.material.HasProperty("_Color")) return renderer.material.color.a;
        if (renderer != null && renderer.material.HasProperty("_TintColor")) return renderer.material.GetColor("_TintColor").a;
        return 1f;
    }

    static void SetAlpha(Transform t, float a)
    {
        var sprite = t.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            Color c = sprite.color;
            c.a = a;
            sprite.color = c;
        }
        else
        {
            var renderer = t.GetComponent<Renderer>();
            if (renderer != null)
            {
                foreach (var mat in renderer.materials)
                {
                    if (mat.HasProperty("_Color"))
                    {
                        Color c = mat.color;
                        c.a = a;
                        mat.color = c;
                    }
                    else if (mat.HasProperty("_TintColor"))
                    {
                        Color c = mat.GetColor("_TintColor");
                        c.a = a;
                        mat.SetColor("_TintColor", c);
                    }
                }
            }
        }
        foreach (Transform child in t) SetAlpha(child, a);
    }
}
