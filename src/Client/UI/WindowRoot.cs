using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.UI
{
    /// <summary>
    /// The root canvas of all windows, on the scene's "UIWindowRoot" object. Windows are its
    /// children; windowTop is the layer above them (toasts, dialog boxes, the net loader).
    /// </summary>
    public class WindowRoot : MonoBehaviour
    {
        public static WindowRoot s_Current;

        public Canvas canvas;

        public Transform windowTop;

        /// <summary>
        /// The owners that have turned input off; it is on again when the last one lets go.
        /// </summary>
        private static HashSet<object> s_EventSystemLocks = new HashSet<object>();

        /// <summary>
        /// A disabled EventSystem is no longer EventSystem.current, so the one turned off is
        /// kept to turn it on again.
        /// </summary>
        private static EventSystem s_EventSystem;

        void Awake()
        {
            s_Current = this;
            if (canvas == null)
            {
                canvas = GetComponent<Canvas>();
            }
        }

        void OnDestroy()
        {
            if (s_Current == this)
            {
                s_Current = null;
            }
        }

        /// <summary>
        /// Keeps the root, and the windows on it, across scene loads, and puts the top layer
        /// above the windows (made here when the scene has none).
        /// </summary>
        public void InitRoot()
        {
            DontDestroyOnLoad(gameObject);
            if (windowTop == null)
            {
                GameObject top = new GameObject("WindowTop", typeof(RectTransform));
                RectTransform rect = top.GetComponent<RectTransform>();
                rect.SetParent(transform, false);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                windowTop = rect;
            }
            windowTop.SetAsLastSibling();
        }

        /// <summary>
        /// Turns input off for an owner, or back on; the EventSystem is enabled only while no
        /// owner holds it off.
        /// </summary>
        public static void SetEventSystemEnabled(object owner, bool enabled)
        {
            if (enabled)
            {
                s_EventSystemLocks.Remove(owner);
            }
            else
            {
                s_EventSystemLocks.Add(owner);
            }
            if (EventSystem.current != null)
            {
                s_EventSystem = EventSystem.current;
            }
            if (s_EventSystem != null)
            {
                s_EventSystem.enabled = s_EventSystemLocks.Count == 0;
            }
        }
    }
}
