// Stand-in for Unity's Transform and RectTransform (UnityEngine), headless: parent/children, sibling order, Find by
// path, and local/world position, rotation and scale. RectTransform keeps anchors, pivot and size for layout maths.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public bool hasChanged { get; set; }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent && !ReferenceEquals(p, null)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            var oldParent = m_Parent;
            DetachFromParent();
            if (p == null) GameObject.Roots.Add(gameObject);
            else
            {
                m_Parent = p;
                p.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = m_Parent != null ? m_Parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) gameObject.OnHierarchyActiveChanged(!wasActive);
            // As Unity: the old and the new parent hear that their children changed, the object that its parent did.
            if (oldParent != null) oldParent.SendHierarchyMessage("OnTransformChildrenChanged");
            if (m_Parent != null) m_Parent.SendHierarchyMessage("OnTransformChildrenChanged");
            SendHierarchyMessage("OnTransformParentChanged");
        }

        /// <summary>Calls a hierarchy message on the active and enabled MonoBehaviours of this object.</summary>
        internal void SendHierarchyMessage(string message)
        {
            if (gameObject.m_Destroyed) return;
            foreach (var c in gameObject.m_Components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && !b.m_Destroyed && b.isActiveAndEnabled) StandIn.Engine.Call(b, message);
            }
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        internal void DetachFromParent()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else GameObject.Roots.Remove(gameObject);
            m_Parent = null;
        }

        List<Transform> Siblings { get { return m_Parent != null ? m_Parent.m_Children : null; } }

        public int GetSiblingIndex()
        {
            var s = Siblings;
            return s != null ? s.IndexOf(this) : GameObject.Roots.IndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A root object keeps its place here, whereas Unity reorders root objects among the
            // scene's roots.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (var c in m_Children.ToArray()) c.SetParent(null);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }

        /// <summary>Finds a descendant by a path of child names ("A/B/C"), active or not.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Scales are multiplied axis by axis and rotations are ignored, whereas Unity derives
            // lossyScale from the world matrix, so the results differ when a rotated child sits
            // under a parent with non-uniform scale.
            get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>
        /// The point is scaled by lossyScale and then rotated. This matches Unity's matrix only
        /// when no ancestor combines a rotation with non-uniform scale, since the skew such a
        /// matrix carries is not reproduced here.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public enum Edge { Left, Right, Top, Bottom }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            var rt = other as RectTransform;
            if (rt == null)
            {
                m_AnchoredPosition = other.localPosition;
                m_LocalZ = other.localPosition.z;
                return;
            }
            m_AnchoredPosition = rt.m_AnchoredPosition;
            m_LocalZ = rt.m_LocalZ;
            anchorMin = rt.anchorMin;
            anchorMax = rt.anchorMax;
            pivot = rt.pivot;
            sizeDelta = rt.sizeDelta;
        }

        Vector2 ParentSize
        {
            get
            {
                var p = parent as RectTransform;
                if (p != null) return p.rect.size;
                return new Vector2(Screen.width, Screen.height);
            }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                var size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The anchor reference point inside the parent, relative to the parent's pivot.
        Vector2 AnchorReference
        {
            get
            {
                var p = parent as RectTransform;
                if (p == null) return Vector2.zero;
                var pr = p.rect;
                var a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }

        // As in Unity, the position is kept relative to the anchors, so it follows the parent's size.
        Vector2 m_AnchoredPosition;
        float m_LocalZ;

        public override Vector3 localPosition
        {
            get
            {
                var r = AnchorReference;
                return new Vector3(m_AnchoredPosition.x + r.x, m_AnchoredPosition.y + r.y, m_LocalZ);
            }
            set
            {
                var r = AnchorReference;
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_LocalZ = value.z;
                hasChanged = true;
            }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set
            {
                m_AnchoredPosition = value;
                hasChanged = true;
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                var a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Mul(sizeDelta, pivot); }
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Mul(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Mul(sizeDelta, Vector2.one - pivot); }
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Mul(d, pivot);
            }
        }

        static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size - (anchorMax.y - anchorMin.y) * ps.y);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            float a = edge == Edge.Left || edge == Edge.Bottom ? 0f : 1f;
            if (horizontal)
            {
                anchorMin = new Vector2(a, anchorMin.y);
                anchorMax = new Vector2(a, anchorMax.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(a == 0 ? inset + size * pivot.x : -inset - size * (1 - pivot.x), anchoredPosition.y);
            }
            else
            {
                anchorMin = new Vector2(anchorMin.x, a);
                anchorMax = new Vector2(anchorMax.x, a);
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(anchoredPosition.x, a == 0 ? inset + size * pivot.y : -inset - size * (1 - pivot.y));
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
