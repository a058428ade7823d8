/*
 * One row of the course list in the classroom works panel, showing the stage and course name, with
 * a checkmark and highlighted text when selected. SetItemData binds the row to an index in the
 * panel's shared course list. Clicking the label reports that index back to the panel, which then
 * restyles the rows.
 */
using Client.Framework;
using Client.UI;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Renderer = UnityEngine.Renderer;
using DG.Tweening;
namespace Client
{
    public class DIYCourseTitleItem : WObject
    {
        UIButtonExtension uibuttonextension_Title;
        Image image_arrow;
        Text text_TitleText;
        List<CourseStruct> m_listData;
        int m_index;
        LoopListView2 m_ListView;
        /// <summary>
        /// Text tints for the selected and unselected states, built from 0-255 channel values
        /// divided by 255.
        /// </summary>
        Color selectColor = new Color(59 / 255f, 185 / 255f, 248 / 255f);
        Color unSelectColor = new Color(83 / 255f, 113 / 255f, 140 / 255f);
        DIYClassinWorksPanel mParent;
        /// <summary>
        /// Exposes the bound index so the panel can find which created row matches the clicked
        /// course.
        /// </summary>
        public int TreeItemIndex
        {
            get { return m_index; }
        }
        void OnButtonClicked()
        {
            if (mParent != null)
            {
                mParent.OnCourseClick(m_index);
            }
        }
        protected override void Init()
        {
            base.Init();
            text_TitleText = transform.Find("Toggle/Label").GetComponent<Text>();
            image_arrow = transform.Find("Toggle/Checkmark").GetComponent<Image>();
            uibuttonextension_Title = transform.Find("Toggle/Label").GetComponent<UIButtonExtension>();
            uibuttonextension_Title.onClick.RemoveAllListeners();
            uibuttonextension_Title.onClick.AddListener(OnButtonClicked);
        }

        public void SetItemData(DIYClassinWorksPanel parent, List<CourseStruct> listData, int index)
        {
            mParent = parent;
            m_listData = listData;
            m_index = index;
            // A null list leaves the row's text and state as before, though m_index is still
            // updated.
            if (m_listData == null)
                return;
            UpdateUI();
        }
        public void UpdateUI()
        {
            // Reads isSelect from the shared record, so a row created after a selection change
            // still shows the correct state.
            text_TitleText.text = m_listData[m_index].stage + " " + m_listData[m_index].courseName;
            SetSelect(m_listData[m_index].isSelect);
        }
        public void SetSelect(bool isSelect)
        {
            image_arrow.gameObject.SetActive(isSelect);
            text_TitleText.color = isSelect ? selectColor : unSelectColor;
        }
    }
}
