// Stand-in for Unity's EventSystem (UnityEngine.EventSystems), headless: selection, raycasting through the active
// raycasters, and static helpers that play the part of Unity's input module for a scripted pointer.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        [SerializeField] int m_DragThreshold = 10;

        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseEventData m_DummyData;

        protected EventSystem() { }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index < 0) return;
                s_EventSystems.RemoveAt(index);
                s_EventSystems.Insert(0, value);
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        public bool isFocused { get { return true; } }

        BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null) m_DummyData = new BaseEventData(this);
                return m_DummyData;
            }
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, baseEventDataCache); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            raycastResults.AddRange(RaycastPointer(eventData));
        }

        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        /// <summary>Stand-in: true when the scripted pointer (the helpers below) is down over a UI object.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return s_PointerDown && s_Pointer != null && s_Pointer.pointerEnter != null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        protected virtual void Update()
        {
            if (current != this || m_CurrentSelected == null) return;
            ExecuteEvents.Execute(m_CurrentSelected, baseEventDataCache, ExecuteEvents.updateSelectedHandler);
        }

        public override string ToString() { return "<b>Selected:</b>" + currentSelectedGameObject; }

        // ---- Raycasting -------------------------------------------------------------------------------------------

        static int RaycastComparer(RaycastResult lhs, RaycastResult rhs)
        {
            if (lhs.module != rhs.module && lhs.module != null && rhs.module != null)
            {
                var lhsCam = lhs.module.eventCamera;
                var rhsCam = rhs.module.eventCamera;
                if (lhsCam != null && rhsCam != null && lhsCam.depth != rhsCam.depth) return rhsCam.depth.CompareTo(lhsCam.depth);
                if (lhs.module.sortOrderPriority != rhs.module.sortOrderPriority) return rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
                if (lhs.module.renderOrderPriority != rhs.module.renderOrderPriority) return rhs.module.renderOrderPriority.CompareTo(lhs.module.renderOrderPriority);
            }
            if (lhs.sortingLayer != rhs.sortingLayer) return rhs.sortingLayer.CompareTo(lhs.sortingLayer);
            if (lhs.sortingOrder != rhs.sortingOrder) return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
            if (lhs.depth != rhs.depth && (lhs.module == null ? null : lhs.module.rootRaycaster) == (rhs.module == null ? null : rhs.module.rootRaycaster))
                return rhs.depth.CompareTo(lhs.depth);
            if (lhs.distance != rhs.distance) return lhs.distance.CompareTo(rhs.distance);
            return lhs.index.CompareTo(rhs.index);
        }

        // Through the enabled raycasters as Unity does; with none in the scene, through every canvas (stand-in leniency).
        static List<RaycastResult> RaycastPointer(PointerEventData eventData)
        {
            UIPump.Pump();
            var results = new List<RaycastResult>();
            bool any = false;
            foreach (var module in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (module == null || !module.IsActive()) continue;
                any = true;
                module.Raycast(eventData, results);
            }
            if (!any) return GraphicRaycaster.RaycastEverything(eventData.position);
            results.Sort(RaycastComparer);
            return results;
        }

        /// <summary>
        /// Stand-in helper: every UI Graphic with raycastTarget under a screen point, topmost first (what
        /// RaycastAll finds, or, when the scene has no raycaster, what all canvases would find).
        /// </summary>
        public static List<RaycastResult> RaycastScreen(Vector2 screenPoint)
        {
            return RaycastPointer(new PointerEventData(current) { position = screenPoint });
        }

        /// <summary>Stand-in helper: the topmost raycast target under a screen point, or null.</summary>
        public static GameObject Raycast(Vector2 screenPoint)
        {
            var results = RaycastScreen(screenPoint);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        internal static Camera CameraFor(GameObject go)
        {
            if (go == null) return null;
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas == null) return go.transform is RectTransform ? null : Camera.main;
            canvas = canvas.rootCanvas;
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera) return canvas.worldCamera;
            return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
        }

        /// <summary>
        /// Stand-in helper: where an object is on screen, in pixels: the centre of its rect for UI (an overlay canvas has
        /// world units equal to pixels; a camera canvas goes through its camera), else its position through Camera.main.
        /// </summary>
        public static Vector2 ScreenPosition(GameObject go)
        {
            if (go == null) return Vector2.zero;
            UIPump.Pump();
            var rt = go.transform as RectTransform;
            Vector3 world = rt != null ? rt.TransformPoint((Vector3)rt.rect.center) : go.transform.position;
            return RectTransformUtility.WorldToScreenPoint(CameraFor(go), world);
        }

        // ---- The scripted pointer (what Unity's input module does for a mouse or touch) -------------------------------

        static PointerEventData s_Pointer;
        static EventSystem s_PointerSystem;
        static bool s_PointerDown;

        // One pointer, kept from click to click as the input module keeps it (for clickCount), renewed with the system.
        static PointerEventData Pointer
        {
            get
            {
                var es = current;
                if (s_Pointer == null || !ReferenceEquals(s_PointerSystem, es))
                {
                    s_Pointer = new PointerEventData(es);
                    s_PointerSystem = es;
                }
                return s_Pointer;
            }
        }

        static RaycastResult HitFor(GameObject go, Vector2 screenPoint)
        {
            var result = new RaycastResult { gameObject = go, screenPosition = screenPoint };
            if (go == null) return result;
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas != null)
            {
                var raycaster = canvas.rootCanvas.GetComponent<GraphicRaycaster>();
                if (raycaster != null && raycaster.isActiveAndEnabled) result.module = raycaster;
                result.sortingOrder = canvas.sortingOrder;
            }
            var rt = go.transform as RectTransform;
            Vector3 world;
            if (rt != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, screenPoint, CameraFor(go), out world)) result.worldPosition = world;
            else result.worldPosition = go.transform.position;
            result.worldNormal = -go.transform.forward;
            return result;
        }

        // Handlers read Input.mousePosition and the mouse button, as under Unity.
        static void Notify(Vector2 position, bool pressed) { Input.MirrorPointer(position, pressed); }

        static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (var t1 = g1.transform; t1 != null; t1 = t1.parent)
                for (var t2 = g2.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || data.pointerEnter == null)
            {
                foreach (var go in data.hovered.ToArray()) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Clear();
                if (newEnterTarget == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnterTarget && newEnterTarget) return;
            var commonRoot = FindCommonRoot(data.pointerEnter, newEnterTarget);
            if (data.pointerEnter != null)
            {
                for (var t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnterTarget;
            if (newEnterTarget == null) return;
            for (var t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }

        static void Press(PointerEventData data, GameObject over, Vector2 position)
        {
            s_PointerDown = true;
            data.position = position;
            data.delta = Vector2.zero;
            data.pointerCurrentRaycast = HitFor(over, position);
            Notify(position, true);
            data.eligibleForClick = true;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            data.button = PointerEventData.InputButton.Left;
            data.Reset();
            var es = current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            if (data.pointerEnter != over) HandlePointerExitAndEnter(data, over);
            var pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            float time = Time.unscaledTime;
            if (pressed != null && pressed == data.lastPress && time - data.clickTime < 0.3f) data.clickCount++;
            else data.clickCount = 1;
            data.clickTime = time;
            data.pointerPress = pressed;
            data.rawPointerPress = over;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
        }

        static void Move(PointerEventData data, GameObject over, Vector2 position, bool forceDrag)
        {
            data.delta = position - data.position;
            data.position = position;
            data.pointerCurrentRaycast = HitFor(over, position);
            Notify(position, true);
            HandlePointerExitAndEnter(data, over);
            if (data.pointerDrag == null) return;
            if (!data.IsPointerMoving() && !forceDrag) return;
            if (!data.dragging)
            {
                int threshold = current != null ? current.pixelDragThreshold : 10;
                bool start = !data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= (float)threshold * threshold;
                if (start || forceDrag)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    data.dragging = true;
                }
            }
            if (!data.dragging) return;
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        // Returns whether a drop handler took the release.
        static bool Release(PointerEventData data, GameObject over)
        {
            bool dropped = false;
            Notify(data.position, false);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress == clickHandler && data.eligibleForClick && clickHandler != null)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            else if (data.pointerDrag != null && data.dragging)
                dropped = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler) != null;
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.pointerDrag != null && data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
            HandlePointerExitAndEnter(data, null);
            s_PointerDown = false;
            return dropped;
        }

        // Unity's raycast cannot reach an object under a CanvasGroup that does not block raycasts.
        // The input module sends nothing while the scene's EventSystem is disabled.
        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            if (current == null && Object.FindObjectOfType<EventSystem>() != null) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Stand-in helper: a left click on an object, as Unity's input module sends it: pointer enter, pointer down up
        /// the hierarchy to the first handler, pointer up, then a click to the pressed handler, then pointer exit. The
        /// pointer sits at the object's screen position and the raycast result names the object. Returns false when the
        /// object is inactive, cannot be hit (a CanvasGroup does not block raycasts) or nothing up its hierarchy handles
        /// a press or a click.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            var data = Pointer;
            var position = ScreenPosition(go);
            Press(data, go, position);
            bool handled = data.pointerPress != null;
            Release(data, go);
            return handled;
        }

        /// <summary>Stand-in helper: a left click at a screen point on whatever the raycast finds topmost there.</summary>
        public static bool ClickAt(Vector2 screenPoint)
        {
            var go = Raycast(screenPoint);
            if (go == null) return false;
            var data = Pointer;
            Press(data, go, screenPoint);
            bool handled = data.pointerPress != null;
            Release(data, go);
            return handled;
        }

        /// <summary>
        /// Stand-in helper: drags one object onto another, as Unity's input module does: pointer down on the source
        /// (then initializePotentialDrag to its drag handler), a first move just past the drag threshold (where beginDrag
        /// comes, as with a real finger), then <paramref name="steps"/> moves on to the target's screen position, each
        /// sending a drag event (between, the object under the pointer is what the raycast finds there; at the end it
        /// is the target); on release pointer up, drop up the target's hierarchy, endDrag. With
        /// <paramref name="holdSeconds"/> above zero the pointer is held that long (frames run) before it moves, and one
        /// frame runs after each move, as a long press needs; then call it from outside a frame. Returns whether a drop
        /// handler took the drop.
        /// </summary>
        public static bool Drag(GameObject from, GameObject to, int steps = 5, float holdSeconds = 0f)
        {
            if (!Reachable(from) || to == null) return false;
            if (steps < 1) steps = 1;
            bool frames = holdSeconds > 0f;
            var data = Pointer;
            var start = ScreenPosition(from);
            Press(data, from, start);
            if (frames) Engine.RunSeconds(holdSeconds);
            var target = ScreenPosition(to);
            int threshold = current != null ? current.pixelDragThreshold : 10;
            float distance = (target - start).magnitude;
            if (distance > threshold + 1f)
            {
                var nudge = start + (target - start) * ((threshold + 1f) / distance);
                Move(data, Raycast(nudge), nudge, false);
                if (frames) Engine.Step();
                start = nudge;
            }
            for (int i = 1; i <= steps; i++)
            {
                bool last = i == steps;
                var position = start + (ScreenPosition(to) - start) * ((float)i / steps);
                Move(data, last ? to : Raycast(position), position, last);
                if (frames) Engine.Step();
            }
            return Release(data, to);
        }

        /// <summary>
        /// Stand-in helper: types into an InputField (on the object or up its hierarchy) as a user would: a click
        /// focuses it and selects its text, each character goes through validation and the character limit and fires
        /// onValueChanged, and with <paramref name="submit"/> the field is left, which fires onEndEdit. Returns false
        /// when there is no usable field.
        /// </summary>
        public static bool Type(GameObject go, string text, bool submit = true)
        {
            var field = go != null ? go.GetComponentInParent<InputField>() : null;
            if (field == null || !Reachable(go) || !field.IsActive() || !field.IsInteractable() || field.readOnly) return false;
            Click(field.gameObject);
            field.ActivateInputField();
            field.StandInType(text ?? "");
            if (submit)
            {
                field.DeactivateInputField();
                var es = current;
                if (es != null && es.currentSelectedGameObject == field.gameObject) es.SetSelectedGameObject(null);
            }
            return true;
        }

        /// <summary>
        /// Stand-in helper: picks an option of a Dropdown (on the object or up its hierarchy) as a user would: a click
        /// opens it, choosing the item sets the value (onValueChanged fires if it changed) and closes it.
        /// </summary>
        public static bool ChooseOption(GameObject go, int index)
        {
            var dropdown = go != null ? go.GetComponentInParent<Dropdown>() : null;
            if (dropdown == null || !dropdown.IsActive() || !dropdown.IsInteractable()) return false;
            if (index < 0 || index >= dropdown.options.Count) return false;
            Click(dropdown.gameObject);
            dropdown.value = index;
            dropdown.Hide();
            return true;
        }
    }
}
