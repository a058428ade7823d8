/*
 * Title row for one lesson in a list. It shows the lesson name, a selected look, and one star slot
 * per non-challenge section, lit for the sections listed as starred. SetItemData binds the parent
 * panel, the shared lesson list and this row's index, and a click reports that index back through
 * the parent's OnLessonClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using Client.Framework;
using Client.UI;

namespace Client
{
    public class DIYLessonTitleItem : WObject
    {
        UIButtonExtension uibuttonextension_Title;
        Image image_bg;
        Text text_TitleText;
        public List<GameObject> StarBGList;
        public List<GameObject> FinishStarList;

        List<LessonStruct> m_listData;
        private Color selectColor = new Color(59.0f / 255.0f, 185.0f / 255.0f, 248.0f / 255.0f);
        private Color unSelectColor = new Color(83.0f / 255.0f, 113.0f / 255.0f, 140.0f / 255.0f);

        private int m_index;
        private LoopListView2 m_ListView;

        private DIYClassinWorksPanel mParent;
        /// <summary>
        /// Index of this row's lesson in the bound list.
        /// </summary>
        public int TreeItemIndex
        {
            get
            {
                return m_index;
            }
        }
        protected override void Init()
        {
            base.Init();

            text_TitleText = transform.Find("Toggle/Label").GetComponent<Text>();
            image_bg = transform.Find("Toggle/Checkmark").GetComponent<Image>();

            uibuttonextension_Title = transform.Find("Toggle/ButtonEx").GetComponent<UIButtonExtension>();
            uibuttonextension_Title.onClick.RemoveAllListeners();
            uibuttonextension_Title.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            if (mParent != null)
            {
                mParent.OnLessonClick(m_index);
            }
        }
        public void SetItemData(DIYClassinWorksPanel parent, List<LessonStruct> listData, int index)
        {
            mParent = parent;
            m_listData = listData;
            m_index = index;
            // A null list keeps the binding but skips drawing.
            if (m_listData == null)
            {
                return;
            }
            UpdateUI();
        }

        public void UpdateUI()
        {
            // All stars are hidden first so that a reused row keeps none from an earlier lesson;
            // star slots beyond the section count stay hidden.
            for (int i = 0; i < StarBGList.Count; i++)
            {
                StarBGList[i].SetActive(false);
            }
            for (int i = 0; i < FinishStarList.Count; i++)
            {
                FinishStarList[i].SetActive(false);
            }
            LessonStruct data = m_listData[m_index];
            for (int i = 0; i < data.sections.Count && i < StarBGList.Count; i++)
            {
                StarBGList[i].SetActive(data.sections[i].isChallenge == 0);
            }
            if (!string.IsNullOrEmpty(data.starSectionNumList))
            {
                // The list holds 1-based section numbers separated by commas, and each becomes a
                // 0-based index clamped into the section range. For example, "1,3" lights slots 0
                // and 2, and "9" with 4 sections lights slot 3. With no sections the clamp gives
                // -1, which the guard skips; text that is not a number makes Convert.ToInt32
                // throw.
                string[] secNumList = data.starSectionNumList.Split(new char[] { ',' });
                foreach (var strSecNum in secNumList)
                {
                    int secNum = Mathf.Clamp(Convert.ToInt32(strSecNum) - 1, 0, data.sections.Count - 1);
                    if (secNum < 0 || secNum >= data.sections.Count || secNum >= FinishStarList.Count)
                    {
                        continue;
                    }
                    FinishStarList[secNum].SetActive(data.sections[secNum].isChallenge == 0);
                }
            }

            text_TitleText.text = m_listData[m_index].lessonName;
            SetSelect(m_listData[m_index].isSelect);
        }

        /// <summary>
        /// Selection shows the checkmark image and switches the label colour.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            image_bg.gameObject.SetActive(isSelect);
            text_TitleText.color = isSelect ? selectColor : unSelectColor;
        }
    }
}
