// Stand-in for Unity's Mask, RectMask2D, BaseMeshEffect, Shadow and Outline (UnityEngine.UI), headless: masks clip
// raycasts to their rectangle; the effects keep their settings and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Mask also hides children outside its graphic through the stencil buffer, while this
    /// one only filters raycasts.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] bool m_ShowMaskGraphic = true;

        protected Mask() { }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }

        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] Vector4 m_Padding;

        protected RectMask2D() { }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Vector4 padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }

    /// <summary>
    /// Unity's BaseMeshEffect declares an abstract ModifyMesh that Shadow and Outline use to add
    /// offset copies of the vertices, and the effects mark the graphic's vertices dirty when
    /// enabled or changed; here there is neither.
    /// </summary>
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected BaseMeshEffect() { }

        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
    }

    public class Shadow : BaseMeshEffect
    {
        const float kMaxEffectDistance = 600f;

        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Shadow() { }

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
                value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
                m_EffectDistance = value;
            }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; }
        }
    }

    public class Outline : Shadow
    {
        protected Outline() { }
    }
}
