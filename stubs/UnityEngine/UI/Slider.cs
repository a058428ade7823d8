// Stand-in for Unity's Slider and Scrollbar (UnityEngine.UI), headless: clamped values with events, fill and handle
// anchors kept in step, and pointer drags that set the value from the pointer position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Slider, this stub overrides no OnMove, so arrow-key or gamepad moves never
    /// step the value.
    /// </summary>
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider() { }

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set
            {
                m_FillRect = value;
                UpdateVisuals();
            }
        }

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        public Direction direction
        {
            get { return m_Direction; }
            set
            {
                m_Direction = value;
                UpdateVisuals();
            }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? UIMath.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        public float normalizedValue
        {
            get { return UIMath.Approximately(minValue, maxValue) ? 0f : UIMath.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }

        bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return m_WholeNumbers ? UIMath.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        void UpdateVisuals()
        {
            float nv = normalizedValue;
            if (m_FillRect != null)
            {
                var fillImage = m_FillRect.GetComponent<Image>();
                Vector2 min = Vector2.zero, max = Vector2.one;
                if (fillImage != null && fillImage.type == Image.Type.Filled) fillImage.fillAmount = nv;
                else if (reverseValue) min = UIMath.Set(min, axis, 1f - nv);
                else max = UIMath.Set(max, axis, nv);
                m_FillRect.anchorMin = min;
                m_FillRect.anchorMax = max;
            }
            if (m_HandleRect != null)
            {
                Vector2 min = Vector2.zero, max = Vector2.one;
                float p = reverseValue ? 1f - nv : nv;
                min = UIMath.Set(min, axis, p);
                max = UIMath.Set(max, axis, p);
                m_HandleRect.anchorMin = min;
                m_HandleRect.anchorMax = max;
            }
        }

        void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            var container = m_HandleRect != null ? m_HandleRect.parent as RectTransform : m_FillRect != null ? m_FillRect.parent as RectTransform : null;
            if (container == null) return;
            var r = container.rect;
            float size = UIMath.Get(r.size, axis);
            if (size <= 0f) return;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cam, out local)) return;
            // The value follows the raw pointer position. Unity differs: on a press over the
            // handle it records where on the handle the pointer grabbed, and it subtracts that
            // offset while dragging. In this stub, grabbing the handle off-centre makes it jump to
            // the pointer.
            float val = Mathf.Clamp01((UIMath.Get(local, axis) - UIMath.Get(r.position, axis)) / size);
            normalizedValue = reverseValue ? 1f - val : val;
        }

        bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            base.OnPointerDown(eventData);
            if (m_HandleRect == null || !RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera))
                UpdateDrag(eventData, eventData.pressEventCamera);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [Range(0f, 1f)] [SerializeField] float m_Value;
        [Range(0f, 1f)] [SerializeField] float m_Size = 0.2f;
        [Range(0, 11)] [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        public Direction direction
        {
            get { return m_Direction; }
            set
            {
                m_Direction = value;
                UpdateVisuals();
            }
        }

        public float value
        {
            get
            {
                float val = m_Value;
                if (m_NumberOfSteps > 1) val = UIMath.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return val;
            }
            // This setter and SetValueWithoutNotify clamp to 0..1. Unity's Scrollbar stores the
            // value unclamped, so a ScrollRect may drive it past the ends, and clamps only when
            // placing the handle.
            set { Set(Mathf.Clamp01(value)); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(Mathf.Clamp01(input), false); }

        public float size
        {
            get { return m_Size; }
            set
            {
                m_Size = Mathf.Clamp01(value);
                UpdateVisuals();
            }
        }

        public int numberOfSteps
        {
            get { return m_NumberOfSteps; }
            set
            {
                m_NumberOfSteps = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }

        bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        void Set(float input, bool sendCallback = true)
        {
            float current = value;
            m_Value = input;
            if (current == value) return;
            UpdateVisuals();
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            Vector2 min = Vector2.zero, max = Vector2.one;
            float movement = Mathf.Clamp01(value) * (1f - size);
            if (reverseValue)
            {
                min = UIMath.Set(min, axis, 1f - movement - size);
                max = UIMath.Set(max, axis, 1f - movement);
            }
            else
            {
                min = UIMath.Set(min, axis, movement);
                max = UIMath.Set(max, axis, movement + size);
            }
            m_HandleRect.anchorMin = min;
            m_HandleRect.anchorMax = max;
        }

        void UpdateDrag(PointerEventData eventData)
        {
            var container = m_HandleRect != null ? m_HandleRect.parent as RectTransform : null;
            if (container == null) return;
            var r = container.rect;
            float remaining = UIMath.Get(r.size, axis) * (1f - size);
            if (remaining <= 0f) return;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, eventData.pressEventCamera, out local)) return;
            float handleCorner = UIMath.Get(local, axis) - UIMath.Get(r.position, axis) - UIMath.Get(r.size, axis) * size * 0.5f;
            float val = Mathf.Clamp01(handleCorner / remaining);
            value = reverseValue ? 1f - val : val;
        }

        bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        /// <summary>
        /// OnBeginDrag is empty here. Unity records where on the handle the drag started so the
        /// handle keeps that offset. In this stub the handle's centre follows the pointer from the
        /// first drag event.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            UpdateDrag(eventData);
        }

        /// <summary>
        /// On a press outside the handle, Unity's Scrollbar also starts a repeat that pages the
        /// value by size toward the pointer while the button is held. This stub does nothing past
        /// the base press, so clicking the track leaves the value alone.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            base.OnPointerDown(eventData);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }
}
