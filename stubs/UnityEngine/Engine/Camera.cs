// Stand-in for Unity's Camera (UnityEngine), headless: nothing is drawn; the projection maths between screen,
// viewport and world space is real, for orthographic and perspective cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_Near = 0.3f, m_Far = 1000f, m_Depth;
        [SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] RenderTexture m_TargetTexture;
        float m_Aspect = -1f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in s_Enabled)
                    if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public static Camera[] allCameras { get { return s_Enabled.FindAll(c => c != null && c.isActiveAndEnabled).ToArray(); } }

        public static int allCamerasCount { get { return allCameras.Length; } }

        void OnEnable()
        {
            if (!s_Enabled.Contains(this)) s_Enabled.Add(this);
        }

        void OnDisable() { s_Enabled.Remove(this); }

        void OnDestroy() { s_Enabled.Remove(this); }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_Near; }
            set { m_Near = value; }
        }

        public float farClipPlane
        {
            get { return m_Far; }
            set { m_Far = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        /// <summary>The normalized viewport rectangle.</summary>
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = TargetWidth, h = TargetHeight;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        float TargetWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }

        float TargetHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        public int pixelWidth { get { return (int)pixelRect.width; } }

        public int pixelHeight { get { return (int)pixelRect.height; } }

        /// <summary>Width over height of the pixel rectangle (Screen.width / Screen.height by default) unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect > 0) return m_Aspect;
                var r = pixelRect;
                return r.height > 0 ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        float HalfHeightAt(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : distance * (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
        }

        /// <summary>Viewport (0..1, 0..1, z = distance along forward) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float halfH = HalfHeightAt(position.z), halfW = halfH * aspect;
            float x = (position.x * 2f - 1f) * halfW, y = (position.y * 2f - 1f) * halfH;
            return t.position + t.right * x + t.up * y + t.forward * position.z;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var d = position - t.position;
            float z = Vector3.Dot(d, t.forward);
            float halfH = HalfHeightAt(z), halfW = halfH * aspect;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up);
            return new Vector3(halfW != 0 ? (x / halfW + 1f) * 0.5f : 0.5f, halfH != 0 ? (y / halfH + 1f) * 0.5f : 0.5f, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0 ? (position.x - r.x) / r.width : 0f, r.height > 0 ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>Screen pixels (z = distance along forward) to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>Orthographic: from the point on the camera's plane, along forward. Perspective: from the near plane, away from the camera.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var t = transform;
            // Orthographic rays in this stub start on the camera's own plane (viewport z of 0).
            // Unity starts them on the near clip plane instead. Both point along forward.
            if (m_Orthographic) return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, 0f)), t.forward);
            var p = ViewportToWorldPoint(new Vector3(position.x, position.y, m_Near));
            return new Ray(p, p - t.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
