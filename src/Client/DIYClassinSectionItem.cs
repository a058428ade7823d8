/*
 * Lays out one section's works in a three-column staggered grid inside a list cell. SetItemData
 * stores the section record and sizes the grid to its work list. The grid then calls
 * OnGetItemByIndex for each visible index, which binds a DIYClassinItem to the matching work.
 */
using Client.Framework;
using Client.UI;
using SuperScrollView;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Client
{
    public class DIYClassinSectionItem : WObject
    {
        LoopStaggeredGridView grid;
        public SectionListListData m_listData;
        protected override void Init()
        {
            base.Init();
            grid = transform.transform.Find("grid").GetComponent<LoopStaggeredGridView>();
        }
        LoopStaggeredGridViewItem OnGetItemByIndex(LoopStaggeredGridView listView, int index)
        {
            if (index < 0)
                return null;
            LoopStaggeredGridViewItem item = listView.NewListViewItem("ItemPrefab0");
            // A missing or empty work list yields no item for the requested index.
            if (m_listData==null||m_listData.workList == null||m_listData.workList.Count==0) {
                return null;
            }
            WorkListData itemData = m_listData.workList[index];
            if (itemData == null)
            {
                return null;
            }
            var itemScript = Create<DIYClassinItem>(item.gameObject);
            itemScript.SetItemData(itemData, index);
            return item;
        }

        public virtual void SetItemData(SectionListListData itemData)
        {
            m_listData = itemData;
            updateUI();
        }
        void updateUI()
        {
            // A null or empty list returns without touching the grid, which keeps whatever count
            // it had. m_listData itself must not be null here.
            if (m_listData.workList == null || m_listData.workList.Count == 0)
            {

                return;
            }
            GridViewLayoutParam gvParams = new GridViewLayoutParam();
            gvParams.mPadding1 = 10;
            gvParams.mPadding2 = 10;
            gvParams.mItemWidthOrHeight = 276;
            gvParams.mColumnOrRowCount = 3;
            // The first call hands the grid its item callback. Later calls set the count to zero
            // and back, so the shown cells are recreated for the new list even when the count is
            // unchanged.
            if (!grid.IsInited)
            {
                grid.InitListView(m_listData.workList.Count, gvParams, OnGetItemByIndex);
            }
            else
            {
                grid.SetListItemCount(0);
                grid.SetListItemCount(m_listData.workList.Count);
            }
        }
    }
}
