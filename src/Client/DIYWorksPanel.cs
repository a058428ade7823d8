/*
 * Lists the works of a WorkTypeData window parameter in a two-column staggered grid, with a title
 * that depends on its workType. OnShow copies the parameter's works into m_workInfoDatas and sets
 * the grid count, and the grid then builds each visible item through OnGetItemByIndex as a
 * WCWorksBaseItem.
 */
using SuperScrollView;
using System.Collections.Generic;
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class DIYWorksPanel : Client.UI.WWindow
    {
        private LoopStaggeredGridView mLoopListView;

        private UIButtonExtension closeBtn;
        private Text title;         
        private WorkTypeData m_WorkTypeData;


        List<WorkInfoData> m_workInfoDatas = new List<WorkInfoData>();
        protected override void Init()
        {
            base.Init();
            mLoopListView = transform.Find("parents/Scroll View").GetComponent<LoopStaggeredGridView>();
            closeBtn = transform.Find("parents/closeBtn").GetComponent<UIButtonExtension>();
            title = transform.Find("parents/title").GetComponent<Text>();


            if (m_workInfoDatas == null)
            {
                m_workInfoDatas = new List<WorkInfoData>();
            }

            // Layout: paddings of 30 and 10, two items per row or column, items 350 wide or high.
            GridViewLayoutParam param = new GridViewLayoutParam();
            param.mPadding1 = 30;
            param.mPadding2 = 10;
            param.mColumnOrRowCount = 2;
            param.mItemWidthOrHeight = 350;
            mLoopListView.InitListView(10, param, OnGetItemByIndex);

            //btn
            UITools.AddListenerAndVoice(closeBtn, Hide);
        }

        protected override void OnShow()
        {
            // The grid is emptied before the parameter check, so a missing or wrong-typed
            // parameter leaves an empty grid instead of the previous works.
            mLoopListView.SetListItemCount(0);
            base.OnShow();
            m_WorkTypeData = m_Param_ as WorkTypeData;
            if (m_WorkTypeData == null) { return; }

            // Copies the entries into this panel's own list, so later adding to or removing from
            // WorkTypeData.WorkInfoDatas does not change what the grid indexes.
            m_workInfoDatas.Clear();
            m_workInfoDatas.AddRange(m_WorkTypeData.WorkInfoDatas);
            mLoopListView.SetListItemCount(m_workInfoDatas.Count);
            mLoopListView.RefreshAllShownItem();

            UpdataUI();
        }

        void UpdataUI()
        {
            // WorkType.LATEST gets the newest-works title, and every other type gets the general
            // works title.
            if (m_WorkTypeData.workType == WorkType.LATEST)
            {
                title.text = TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYNEWTITLE);
            }
            else
            {
                title.text = TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYWORKSTITLE);
            }
        }

        protected override void OnHide()
        {
            base.OnHide();
        }


        LoopStaggeredGridViewItem OnGetItemByIndex(LoopStaggeredGridView listView, int index)
        {
            if (index < 0 || index >= m_workInfoDatas.Count)
            {
                return null;
            }
            if (m_workInfoDatas == null || m_workInfoDatas.Count <= 0)
            {
                return null;
            }
            var elemData = m_workInfoDatas[index];
            if (elemData == null)
            {
                return null;
            }

            LoopStaggeredGridViewItem item = listView.NewListViewItem("ItemPrefab0");
            // Each item is renamed after its index; for example, index 3 becomes "ItemPrefab_3".
            item.gameObject.name = "ItemPrefab_" + index;

            WCWorksBaseItem itemScript = Client.UI.WObject.Create<WCWorksBaseItem>(item.gameObject);
            // The flag is set on first use only, while the data is written on every call, because
            // the grid may hand back a reused item.
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
            }
            itemScript.SetItemData(elemData, index);

            return item;
        }
    }
}
