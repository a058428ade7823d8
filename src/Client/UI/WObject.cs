using Client.Messaging;
using Client.Messaging.Bus;
using Client.Messaging.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Client.UI
{
    /// <summary>
    /// Base of every UI script: cached transform and object, one-time Init, message bus helpers,
    /// click and event-trigger listeners, and the web page opener.
    /// </summary>
    public class WObject : MonoBehaviour
    {
        private Transform m_CachedTransform;
        private GameObject m_CachedGameObject;
        private bool m_IsStart;

        public Transform cachedTransform
        {
            get
            {
                if (m_CachedTransform == null)
                {
                    m_CachedTransform = transform;
                }
                return m_CachedTransform;
            }
        }

        public GameObject cachedGameObject
        {
            get
            {
                if (m_CachedGameObject == null)
                {
                    m_CachedGameObject = gameObject;
                }
                return m_CachedGameObject;
            }
        }

        public bool activeInHierarchy
        {
            get { return cachedGameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Gets the script on the object, adding it when missing, and runs its Init at once so
        /// the caller can fill it straight away.
        /// </summary>
        public static T Create<T>(GameObject go) where T : WObject
        {
            T obj = go.GetComponent<T>();
            if (obj == null)
            {
                obj = go.AddComponent<T>();
            }
            if (!obj.IsStart())
            {
                obj.Init();
            }
            return obj;
        }

        /// <summary>
        /// Instantiates the prefab at a Resources path under the parent and returns its script,
        /// or null when the prefab is missing.
        /// </summary>
        public static T Create<T>(string prefabPath, Transform parent) where T : WObject
        {
            GameObject prefab = Resources.Load<GameObject>(prefabPath);
            if (prefab == null)
            {
                return null;
            }
            GameObject go = Instantiate(prefab, parent, false);
            go.name = prefab.name;
            return Create<T>(go);
        }

        /// <summary>
        /// Init runs once, when the object wakes up; code that fills an object that has not
        /// woken yet (an inactive one) runs it first.
        /// </summary>
        void Awake()
        {
            if (!IsStart())
            {
                Init();
            }
        }

        /// <summary>
        /// Overrides call base.Init() first; it marks the object as started.
        /// </summary>
        protected virtual void Init()
        {
            m_IsStart = true;
        }

        public bool IsStart()
        {
            return m_IsStart;
        }

        public virtual void Show()
        {
            SetActive(true);
        }

        public virtual void Hide()
        {
            SetActive(false);
        }

        public void SetActive(bool active)
        {
            cachedGameObject.SetActive(active);
        }

        protected virtual void OnDestroy()
        {
        }

        #region Message

        /// <summary>
        /// Subscribes this object to a key. The returned item is shared by every key of the
        /// same message type, so one handler on it receives all of them.
        /// </summary>
        protected SubscriberItem<T> Subcribe<T>(string messageKey)
        {
            MessageBusSubscriber subscriber = cachedGameObject.CreateSubscriber();
            subscriber.Subcribe<T>(messageKey);
            return subscriber.GetSubscriberItem<T>();
        }

        protected void Subcribe<T>(string messageKey, SubscriberItem<T>.MessageReceivedEventHandler handler)
        {
            Subcribe<T>(messageKey).OnMessagesReceived += handler;
        }

        protected void Unsubscribe<T>(string messageKey)
        {
            MessageBusSubscriber subscriber = cachedGameObject.GetSubscriber();
            if (subscriber != null)
            {
                subscriber.Unsubscribe<T>(messageKey);
            }
        }

        protected void AddMessage<T>(string messageKey, T message)
        {
            MessageBusManager.AddMessage<T>(messageKey, message);
        }

        #endregion

        #region Listener

        /// <summary>
        /// Adds a click handler to a button, or to an Image or Text, which then gets a
        /// UIButtonExtension to take the click.
        /// </summary>
        protected void AddUIClickListener(Component target, UnityAction action)
        {
            UIButtonExtension button = target.GetComponent<UIButtonExtension>();
            if (button == null)
            {
                button = target.gameObject.AddComponent<UIButtonExtension>();
            }
            button.onClick.AddListener(action);
        }

        protected void RemoveUIClickListener(Component target, UnityAction action)
        {
            UIButtonExtension button = target.GetComponent<UIButtonExtension>();
            if (button != null)
            {
                button.onClick.RemoveListener(action);
            }
        }

        /// <summary>
        /// Calls the action for one event type on the object, through its EventTrigger.
        /// </summary>
        protected void ListenerEvent(GameObject go, EventTriggerType eventType, UnityAction<BaseEventData> action)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = go.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventType;
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }

        #endregion

        #region H5

        /// <summary>
        /// Opens a web page in the PC web window; the param carries the url and its options.
        /// </summary>
        protected void OpenH5Page(WebUrlParam param)
        {
            ExecuteH5Page(param);
        }

        protected void ExecuteH5Page(WebUrlParam param)
        {
            UIManager.ShowWindow(UIWindowType.UI_WEB_PC_MAC_IDE_PANEL, param);
        }

        #endregion
    }
}
