using Client.Messaging.Bus;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// A MonoBehaviour singleton. The first use makes a GameObject named after T for it, unless
    /// one has woken up already; the instance lives across scene loads and runs Init on Awake.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
    {
        private static T s_Instance;

        private Transform m_CachedTransform;
        private GameObject m_CachedGameObject;

        public static T Singleton
        {
            get
            {
                if (s_Instance == null)
                {
                    // AddComponent runs Awake at once, which sets the instance and runs Init.
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_Instance;
            }
        }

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

        void Awake()
        {
            s_Instance = (T)this;
            DontDestroyOnLoad(cachedGameObject);
            Init();
        }

        protected virtual void Init()
        {
        }

        protected void AddMessage<K>(string messageKey, K message)
        {
            MessageBusManager.AddMessage<K>(messageKey, message);
        }
    }
}
