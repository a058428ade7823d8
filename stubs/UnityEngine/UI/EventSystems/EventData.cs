// Stand-in for Unity's BaseEventData, PointerEventData and RaycastResult (UnityEngine.EventSystems), headless: the
// data an input module hands to the event handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual void Reset() { m_Used = false; }

        public virtual void Use() { m_Used = true; }

        public virtual bool used { get { return m_Used; } }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public GameObject selectedObject
        {
            // With no EventSystem, this stub reads null and ignores a set, whereas Unity's
            // property dereferences the system and throws.
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        GameObject m_PointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
            clickCount = 0;
            useDragThreshold = true;
            dragging = false;
            button = InputButton.Left;
        }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }

        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set
            {
                if (m_PointerPress == value) return;
                lastPress = m_PointerPress;
                m_PointerPress = value;
            }
        }

        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }

        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }

        public Camera enterEventCamera { get { return CameraOf(pointerCurrentRaycast); } }

        public Camera pressEventCamera { get { return CameraOf(pointerPressRaycast); } }

        // Unity takes the raycaster's camera; a stand-in hit without a raycaster uses its canvas's camera.
        static Camera CameraOf(RaycastResult r)
        {
            if (r.module != null) return r.module.eventCamera;
            // Unity gives null here. This fallback follows the root canvas: null for an overlay
            // canvas, its camera for a screen-space camera canvas, and for a world-space canvas
            // its world camera or else Camera.main; an object outside any canvas that is not a
            // RectTransform gets Camera.main.
            return EventSystem.CameraFor(r.gameObject);
        }

        public override string ToString()
        {
            return "<b>Position</b>: " + position + "\n<b>delta</b>: " + delta + "\n<b>eligibleForClick</b>: " + eligibleForClick +
                "\n<b>pointerEnter</b>: " + pointerEnter + "\n<b>pointerPress</b>: " + pointerPress + "\n<b>pointerDrag</b>: " + pointerDrag +
                "\n<b>Current Raycast:</b>\n" + pointerCurrentRaycast;
        }
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public bool isValid { get { return module != null && gameObject != null; } }

        public void Clear()
        {
            this = new RaycastResult();
        }

        public override string ToString()
        {
            if (gameObject == null) return "";
            return "Name: " + gameObject + "\nmodule: " + module + "\ndistance: " + distance + "\ndepth: " + depth +
                "\nworldPosition: " + worldPosition + "\nscreenPosition: " + screenPosition + "\nsortingOrder: " + sortingOrder;
        }
    }
}
