using System.Collections.Generic;
using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// Opens windows by prefab path, one instance per path, under WindowRoot.s_Current. The
    /// shown windows form a stack: the last shown is on top and gets Esc; hiding one leaves the
    /// one below on top.
    /// </summary>
    public class UIManager : TSingleton<UIManager>
    {
        private Dictionary<string, WWindow> m_Windows = new Dictionary<string, WWindow>();

        /// <summary>
        /// The shown windows, bottom first.
        /// </summary>
        private List<WWindow> m_WindowStack = new List<WWindow>();

        private UIManager()
        {
        }

        public void Init()
        {
            m_Windows.Clear();
            m_WindowStack.Clear();
        }

        #region Static

        public static void ShowWindow(string path)
        {
            Singleton.ShowWindow<WWindow>(path, null);
        }

        public static void ShowWindow(string path, object param)
        {
            Singleton.ShowWindow<WWindow>(path, param);
        }

        /// <summary>
        /// Hides the window at the path; a window that is missing or already hidden is left
        /// alone.
        /// </summary>
        public static void HideWindow(string path)
        {
            WWindow window = Singleton.GetWindow(path);
            if (window != null && window.cachedGameObject.activeSelf)
            {
                window.Hide();
            }
        }

        /// <summary>
        /// Moves the window into the top layer, above every other window.
        /// </summary>
        public static void FocusToWindowTop(WWindow window)
        {
            window.cachedTransform.SetParent(WindowRoot.s_Current.windowTop, false);
            window.cachedTransform.SetAsLastSibling();
        }

        #endregion

        /// <summary>
        /// Shows the window at the path with the param, creating it on first use.
        /// </summary>
        public T ShowWindow<T>(string path, object param = null) where T : WWindow
        {
            WWindow window = GetWindow(path);
            if (window == null)
            {
                window = AddWindow(path, false);
            }
            T result = window as T;
            if (result == null)
            {
                if (window != null)
                {
                    Debug.LogError("UIManager: the window at " + path + " is no " + typeof(T).Name);
                }
                return null;
            }
            result.Show(param);
            return result;
        }

        public WWindow GetWindow(string path)
        {
            WWindow window;
            if (!m_Windows.TryGetValue(path, out window))
            {
                return null;
            }
            if (window == null)
            {
                m_Windows.Remove(path);
                return null;
            }
            return window;
        }

        public bool GetWindowActive(string path)
        {
            WWindow window = GetWindow(path);
            return window != null && window.activeInHierarchy;
        }

        /// <summary>
        /// Creates the window from its prefab (or returns the one already made for the path),
        /// named after the prefab file. It is shown only when show is true.
        /// </summary>
        public WWindow AddWindow(string path, bool show)
        {
            WWindow window = GetWindow(path);
            if (window == null)
            {
                GameObject prefab = Resources.Load<GameObject>(path);
                if (prefab == null)
                {
                    Debug.LogError("UIManager: no window prefab at " + path);
                    return null;
                }
                Transform parent = WindowRoot.s_Current != null ? WindowRoot.s_Current.transform : null;
                GameObject go = Object.Instantiate(prefab, parent, false);
                go.name = path.Substring(path.LastIndexOf('/') + 1);
                window = go.GetComponent<WWindow>();
                if (window == null)
                {
                    Debug.LogError("UIManager: the prefab at " + path + " has no window");
                    Object.Destroy(go);
                    return null;
                }
                m_Windows[path] = window;
                if (!show)
                {
                    window.Display(false);
                }
            }
            if (show)
            {
                window.Show();
            }
            return window;
        }

        /// <summary>
        /// Destroys the window at the path; the next ShowWindow makes a new one.
        /// </summary>
        public void DeleteWindow(string path)
        {
            WWindow window = GetWindow(path);
            if (window == null)
            {
                return;
            }
            m_Windows.Remove(path);
            m_WindowStack.Remove(window);
            Object.Destroy(window.cachedGameObject);
        }

        /// <summary>
        /// Destroys the windows of the scene being left. The window on top stays: it is the
        /// loading window that asks for this while it covers the screen.
        /// </summary>
        public void CleanCurSceneWindow()
        {
            WWindow top = GetTopWindow();
            foreach (KeyValuePair<string, WWindow> pair in new List<KeyValuePair<string, WWindow>>(m_Windows))
            {
                if (pair.Value == top)
                {
                    continue;
                }
                m_Windows.Remove(pair.Key);
                if (pair.Value != null)
                {
                    Object.Destroy(pair.Value.cachedGameObject);
                }
            }
            m_WindowStack.RemoveAll(window => window != top);
        }

        /// <summary>
        /// Esc goes to the window on top.
        /// </summary>
        public void OnEscPress()
        {
            WWindow top = GetTopWindow();
            if (top != null)
            {
                top.OnEscPress();
            }
        }

        /// <summary>
        /// Puts a window that is being shown on top of the stack and draws it above the other
        /// windows of its layer (the top layer stays above them all).
        /// </summary>
        internal void OnWindowShow(WWindow window)
        {
            m_WindowStack.Remove(window);
            m_WindowStack.Add(window);
            window.cachedTransform.SetAsLastSibling();
            WindowRoot root = WindowRoot.s_Current;
            if (root != null && root.windowTop != null && root.windowTop.parent == window.cachedTransform.parent)
            {
                root.windowTop.SetAsLastSibling();
            }
        }

        internal void OnWindowHide(WWindow window)
        {
            m_WindowStack.Remove(window);
        }

        private WWindow GetTopWindow()
        {
            for (int i = m_WindowStack.Count - 1; i >= 0; i--)
            {
                WWindow window = m_WindowStack[i];
                if (window != null && window.activeInHierarchy)
                {
                    return window;
                }
            }
            return null;
        }
    }
}
