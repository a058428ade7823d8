/*
 * Base panel bound to one data item of type T: it fetches its button on init and calls the
 * subclass hook each time new data is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

namespace Client
{
    public abstract class Content<T> : WPanel
    {
        private UIButtonExtension m_Button;
        protected T m_Data;
        public UIButtonExtension button { get { return m_Button; } }

        public T data { get { return m_Data; } }

        public abstract void OnSetContent(T data);

        protected override void Init()
        {
            base.Init();
            // GetComponent returns null when the object has no UIButtonExtension, so button can be
            // null.
            m_Button = GetComponent<UIButtonExtension>();
        }

        /// <summary>
        /// Runs Init lazily if the panel has not started yet. It then stores the data before
        /// calling OnSetContent, so the hook can already read data.
        /// </summary>
        public void SetContent(T data)
        {
            if (!IsStart())
                Init();
            m_Data = data;
            OnSetContent(data);
        }
    }
}
