// Part of the Unity engine stand-in: small helpers the UI stand-in needs (vector components by axis, Unity's
// SmoothDamp, Approximately, a component lookup without copies), kept private to the UI.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    internal static class UIMath
    {
        // The live components of an object implementing T, without the copies GetComponents makes (hot paths only).
        public static void ComponentsOf<T>(Component c, List<T> into) where T : class
        {
            into.Clear();
            foreach (var comp in c.gameObject.m_Components)
            {
                var t = comp as T;
                if (t != null && !comp.m_Destroyed) into.Add(t);
            }
        }

        public static float Get(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }

        public static Vector2 Set(Vector2 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else v.y = value;
            return v;
        }

        public static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        public static Vector3 Set(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
            return v;
        }

        public static bool Approximately(float a, float b)
        {
            return Mathf.Abs(b - a) < Mathf.Max(1E-06f * Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)), 1.17549435E-38f * 8f);
        }

        public static float InverseLerp(float a, float b, float value) { return a != b ? Mathf.Clamp01((value - a) / (b - a)) : 0f; }

        public static float Round(float f) { return (float)System.Math.Round(f); }

        /// <summary>
        /// There is no maxSpeed limit, unlike Unity's Mathf.SmoothDamp, which clamps the change to
        /// maxSpeed × smoothTime. This matches Unity's with maxSpeed left at infinity.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTo = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTo - current > 0f == output > originalTo)
            {
                output = originalTo;
                currentVelocity = (output - originalTo) / deltaTime;
            }
            return output;
        }
    }
}
