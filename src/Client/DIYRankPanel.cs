/*
 * Shows a scrolling ranked list of works passed in as a WorkTypeData parameter. Init binds the
 * scroll view to OnGetItemByIndex as its item factory and wires the close button to Hide. OnShow
 * takes the work list from the parameter and sets the row count. The list view then pulls each
 * visible row through OnGetItemByIndex, which wraps a pooled row in a WCWorksRankItem and fills it
 * with the work and its position.
 */
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using Client.UI;
using System.Collections.Generic;
using Client.Framework;

namespace Client
{
    //作品排行榜数据
    public class RankData
    {
        /// <summary>
        /// 榜单位置
        /// </summary>
        public int index;
    }

    /// <summary>
    /// 作品排行榜界面
    /// </summary>
    public class DIYRankPanel : WWindow
    {
        private LoopListView2 mLoopListView;
        private UIButtonExtension uibuttonextension_closeBtn;
        private WorkTypeData m_WorkTypeData;
        private List<WorkInfoData> m_rankListData = new List<WorkInfoData>();

        protected override void Init()
        {
            base.Init();
            mLoopListView = transform.Find("parents/Scroll View").GetComponent<LoopListView2>();
            uibuttonextension_closeBtn = transform.Find("parents/closeBtn").GetComponent<UIButtonExtension>();
            if (m_rankListData == null)
            {
                m_rankListData = new List<WorkInfoData>();
            }
            mLoopListView.InitListView(8, OnGetItemByIndex);
            UITools.AddListenerAndVoice(uibuttonextension_closeBtn, Hide);
        }

        protected override void OnShow()
        {
            base.OnShow();
            // Drops the view to zero rows before the data list changes, so a missing parameter
            // leaves the panel empty instead of showing the previous rows.
            mLoopListView.SetListItemCount(0);
            m_rankListData.Clear();
            m_WorkTypeData = m_Param_ as WorkTypeData;
            if (m_WorkTypeData == null)
            {
                return;
            }
            // The panel uses the parameter's list object itself, so the row count set next is that
            // list's Count.
            m_rankListData = m_WorkTypeData.WorkInfoDatas;
            mLoopListView.SetListItemCount(m_rankListData.Count);
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0 || index >= m_rankListData.Count)
                return null;

            if (m_rankListData == null || m_rankListData.Count <= 0)
                return null;
            WorkInfoData rankData = m_rankListData[index];

            if (rankData == null)
                return null;

            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            item.gameObject.name = "ItemPrefab_" + index;
            WCWorksRankItem m_WCWorksRankItem = WObject.Create<WCWorksRankItem>(item.gameObject);
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
            }
            // The zero-based index is passed as the rank position, so the first work in the list
            // gets position 0.
            m_WCWorksRankItem.SetItemData(rankData, index);
            return item;
        }
    }
}
