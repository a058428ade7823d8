/*
 * Adds the log viewer, the settings panel and WFPS to its own object on wake, then switches all
 * three together. Ctrl+Q flips a remembered state, and SetDebugActive applies it to each component
 * it finds.
 */
using Client.UI;
using UnityEngine;

namespace Client
{
    public class ClientDebug : MonoBehaviour
    {
        private bool m_DebugDisplayState;

        void Awake()
        {
            gameObject.AddComponent<ShowLog>();
            gameObject.AddComponent<DebugSetting>();
            gameObject.AddComponent<WFPS>();
            // The state starts from the build type. In a non-debug build it starts false, so the
            // first Ctrl+Q flips it to true, which SetDebugActive refuses, and only the second
            // press disables the components.
            m_DebugDisplayState = Debug.isDebugBuild;
            SetDebugActive(true);
        }

        void Update()
        {
        }

        void OnGUI()
        {
            if (Event.current.rawType == EventType.KeyDown)
            {
                QuickKey(Event.current);
            }
        }

        //快捷键
        void QuickKey(Event ev)
        {
            RuntimePlatform platform = Application.platform;
            if (((platform == RuntimePlatform.OSXEditor) || (platform == RuntimePlatform.OSXPlayer)
                ? ((ev.modifiers & EventModifiers.Control) != 0)
                : ((ev.modifiers & EventModifiers.Control) != 0))
                && (ev.keyCode == KeyCode.Q))
            {
                m_DebugDisplayState = !m_DebugDisplayState;
                SetDebugActive(m_DebugDisplayState);
            }
        }

        void SetDebugActive(bool bActive)
        {
            // Outside debug builds only disabling is carried out; a request to enable returns
            // before any component is touched.
            if (!Debug.isDebugBuild && bActive)
                return;


            DebugSetting debugSetting = gameObject.GetComponent<DebugSetting>();
            ShowLog showlog = gameObject.GetComponent<ShowLog>();
            WFPS wfps = gameObject.GetComponent<WFPS>();
            if (debugSetting != null)
            {
                debugSetting.enabled = bActive;
            }

            if (showlog != null)
            {
                showlog.enabled = bActive;
            }

            if (wfps != null)
            {
                wfps.enabled = bActive;
            }
        }
    }
}
