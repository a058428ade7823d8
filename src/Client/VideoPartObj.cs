using System;
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// One section in the video list: its name, a mask over the sections not playing, and a click
    /// that hands the section and its list index to the video panel.
    /// </summary>
    public class VideoPartObj : MonoBehaviour
    {
        public Text sectionName;
        public GameObject mask;
        public UIButtonExtension button;

        private Action<LessonSectionData, int> m_CallBack;
        private int m_Index;

        public LessonSectionData LessonSectionData { get; private set; }

        /// <summary>
        /// Called again when the list reuses the item, so the click is bound afresh each time.
        /// </summary>
        public void Init(LessonSectionData data, Action<LessonSectionData, int> callBack, int index)
        {
            LessonSectionData = data;
            m_CallBack = callBack;
            m_Index = index;
            sectionName.text = data.sectionName;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        public void SetMask(bool isMask)
        {
            mask.SetActive(isMask);
        }

        private void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack(LessonSectionData, m_Index);
            }
        }
    }
}
