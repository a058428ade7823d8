using UnityEngine;

namespace Client
{
    /// <summary>
    /// 帧率显示
    /// Counts frames on real time and shows the rate, refreshed every half second, in the top left
    /// corner while enabled.
    /// </summary>
    public class WFPS : MonoBehaviour
    {
        private const float UPDATE_INTERVAL = 0.5f;

        private float m_LastTime;
        private int m_Frames;
        private float m_Fps;

        private void OnEnable()
        {
            m_LastTime = Time.realtimeSinceStartup;
            m_Frames = 0;
        }

        private void Update()
        {
            m_Frames++;
            float now = Time.realtimeSinceStartup;
            if (now - m_LastTime >= UPDATE_INTERVAL)
            {
                m_Fps = m_Frames / (now - m_LastTime);
                m_Frames = 0;
                m_LastTime = now;
            }
        }

        private void OnGUI()
        {
            GUILayout.Label(StringUtils.LinkText("FPS: ", m_Fps.ToString("F1")));
        }
    }
}
