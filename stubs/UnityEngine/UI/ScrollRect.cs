// Stand-in for Unity's ScrollRect (UnityEngine.UI), headless: drags move the content within the viewport (clamped,
// elastic or free), inertia and elastic return run in LateUpdate, normalized positions and linked scrollbars work.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, which also takes part in canvas layout, this class registers for
    /// no layout rebuild and, in OnScroll and LateUpdate, reads bounds without first forcing a
    /// pending layout to complete.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        // A rectangle in the viewport's local space.
        struct Box
        {
            public Vector2 min, max;
            public Vector2 size { get { return max - min; } }
            public Vector2 center { get { return (min + max) * 0.5f; } }
            public static bool Same(Box a, Box b) { return a.min == b.min && a.max == b.max; }
        }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        /// <summary>
        /// Visibility and spacing are only stored in this stub: no scrollbar is ever hidden,
        /// resized for spacing or used to shrink the viewport. Unity applies these settings, hiding
        /// an AutoHide bar when the content fits and, for AutoHideAndExpandViewport, letting the
        /// viewport expand into the hidden bar's space.
        /// </summary>
        [SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] float m_HorizontalScrollbarSpacing;
        [SerializeField] float m_VerticalScrollbarSpacing;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 m_PointerStartLocalCursor;
        Vector2 m_ContentStartPosition;
        Box m_ViewBounds, m_ContentBounds, m_PrevViewBounds, m_PrevContentBounds;
        Vector2 m_Velocity;
        Vector2 m_PrevPosition;
        bool m_Dragging;
        bool m_Scrolling;
        Scrollbar m_HListening, m_VListening;

        protected ScrollRect() { }

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public float elasticity
        {
            get { return m_Elasticity; }
            set { m_Elasticity = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float decelerationRate
        {
            get { return m_DecelerationRate; }
            set { m_DecelerationRate = value; }
        }

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                m_HorizontalScrollbar = value;
                ListenToScrollbars();
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                m_VerticalScrollbar = value;
                ListenToScrollbars();
            }
        }

        public ScrollbarVisibility horizontalScrollbarVisibility
        {
            get { return m_HorizontalScrollbarVisibility; }
            set { m_HorizontalScrollbarVisibility = value; }
        }

        public ScrollbarVisibility verticalScrollbarVisibility
        {
            get { return m_VerticalScrollbarVisibility; }
            set { m_VerticalScrollbarVisibility = value; }
        }

        public float horizontalScrollbarSpacing
        {
            get { return m_HorizontalScrollbarSpacing; }
            set { m_HorizontalScrollbarSpacing = value; }
        }

        public float verticalScrollbarSpacing
        {
            get { return m_VerticalScrollbarSpacing; }
            set { m_VerticalScrollbarSpacing = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ListenToScrollbars();
        }

        protected override void OnDisable()
        {
            if (m_HListening != null) m_HListening.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VListening != null) m_VListening.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_HListening = m_VListening = null;
            m_Dragging = false;
            m_Scrolling = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// Unity's scrollbar setters swap the listener themselves, even while the component is
        /// disabled, and hook a bar only when its axis is scrollable. Here the swap waits until the
        /// component is active and enabled, and a bar is hooked whatever m_Horizontal or m_Vertical
        /// say.
        /// </summary>
        void ListenToScrollbars()
        {
            if (!isActiveAndEnabled) return;
            if (m_HListening != m_HorizontalScrollbar)
            {
                if (m_HListening != null) m_HListening.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HListening = m_HorizontalScrollbar;
                if (m_HListening != null) m_HListening.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
            if (m_VListening != m_VerticalScrollbar)
            {
                if (m_VListening != null) m_VListening.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VListening = m_VerticalScrollbar;
                if (m_VListening != null) m_VListening.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }

        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            UpdateBounds();
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0;
            }
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
            UpdateBounds();
            // Unity sets this flag only when the event reports IsScrolling(). This stub sets it
            // for every wheel event, so the next LateUpdate always triples the elastic smooth
            // time.
            m_Scrolling = true;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        // A drag forwarded without its begin (the game passes on OnDrag alone) starts one here.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            if (!m_Dragging) OnBeginDrag(eventData);
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor)) return;
            UpdateBounds();
            var pointerDelta = localCursor - m_PointerStartLocalCursor;
            Vector2 position = m_ContentStartPosition + pointerDelta;
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                if (offset.x != 0) position.x = position.x - RubberDelta(offset.x, m_ViewBounds.size.x);
                if (offset.y != 0) position.y = position.y - RubberDelta(offset.y, m_ViewBounds.size.y);
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        protected virtual void LateUpdate()
        {
            if (!m_Content) return;
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (deltaTime > 0f && !m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    float off = UIMath.Get(offset, axis);
                    if (m_MovementType == MovementType.Elastic && off != 0)
                    {
                        float speed = UIMath.Get(m_Velocity, axis);
                        float smoothTime = m_Elasticity;
                        if (m_Scrolling) smoothTime *= 3f;
                        float current = UIMath.Get(m_Content.anchoredPosition, axis);
                        position = UIMath.Set(position, axis, UIMath.SmoothDamp(current, current + off, ref speed, smoothTime, deltaTime));
                        if (Mathf.Abs(speed) < 1) speed = 0;
                        m_Velocity = UIMath.Set(m_Velocity, axis, speed);
                    }
                    else if (m_Inertia)
                    {
                        float v = UIMath.Get(m_Velocity, axis) * Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(v) < 1) v = 0;
                        m_Velocity = UIMath.Set(m_Velocity, axis, v);
                        position = UIMath.Set(position, axis, UIMath.Get(position, axis) + v * deltaTime);
                    }
                    else m_Velocity = UIMath.Set(m_Velocity, axis, 0f);
                }
                if (m_MovementType == MovementType.Clamped)
                {
                    offset = CalculateOffset(position - m_Content.anchoredPosition);
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                float t = Mathf.Clamp01(deltaTime * 10);
                m_Velocity = m_Velocity + (newVelocity - m_Velocity) * t;
            }
            if (!Box.Same(m_ViewBounds, m_PrevViewBounds) || !Box.Same(m_ContentBounds, m_PrevContentBounds) || m_Content.anchoredPosition != m_PrevPosition)
            {
                UpdateScrollbars(offset);
                m_OnValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
            m_Scrolling = false;
        }

        void UpdatePrevData()
        {
            m_PrevPosition = m_Content != null ? m_Content.anchoredPosition : Vector2.zero;
            m_PrevViewBounds = m_ViewBounds;
            m_PrevContentBounds = m_ContentBounds;
        }

        void UpdateScrollbars(Vector2 offset)
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.size = m_ContentBounds.size.x > 0 ? Mathf.Clamp01((m_ViewBounds.size.x - Mathf.Abs(offset.x)) / m_ContentBounds.size.x) : 1;
                // Unity assigns the scrollbar's value here, which raises its onValueChanged. This
                // stub uses SetValueWithoutNotify, so other listeners on the bar are not told when
                // the content moves.
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = m_ContentBounds.size.y > 0 ? Mathf.Clamp01((m_ViewBounds.size.y - Mathf.Abs(offset.y)) / m_ContentBounds.size.y) : 1;
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }

        float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            float contentSize = UIMath.Get(m_ContentBounds.size, axis), viewSize = UIMath.Get(m_ViewBounds.size, axis);
            float viewMin = UIMath.Get(m_ViewBounds.min, axis), contentMin = UIMath.Get(m_ContentBounds.min, axis);
            if (contentSize <= viewSize || UIMath.Approximately(contentSize, viewSize)) return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            UIPump.Pump();
            UpdateBounds();
            float hiddenLength = UIMath.Get(m_ContentBounds.size, axis) - UIMath.Get(m_ViewBounds.size, axis);
            float contentBoundsMinPosition = UIMath.Get(m_ViewBounds.min, axis) - value * hiddenLength;
            var localPosition = m_Content.localPosition;
            float newLocalPosition = UIMath.Get(localPosition, axis) + contentBoundsMinPosition - UIMath.Get(m_ContentBounds.min, axis);
            if (Mathf.Abs(UIMath.Get(localPosition, axis) - newLocalPosition) > 0.01f)
            {
                m_Content.localPosition = UIMath.Set(localPosition, axis, newLocalPosition);
                m_Velocity = UIMath.Set(m_Velocity, axis, 0f);
                UpdateBounds();
            }
        }

        static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * (overStretching < 0f ? -1f : 1f);
        }

        protected void UpdateBounds()
        {
            var r = viewRect.rect;
            m_ViewBounds = new Box { min = new Vector2(r.xMin, r.yMin), max = new Vector2(r.xMax, r.yMax) };
            m_ContentBounds = GetBounds();
            if (m_Content == null) return;
            // Content smaller than the view counts as the view's size, placed by the content's pivot.
            Vector2 contentSize = m_ContentBounds.size, contentPos = m_ContentBounds.center, excess = m_ViewBounds.size - contentSize;
            var pivot = m_Content.pivot;
            if (excess.x > 0)
            {
                contentPos.x -= excess.x * (pivot.x - 0.5f);
                contentSize.x = m_ViewBounds.size.x;
            }
            if (excess.y > 0)
            {
                contentPos.y -= excess.y * (pivot.y - 0.5f);
                contentSize.y = m_ViewBounds.size.y;
            }
            m_ContentBounds = new Box { min = contentPos - contentSize * 0.5f, max = contentPos + contentSize * 0.5f };
        }

        Box GetBounds()
        {
            if (m_Content == null) return new Box();
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var view = viewRect;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                Vector3 p = view.InverseTransformPoint(c);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            return new Box { min = min, max = max };
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentBounds.min, max = m_ContentBounds.max;
            if (m_Horizontal)
            {
                min.x += delta.x;
                max.x += delta.x;
                float maxOffset = m_ViewBounds.max.x - max.x, minOffset = m_ViewBounds.min.x - min.x;
                if (minOffset < -0.001f) offset.x = minOffset;
                else if (maxOffset > 0.001f) offset.x = maxOffset;
            }
            if (m_Vertical)
            {
                min.y += delta.y;
                max.y += delta.y;
                float maxOffset = m_ViewBounds.max.y - max.y, minOffset = m_ViewBounds.min.y - min.y;
                if (maxOffset > 0.001f) offset.y = maxOffset;
                else if (minOffset < -0.001f) offset.y = minOffset;
            }
            return offset;
        }
    }
}
