// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer and RenderMode (UnityEngine), headless: a root canvas
// drives its RectTransform as Unity does (overlay: world units are screen pixels); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        internal static readonly List<Canvas> s_Canvases = new List<Canvas>();

        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] bool m_PixelPerfect;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_TargetDisplay;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set
            {
                m_RenderMode = value;
                Drive();
            }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set
            {
                m_Camera = value;
                Drive();
            }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set
            {
                m_PlaneDistance = value;
                Drive();
            }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = value > 0f ? value : 1f;
                Drive();
            }
        }

        public float referencePixelsPerUnit
        {
            get { return m_ReferencePixelsPerUnit; }
            set { m_ReferencePixelsPerUnit = value; }
        }

        public bool pixelPerfect
        {
            get { return m_PixelPerfect; }
            set { m_PixelPerfect = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        /// <summary>
        /// This name is kept apart from sortingLayerID, so setting one leaves the other as it was,
        /// whereas in Unity both name the same sorting layer and setting either one changes the
        /// other.
        /// </summary>
        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int targetDisplay
        {
            get { return m_TargetDisplay; }
            set { m_TargetDisplay = value; }
        }

        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        internal Canvas ParentCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public bool isRootCanvas { get { return ParentCanvas == null; } }

        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var c = ParentCanvas; c != null; c = c.ParentCanvas) root = c;
                return root;
            }
        }

        public int renderOrder
        {
            get
            {
                int order = 0;
                foreach (var c in s_Canvases)
                {
                    if (c == this) return order;
                    if (c.isRootCanvas) order++;
                }
                return order;
            }
        }

        public static void ForceUpdateCanvases() { UIPump.Pump(); }

        void OnEnable()
        {
            if (!s_Canvases.Contains(this)) s_Canvases.Add(this);
            UIPump.Ensure();
            Drive();
        }

        void OnDisable() { s_Canvases.Remove(this); }

        struct RectState
        {
            public Vector2 anchorMin, anchorMax, pivot, sizeDelta;
            public Vector3 localPosition, localScale;
            public Quaternion localRotation;

            public static RectState Of(RectTransform rt)
            {
                return new RectState
                {
                    anchorMin = rt.anchorMin, anchorMax = rt.anchorMax, pivot = rt.pivot, sizeDelta = rt.sizeDelta,
                    localPosition = rt.localPosition, localScale = rt.localScale, localRotation = rt.localRotation
                };
            }

            public bool Same(RectState o)
            {
                return anchorMin == o.anchorMin && anchorMax == o.anchorMax && pivot == o.pivot && sizeDelta == o.sizeDelta &&
                    localPosition == o.localPosition && localScale == o.localScale && localRotation.Equals(o.localRotation);
            }

            public void ApplyTo(RectTransform rt)
            {
                rt.anchorMin = anchorMin;
                rt.anchorMax = anchorMax;
                rt.pivot = pivot;
                rt.sizeDelta = sizeDelta;
                rt.localPosition = localPosition;
                rt.localScale = localScale;
                rt.localRotation = localRotation;
            }
        }

        bool m_Driven;
        RectState m_BeforeDrive, m_AsDriven;

        // As Unity does for a root screen-space canvas: it covers the screen, its size in canvas units is the screen
        // size over scaleFactor. Overlay: centred on the screen with scale scaleFactor, so world units are pixels.
        // Camera: planeDistance in front of the camera, scaled to fill its view there. A canvas driven while it was a
        // root and later put under another canvas gets its own values back, unless something has set them since.
        internal void Drive()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isActiveAndEnabled) return;
            if (m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
            {
                if (m_Driven && RectState.Of(rt).Same(m_AsDriven)) m_BeforeDrive.ApplyTo(rt);
                m_Driven = false;
                return;
            }
            if (!m_Driven) m_BeforeDrive = RectState.Of(rt);
            m_Driven = true;
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            var cam = m_RenderMode == RenderMode.ScreenSpaceCamera ? m_Camera : null;
            float scale = s;
            if (cam == null)
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                rt.rotation = Quaternion.identity;
            }
            else
            {
                var ct = cam.transform;
                rt.rotation = ct.rotation;
                rt.position = ct.position + ct.forward * m_PlaneDistance;
                float viewHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * m_PlaneDistance * (float)Math.Tan(cam.fieldOfView * 0.5f * Math.PI / 180.0);
                scale = viewHeight * s / Screen.height;
            }
            var ps = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(ps.x != 0f ? scale / ps.x : scale, ps.y != 0f ? scale / ps.y : scale, ps.z != 0f ? scale / ps.z : scale);
            m_AsDriven = RectState.Of(rt);
        }
    }

    [DisallowMultipleComponent]
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return !enabled || m_BlocksRaycasts; }
    }

    [DisallowMultipleComponent]
    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        Color m_Color = Color.white;

        public bool cull { get; set; }

        /// <summary>
        /// This is always false in this stub, whereas Unity's reports whether the renderer has
        /// moved since the last canvas update.
        /// </summary>
        public bool hasMoved { get { return false; } }

        public int absoluteDepth { get { return -1; } }

        public float GetAlpha() { return m_Alpha; }

        public void SetAlpha(float alpha) { m_Alpha = alpha; }

        public Color GetColor() { return m_Color; }

        public void SetColor(Color color) { m_Color = color; }

        /// <summary>
        /// The body is empty because this stub holds no mesh or materials, whereas Unity's Clear
        /// removes them from the renderer.
        /// </summary>
        public void Clear() { }
    }
}
