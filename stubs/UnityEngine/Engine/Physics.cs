// Stand-in for Unity's Collider, BoxCollider, LayerMask and Physics.Raycast (UnityEngine), headless: rays are tested
// against the active, enabled BoxColliders of the scene as world-space axis-aligned boxes (rotation is ignored).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Casts rays against scene colliders, treating each one as a world-space axis-aligned box.
    /// Physics.Raycast skips colliders that are disabled, that are triggers when triggers are not
    /// queried, or whose layer bit is not in the mask. It keeps the hit with the smallest distance
    /// found by Intersect. Only BoxCollider supplies a box, so a plain Collider is never hit.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public partial struct RaycastHit
    {
        Collider m_Collider;

        public Collider collider
        {
            get { return m_Collider; }
            set { m_Collider = value; }
        }

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>Stand-in: the collider's world-space box as min and max corners; false if it has none.</summary>
        internal virtual bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            // Without a box the collider is never hit, unlike Unity, where every collider shape
            // can be hit by a ray.
            min = max = Vector3.zero;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float distance;
            Vector3 normal;
            if (!Physics.Intersect(this, ray, maxDistance, out distance, out normal)) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.GetPoint(distance), normal = normal, distance = distance };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>transform.position + center * lossyScale, half extents size * |lossyScale| / 2.</summary>
        internal override bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            var t = transform;
            var scale = t.lossyScale;
            var c = t.position + Vector3.Scale(m_Center, scale);
            var half = new Vector3(Math.Abs(m_Size.x * scale.x), Math.Abs(m_Size.y * scale.y), Math.Abs(m_Size.z * scale.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
            { "Game", 8 }, { "SpineAnimation", 9 }, { "MapEditor", 10 }
        };

        int m_Mask;

        /// <summary>
        /// Stand-in: the project's layer names (Tags and Layers settings). Unity's built-in layers, then Game 8 and
        /// SpineAnimation 9 as src/Layer.cs numbers them, and MapEditor, which src does not number, at 10.
        /// </summary>
        public static IDictionary<string, int> Layers { get { return s_Layers; } }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static string LayerToName(int layer)
        {
            foreach (var pair in s_Layers) if (pair.Value == layer) return pair.Key;
            return "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>The nearest hit among the active, enabled colliders on layers in the mask; a ray starting inside a box does not hit it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            if (ray.direction.sqrMagnitude == 0f || maxDistance < 0f) return false;
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || collider.isTrigger && !triggers || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float distance;
                Vector3 normal;
                if (!Intersect(collider, ray, maxDistance, out distance, out normal) || distance >= best) continue;
                best = distance;
                found = true;
                hitInfo = new RaycastHit { collider = collider, point = ray.GetPoint(distance), normal = normal, distance = distance };
            }
            return found;
        }

        /// <summary>Slab test of the ray against the collider's world box.</summary>
        internal static bool Intersect(Collider collider, Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min, max;
            if (!collider.GetWorldBox(out min, out max)) return false;
            var o = ray.origin;
            var d = ray.direction;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axisNear = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2)
                {
                    var tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axisNear = axis;
                }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            // A negative tNear means the origin lies inside the box or the box lies behind the
            // ray, so there is no hit. For example, origin (0,0,0) along +x against a box spanning
            // x from 2 to 4 gives tNear 2 on the x axis, with normal (-1,0,0).
            if (axisNear < 0 || tNear < 0f || tNear > maxDistance) return false;
            distance = tNear;
            float sign = (axisNear == 0 ? d.x : axisNear == 1 ? d.y : d.z) > 0 ? -1f : 1f;
            normal = axisNear == 0 ? new Vector3(sign, 0f, 0f) : axisNear == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            return true;
        }
    }
}
