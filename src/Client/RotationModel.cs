/*
 * Keeps a model rotated about an axis tilted 15 degrees from vertical and detects double clicks on
 * it. Awake builds the axis, and Start turns the model half a turn about it and registers the
 * double-click handler exactly once. OnPointerDown compares click times against Interval, and
 * while the left button is held Update raycasts the UI for an object named "bookerImage".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Client
{
    public class RotationModel : MonoBehaviour, IPointerDownHandler
    {
        float firstClicked = 0;
        float secondClicked = 0;
        /// <summary>
        /// Maximum gap in seconds between two pointer-downs for them to count as a double click.
        /// </summary>
        public float Interval = 0.5f;
        UnityEvent doubleClick = new UnityEvent();

        void Awake()
        {

            rotateAxis = Quaternion.AngleAxis(-15f, new Vector3(1f, 0f, 0f)) * Vector3.up;
        }
        public Camera Camera;
        Vector3 rotateAxis;
        float EPSILON = 0.01f;
        float currenMove;
        float endMove;
        UIMainHudWindow m_uIMainHudWindow;
        public void Init(UIMainHudWindow uIMainHudWindow)
        {
            m_uIMainHudWindow = uIMainHudWindow;
        }

        void Start()
        {
            transform.rotation = Quaternion.AngleAxis(180f, rotateAxis);

            // Removing before adding keeps a single registration even if Start logic runs again.
            doubleClick.RemoveListener(OnDoubuleClick);
            doubleClick.AddListener(OnDoubuleClick);
        }
        protected virtual void Update()
        {
            if (Input.GetMouseButton(0))
            {
                IsSelectModel();
            }
        }

        public void OnDoubuleClick()
        {
            if (m_uIMainHudWindow == null)
            {
                return;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            secondClicked = Time.realtimeSinceStartup;

            // firstClicked is not reset after a double click, so a third click still inside
            // Interval of the first also counts; clicks at 1.0, 1.3 and 1.45 fire twice.
            if (secondClicked - firstClicked < Interval)
                doubleClick.Invoke();
            else
                firstClicked = secondClicked;
        }
        /// <summary>
        /// Multiplying on the right applies the twist about rotateAxis in the model's local frame.
        /// </summary>
        protected virtual void Rotate(float twistDegrees)
        {
            transform.rotation *= Quaternion.AngleAxis(twistDegrees, rotateAxis);
        }


        bool IsSelectModel()
        {
            if (EventSystem.current == null)
            {
                return false;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            // A pointer id of -1 is the left mouse button in Unity's input module.
            eventData.pointerId = -1;
            eventData.position = Input.mousePosition;
            List<RaycastResult> raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            int target = raycastResults.FindIndex(item =>
            {
                return item.gameObject.name == "bookerImage";
            });
            if (target >= 0)
            {
                return true;
            }
            return false;
        }

    }
}
