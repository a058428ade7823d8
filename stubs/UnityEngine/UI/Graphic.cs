// Stand-in for Unity's Graphic, MaskableGraphic, Image and RawImage (UnityEngine.UI), headless: they keep colour,
// sprite or texture and fill settings, report layout sizes and take raycasts; nothing is drawn.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [DisallowMultipleComponent]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        protected Graphic() { }

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering { get { return material; } }

        /// <summary>
        /// This stub returns null. Unity's Graphic returns a shared white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        /// <summary>
        /// This method and SetMaterialDirty are empty in this stub. Unity's Graphic registers
        /// itself with CanvasUpdateRegistry for a rebuild and fires its dirty callbacks, so the
        /// color, material, sprite and texture setters here only store the new value.
        /// </summary>
        public virtual void SetVerticesDirty() { }

        public virtual void SetMaterialDirty() { }

        public virtual void SetNativeSize() { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        /// <summary>
        /// This stub ignores duration and ignoreTimeScale and sets the CanvasRenderer colour at
        /// once. Unity tweens the colour over the duration. If useRGB and useAlpha are both false,
        /// the current colour is written back unchanged.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var r = canvasRenderer;
            var c = r.GetColor();
            if (useRGB) c = new Color(targetColor.r, targetColor.g, targetColor.b, c.a);
            if (useAlpha) c.a = targetColor.a;
            r.SetColor(c);
        }

        /// <summary>
        /// This stub ignores duration and ignoreTimeScale and sets the alpha at once. Unity fades
        /// it over the duration.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        // As Unity: walks up the hierarchy asking every ICanvasRaycastFilter (CanvasGroup, Mask, ...), stopping at a
        // canvas that overrides sorting; a group with ignoreParentGroups shuts out the groups above it.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            for (var t = transform; t != null; )
            {
                bool continueTraversal = true;
                foreach (var c in t.GetComponents<Component>())
                {
                    var cv = c as Canvas;
                    if (cv != null && cv.overrideSorting) continueTraversal = false;
                    var filter = c as ICanvasRaycastFilter;
                    if (filter == null) continue;
                    bool valid = true;
                    var group = c as CanvasGroup;
                    if (group != null)
                    {
                        if (!group.enabled) continue;
                        if (!ignoreParentGroups && group.ignoreParentGroups)
                        {
                            ignoreParentGroups = true;
                            valid = filter.IsRaycastLocationValid(sp, eventCamera);
                        }
                        else if (!ignoreParentGroups) valid = filter.IsRaycastLocationValid(sp, eventCamera);
                    }
                    else valid = filter.IsRaycastLocationValid(sp, eventCamera);
                    if (!valid) return false;
                }
                t = continueTraversal ? t.parent : null;
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }

        [SerializeField] bool m_Maskable = true;
        [SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }

        public CullStateChangedEvent onCullStateChanged
        {
            get { return m_OnCullStateChanged; }
            set { m_OnCullStateChanged = value; }
        }

        /// <summary>
        /// RecalculateClipping and RecalculateMasking are empty in this stub. Unity's
        /// MaskableGraphic updates its clipping and stencil masking in them.
        /// </summary>
        public virtual void RecalculateClipping() { }

        public virtual void RecalculateMasking() { }
    }

    public class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        public enum OriginHorizontal { Left, Right }

        public enum OriginVertical { Bottom, Top }

        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }

        public enum Origin180 { Bottom, Left, Top, Right }

        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [Range(0, 1)] [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_UseSpriteMesh;
        [SerializeField] float m_PixelsPerUnitMultiplier = 1f;
        float m_AlphaHitTestMinimumThreshold;

        protected Image() { }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return activeSprite; }
            set
            {
                if (m_OverrideSprite == value) return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value) return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set
            {
                if (m_FillMethod == value) return;
                m_FillMethod = value;
                m_FillOrigin = 0;
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        public bool useSpriteMesh
        {
            get { return m_UseSpriteMesh; }
            set { m_UseSpriteMesh = value; }
        }

        public float pixelsPerUnitMultiplier
        {
            get { return m_PixelsPerUnitMultiplier; }
            set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        public bool hasBorder
        {
            get
            {
                var s = activeSprite;
                return s != null && s.border.sqrMagnitude > 0f;
            }
        }

        /// <summary>
        /// With no active sprite, this stub returns null. Unity's Image instead falls back to the
        /// material's main texture, or to a white texture if the material has none.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                var s = activeSprite;
                return s != null ? s.texture : null;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                var s = activeSprite;
                var c = canvas;
                float spritePixelsPerUnit = s != null ? s.pixelsPerUnit : 100f;
                float reference = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / reference;
            }
        }

        public override void SetNativeSize()
        {
            var s = activeSprite;
            if (s == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0f; } }

        public virtual float preferredWidth
        {
            get
            {
                var s = activeSprite;
                if (s == null) return 0f;
                if (m_Type == Type.Sliced || m_Type == Type.Tiled) return (s.border.x + s.border.z) / pixelsPerUnit;
                return s.rect.width / pixelsPerUnit;
            }
        }

        public virtual float flexibleWidth { get { return -1f; } }

        public virtual float minHeight { get { return 0f; } }

        public virtual float preferredHeight
        {
            get
            {
                var s = activeSprite;
                if (s == null) return 0f;
                if (m_Type == Type.Sliced || m_Type == Type.Tiled) return (s.border.y + s.border.w) / pixelsPerUnit;
                return s.rect.height / pixelsPerUnit;
            }
        }

        public virtual float flexibleHeight { get { return -1f; } }

        public virtual int layoutPriority { get { return 0; } }

        // No pixels to test: any point inside the rectangle counts, whatever the alpha threshold.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
                SetVerticesDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        /// <summary>
        /// If no texture is set, this stub returns null. Unity's RawImage instead falls back to the
        /// material's main texture, or to a white texture.
        /// </summary>
        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            var tex = m_Texture;
            if (tex == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(Mathf.RoundToInt(tex.width * m_UVRect.width), Mathf.RoundToInt(tex.height * m_UVRect.height));
        }
    }
}
