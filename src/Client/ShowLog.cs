/*
 * Keeps a static buffer of recent log entries that LogManager forwards through a delegate
 * registered in Awake. A toggle at the screen's top-right opens a left-half panel that lists the
 * entries coloured by log type and scrolls when dragged. The sizes are public so DebugSetting can
 * lay out to match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    public class ShowLog : MonoBehaviour
    {
        /// <summary>
        /// Fixed at 1, so buttons are 100 by 70 and fonts are 14.
        /// </summary>
        public static float screenScale
        {
            get
            {
                return 1;
            }
        }

        public static int buttonWidth
        {
            get { return (int) (100 * screenScale); }
        }

        public static int buttonHeight
        {
            get { return (int) (70 * screenScale); }
        }

        public static int fontSize
        {
            get { return (int) (14 * screenScale); }
        }

        public static readonly int maxLogCount = 100;
        /// <summary>
        /// Static, so every instance shares one buffer, capped at maxLogCount.
        /// </summary>
        static List<LogManager.ConsoleLogData> logs = new List<LogManager.ConsoleLogData>();

        private bool m_IsShowLog = false;

        void Awake()
        {
            LogManager.SetAddLogInConsoleDelegate(AddLogInConsole);
        }

        public static void AddLogInConsole(LogManager.ConsoleLogData logData)
        {
            // Nothing is stored in non-debug builds.
            if (!Debug.isDebugBuild)
            {
                return;
            }

            // The oldest entry is dropped before adding, which keeps at most 100; the 101st log
            // removes the first.
            if (logs.Count >= maxLogCount)
            {
                logs.RemoveAt(0);
            }

            logs.Add(logData);
        }

        //清理日志记录
        void _ClearLogs()
        {
            logs.Clear();
        }

        Vector2 m_ScrollPosition = Vector2.zero;
        Vector2 oldMousePostion = Vector2.zero;

        void OnGUI()
        {
            GUI.skin.button.fontSize = fontSize;
            GUI.skin.label.fontSize = fontSize;

            GUILayout.BeginHorizontal();
            GUILayout.Space(Screen.width - buttonWidth);
            string showstr = "HideLog";
            if (!m_IsShowLog)
            {
                showstr = "ShowLog";
            }

            if (GUILayout.Button(showstr, GUILayout.Width(buttonWidth), GUILayout.Height(buttonHeight)))
            {
                m_IsShowLog = !m_IsShowLog;
            }

            GUILayout.EndHorizontal();
            if (m_IsShowLog)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Records the press point so the first drag frame measures from it rather than
                    // from an old position.
                    oldMousePostion = Input.mousePosition;
                }

                // An invisible repeat button over the panel returns true on every frame it is
                // held, and that drives the drag scrolling.
                if (GUI.RepeatButton(new Rect(0, buttonHeight, Screen.width * 0.5f, Screen.height - buttonHeight - 50),
                    string.Empty))
                {
                    Vector2 offset = oldMousePostion - (Vector2) Input.mousePosition;
                    m_ScrollPosition.x += offset.x;
                    // Input.mousePosition grows upward while GUI y grows downward, hence the
                    // opposite signs. Moving the pointer up 30 pixels gives an offset.y of -30,
                    // which scrolls down 30.
                    m_ScrollPosition.y -= offset.y;

                    oldMousePostion = Input.mousePosition;
                }

                //清除
                if (GUI.Button(new Rect(0, 0, buttonWidth, buttonHeight), "Clear"))
                {
                    _ClearLogs();
                }

                //关闭
                if (GUI.Button(
                    new Rect(Screen.width * 0.5f - buttonHeight - 10, 0, buttonHeight, buttonHeight),
                    "X"))
                {
                    m_IsShowLog = false;
                }

                m_ScrollPosition = GUILayout.BeginScrollView(m_ScrollPosition, GUILayout.Width(Screen.width * 0.5f),
                    GUILayout.Height(Screen.height - buttonHeight - 50));
                //显示日志记录
                for (int i = 0; i < logs.Count; i++)
                {
                    // GUI.color is set before each label and stays in force after it. Assert,
                    // error and exception entries are red, warnings yellow and plain logs green.
                    if (LogType.Assert.Equals(logs[i].type))
                    {
                        GUI.color = Color.red;
                    }

                    if (LogType.Error.Equals(logs[i].type))
                    {
                        GUI.color = Color.red;
                    }

                    if (LogType.Warning.Equals(logs[i].type))
                    {
                        GUI.color = Color.yellow;
                    }

                    if (LogType.Log.Equals(logs[i].type))
                    {
                        GUI.color = Color.green;
                    }

                    if (LogType.Exception.Equals(logs[i].type))
                    {
                        GUI.color = Color.red;
                    }

                    GUILayout.Label(logs[i].log.ToString());
                }

                GUILayout.EndScrollView();
            }
        }
    }
}
