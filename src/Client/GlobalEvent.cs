using System;
using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// 全局事件
    /// </summary>
    public static class GlobalEvent
    {
        /// <summary>
        /// A list of listeners; a listener added with once set is dropped after its first call.
        /// </summary>
        public class EventHandler
        {
            private List<KeyValuePair<Action, bool>> m_Listeners = new List<KeyValuePair<Action, bool>>();

            public void AddListener(Action listener, bool once)
            {
                m_Listeners.Add(new KeyValuePair<Action, bool>(listener, once));
            }

            public void RemoveListener(Action listener)
            {
                m_Listeners.RemoveAll(item => item.Key == listener);
            }

            /// <summary>
            /// Calls the listeners in the order they were added.
            /// </summary>
            public void Invoke()
            {
                KeyValuePair<Action, bool>[] listeners = m_Listeners.ToArray();
                m_Listeners.RemoveAll(item => item.Value);
                for (int i = 0; i < listeners.Length; i++)
                {
                    listeners[i].Key();
                }
            }
        }

        /// <summary>
        /// 从原生或H5页面返回游戏
        /// </summary>
        public static readonly EventHandler OnBackToUnityEvent = new EventHandler();
    }
}
