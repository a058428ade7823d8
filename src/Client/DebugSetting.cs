/*
 * Draws an IMGUI toggle near the top-right corner and, while open, a full-width window of debug
 * controls in four sections inside one scroll view. Each control either flips a private bool that
 * also picks its button label, or writes straight to a Unity or game setting. OnGUI rebuilds the
 * whole panel from these fields on every GUI event, so the fields are the only state kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Client;
using Client.Framework;
using Client.Game;
using Client.Game.Code;
using Client.Messaging.Bus;
using Client.UI;
using Spine.Unity;
using UnityEngine;

namespace Client
{
    public class DebugSetting : MonoBehaviour
    {
        /// <summary>
        /// Looked up by name the first time a UI or animation button is pressed, and looked up
        /// again only while still null, for example when the object did not exist yet.
        /// </summary>
        private GameObject m_uiRoot;
        private bool m_IsShowWindow = false;

        private bool m_IsDebugLog = true;
        private bool m_IsShowUI = true;
        private bool m_AnimationShow = true;
        private Vector2 m_scroll = Vector2.zero;
        private float m_TimeScale = 1.0f;
        /// <summary>
        /// Next fixed speed offered by the X button; it cycles 2, 3, 4 and then back to 2.
        /// </summary>
        private int m_Multiple = 2;

        /// <summary>
        /// Copied from ShowLog so both panels share one scale. Width, button width and button
        /// height are refreshed in every OnGUI, while fontSize keeps the value read at class
        /// initialisation.
        /// </summary>
        public static int windowWidth = Screen.width;
        public static int fontSize = ShowLog.fontSize;
        public static int buttonWidth = ShowLog.buttonWidth;
        public static int buttonHeight = ShowLog.buttonHeight;

        void OnGUI()
        {
            windowWidth = Screen.width;
            buttonWidth = ShowLog.buttonWidth;
            buttonHeight = ShowLog.buttonHeight;
            GUI.skin.button.fontSize = fontSize;
            GUI.skin.label.fontSize = fontSize;
            GUI.skin.window.fontSize = fontSize;
            GUI.skin.textField.fontSize = fontSize;

            GUILayout.BeginHorizontal();
            // Pushes the toggle left by two button widths plus 5 pixels, which leaves room for
            // ShowLog's toggle at the far right. For example, on a 1920-wide screen with 100-wide
            // buttons the space is 1715.
            GUILayout.Space(Screen.width - buttonWidth * 2 - 5);

            string showstr = "CloseSetting";
            if (!m_IsShowWindow)
            {
                showstr = "OpenSetting";
            }

            if (GUILayout.Button(showstr, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                m_IsShowWindow = !m_IsShowWindow;
                // The event system is passed false while the window is open and true again once it
                // is closed.
                WindowRoot.SetEventSystemEnabled(this, !m_IsShowWindow);
            }

            GUILayout.EndHorizontal();

            if (m_IsShowWindow)
            {
                GUI.backgroundColor = Color.black;
                // windowWidth equals Screen.width here, so x is 0 and the window spans the screen
                // below the toggle. With a 1080-high screen and 70-high buttons the window is 940
                // tall.
                GUILayout.Window(1, new Rect((Screen.width - windowWidth) * 0.5f, buttonHeight, windowWidth,
                    Screen.height - buttonHeight * 2), Show, "DebugSetting");
            }
        }

        private void Show(int wid)
        {
            // The scroll position is kept in a field because IMGUI holds no layout state between
            // calls.
            m_scroll = GUILayout.BeginScrollView(m_scroll);
            ShowSetting(wid);
            ShowLogicSetting(wid);
            ShowOtherSetting(wid);
            ShowTimeScale();
            GUILayout.EndScrollView();
        }

        private void ShowLogicSetting(int wid)
        {
            GUILayout.Label("LogicSettings:");
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("SystemInfo", GUILayout.Height(buttonHeight)))
            {
                ShowSystemInfo();
            }

            GUILayout.EndHorizontal();
        }


        private void ShowOtherSetting(int wid)
        {
            GUILayout.Label("LogicSettings:");
            GUILayout.BeginHorizontal();
            string showstr = "HideUI";
            if (!m_IsShowUI)
            {
                showstr = "ShowUI";
            }

            if (GUILayout.Button(showstr, GUILayout.Height(buttonHeight)))
            {
                m_IsShowUI = !m_IsShowUI;
                if (m_uiRoot == null)
                {
                    m_uiRoot = GameObject.Find("UIWindowRoot");
                }

                if (m_uiRoot != null)
                {
                    m_uiRoot.SetActive(m_IsShowUI);
                }
            }

            showstr = "HideUIAnimation";
            if (!m_AnimationShow)
            {
                showstr = "ShowUIAnimation";
            }

            if (GUILayout.Button(showstr, GUILayout.Height(buttonHeight)))
            {
                m_AnimationShow = !m_AnimationShow;
                if (m_uiRoot == null)
                {
                    m_uiRoot = GameObject.Find("UIWindowRoot");
                }

                if (m_uiRoot != null)
                {
                    // Only SkeletonGraphics under the UI root at the moment of the press are
                    // switched; ones created later keep their own enabled state.
                    SkeletonGraphic[] sks = m_uiRoot.GetComponentsInChildren<SkeletonGraphic>();
                    if (sks != null)
                    {
                        for (int i = 0; i < sks.Length; i++)
                            sks[i].enabled = m_AnimationShow;
                    }
                }
            }

            showstr = "ClearRecord";
            if (GUILayout.Button(showstr, GUILayout.Height(buttonHeight)))
            {
                 // Erases every stored PlayerPrefs key of the application.
                 PlayerPrefs.DeleteAll();
            }



            GUILayout.EndHorizontal();
        }
        

        private void ShowSetting(int wid)
        {
            GUILayout.Label("Settings:");
            GUILayout.BeginHorizontal();
            string showstr = "UnLimitFrame";
            // The label and the action both test against 45. Any other rate, including the
            // default, counts as unlimited, so the press sets 45; at 45 the press sets -1, Unity's
            // platform default.
            if (Application.targetFrameRate != 45)
            {
                showstr = "LimitFrame";
            }

            if (GUILayout.Button(showstr, GUILayout.Height(buttonHeight)))
            {
                if (Application.targetFrameRate != 45)
                {
                    Application.targetFrameRate = 45;
                }
                else
                {
                    Application.targetFrameRate = -1;
                }
            }

            showstr = "CloseLog";
            if (!m_IsDebugLog)
            {
                showstr = "OpenLog";
            }

            if (GUILayout.Button(showstr, GUILayout.Height(buttonHeight)))
            {
                m_IsDebugLog = !m_IsDebugLog;
                // Sends the choice to the LogManager singleton. The local bool starts true and is
                // never read back from LogManager, so the label reflects only presses made here.
                LogManager.Singleton.m_IsShowLog = m_IsDebugLog;
            }

            if (GUILayout.Button("FillCode", GUILayout.Height(buttonHeight)))
            {
                QuickCreateCmd();
            }
            GUILayout.EndHorizontal();
        }
        
        /// <summary>
        /// Reads the expected answer for the current section and level, parses its JSON into
        /// command records and posts them on the message bus as coding_initcmd. When there is no
        /// level data, nothing is sent.
        /// </summary>
        public void QuickCreateCmd()
        {
            var levelData = GameData.mapData.GetLevelData(MapMgr.Singleton.section, MapMgr.Singleton.level);
            if (levelData == null)
            {
                return;
            }

            List<CmdSerializeData> codeIni = null;
            MJson.ParseArray(UJson.ToObject(levelData.Rightanswer), ref codeIni);
            MessageBusManager.AddMessage("coding_initcmd", codeIni);
        }

        void ShowContent(ref string target, string text)
        {
            GUILayout.Label(text, GUILayout.Width(text.Length * fontSize));
            target = GUILayout.TextField(target, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight));
        }

        private void ShowTimeScale()
        {
            GUILayout.Label("TimeSacle:");
            GUILayout.BeginHorizontal();
            //随时修改时间，当前时间
            m_TimeScale = Time.timeScale;
            m_TimeScale = GUILayout.HorizontalSlider(m_TimeScale, 0.0f, 4.0f);

            GUILayout.Label(m_TimeScale.ToString(), GUILayout.Width(buttonWidth));

            // Written back on every GUI call, so the slider value replaces any change made between
            // calls.
            Time.timeScale = m_TimeScale;

            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("X" + m_Multiple, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                // Applies the shown multiple, then advances the label: the first press gives 2x
                // and shows X3, then 3x and 4x, and after 4 the label returns to X2.
                Time.timeScale = m_TimeScale = m_Multiple;
                m_Multiple++;
                if (m_Multiple > 4)
                    m_Multiple = 2;
            }

            if (GUILayout.Button("Max", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                Time.timeScale = m_TimeScale = 4.0f;
            }

            if (GUILayout.Button("Pause", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                Time.timeScale = m_TimeScale = 0.0f;
            }

            if (GUILayout.Button("Reset", GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                Time.timeScale = m_TimeScale = 1.0f;
            }

            GUILayout.EndHorizontal();
        }

        private void ShowSystemInfo()
        {
            //获取所有属性名称  
            SystemInfo systemInfo = new SystemInfo();

            Type type = systemInfo.GetType();

            StringBuilder stringBuilder = new StringBuilder();
            // Collects the public static properties of Unity's SystemInfo; the instance passed to
            // GetValue is ignored for static properties.
            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
            stringBuilder.Append("\n==========================SystemInfo==========================\n");
            for (int i = 0, count = propertyInfos.Length; i < count; i++)
            {
                object value = propertyInfos[i].GetValue(systemInfo, null);

                stringBuilder.Append(propertyInfos[i].Name);
                stringBuilder.Append("----------");
                stringBuilder.Append(value.ToString());
                stringBuilder.Append("\n");
            }

            stringBuilder.Append("==============================================================");
            // The dump is written to the log, so it shows in ShowLog's panel in debug builds.
            LogManager.Log(stringBuilder.ToString());
        }

        //判断是否按下回车键
        private bool IsEnterKey()
        {
            return Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return ||
                   Event.current.character == '\n';
        }
    }
}
