/*
 * Horizontal banner carousel on a LoopListView2, with page dots and automatic paging. The first
 * SetData call with a non-null list fixes the page count, sets the list count and creates one dot
 * per banner, while later calls only replace the list. A timer registered once calls AutoMove
 * every 2 seconds. Snap changes refresh the dots, and the end of a drag picks the target page from
 * the horizontal speed and where the snapped item sits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;
using Client.Framework;

namespace Client
{
    /// <summary>
    /// mDotElemRoot and mDotSmall both hold the same instantiated dot object. Only mDotBig, its
    /// "Dots" child, is toggled to mark the current page.
    /// </summary>
    public class DotElem
    {
        public GameObject mDotElemRoot;
        public GameObject mDotSmall;
        public GameObject mDotBig;
    }
    public class WCBannerPanel : Client.UI.WObject
    {
        private LoopListView2 mLoopListView;
        List<DotElem> mDotElemList = new List<DotElem>();
        private Transform mDotsRootObj;
        List<WCBannerListData> m_ListData = new List<WCBannerListData>();
        /// <summary>
        /// Stays -1 until the first non-null SetData. It is not updated by later calls, so paging
        /// and dot checks keep using the first list's length.
        /// </summary>
        int mPageCount = -1;
        private const int TIMECOUNT = 2;

        TimeLine timeLine;
        bool isInit = false;
        protected override void Init()
        {
            base.Init();
            mLoopListView = GetComponent<LoopListView2>();
            mDotsRootObj = transform.Find("DotsRoot");
            if (m_ListData == null)
            {
                m_ListData = new List<WCBannerListData>();
            }
            // The drag and snap callbacks are set before InitListView.
            mLoopListView.mOnEndDragAction = OnEndDrag;
            mLoopListView.mOnSnapNearestChanged = OnSnapNearestChanged;
            mLoopListView.InitListView(3, OnGetItemByIndex);
        }

        public void SetData(List<WCBannerListData> datas)
        {
            m_ListData = datas;
            if (m_ListData == null)
            {
                return;
            }
            // Dots and the page count are set up only once per panel; a later list of another
            // length reuses them.
            if (!isInit)
            {
                mPageCount = m_ListData.Count;
                mLoopListView.SetListItemCount(mPageCount);
                InitDots();
                isInit = true;
            }
            
            //每2秒自动切换一次
            if (timeLine == null)
            {
                // Registered only on the first call with a non-null list. The interval of 2 is set
                // after registering, so AutoMove runs every 2 seconds.
                timeLine = TimerManager.Register(99999, AutoMove, false);
                timeLine.CallbackInterval = 2;
            }
        }

        private void AutoMove(TimeLine line)
        {
            if (mLoopListView == null)
            {
                return;
            }
            if (m_ListData == null)
            {
                return;
            }
            // Zero or one banner means there is nothing to page through.
            if (m_ListData.Count <= 1)
            {
                return;
            }
            // For example, with 3 pages on page 2, (2+1) % 3 = 0, so the panel jumps straight to
            // page 0 instead of snapping back across every page; on page 0 the result is 1, and it
            // snaps there.
            int nextItemIndex = mLoopListView.CurSnapNearestItemIndex;
            nextItemIndex++;
            nextItemIndex %= mPageCount;
            if (nextItemIndex == 0)
            {
                mLoopListView.MovePanelToItemIndex(0, 0);
            }
            else
            {
                mLoopListView.SetSnapTargetItemIndex(nextItemIndex);
            }
        }

        void InitDots()
        {
            if (m_ListData == null)
            {
                return;
            }
            int count = m_ListData.Count;
            for (int i = 0; i < count; ++i)
            {
                Transform trans = TSingleton<Resource.RPrefab>.Singleton.Instantiate("Prefabs/UI/Main/Item/WCBannerDotsItem", mDotsRootObj).transform;
                DotElem elem = new DotElem();
                elem.mDotElemRoot = trans.gameObject;
                elem.mDotSmall = trans.gameObject;
                elem.mDotBig = trans.Find("Dots").gameObject;
                ClickEventListener listener = ClickEventListener.Get(elem.mDotElemRoot);
                // Copies i into a local so that each dot's closure keeps its own index instead of
                // the loop's final value.
                int index = i;
                listener.SetClickEventHandler((GameObject obj) => {
                    OnDotClicked(index);
                });
                mDotElemList.Add(elem);
            }          
        }

        void OnDotClicked(int index)
        {
            Toast.Show("onclick");
            // A dot click moves only one page toward the clicked dot. For example, on page 0
            // clicking dot 3 snaps to page 1.
            int pageIndex = mLoopListView.CurSnapNearestItemIndex;
            if (pageIndex < 0 || pageIndex >= mPageCount)
            {
                return;
            }
            if (index == pageIndex)
            {
                return;
            }
            if (index > pageIndex)
            {
                mLoopListView.SetSnapTargetItemIndex(pageIndex + 1);
            }
            else
            {
                mLoopListView.SetSnapTargetItemIndex(pageIndex - 1);
            }
        }

        void UpdateAllDots()
        {
            int pageIndex = mLoopListView.CurSnapNearestItemIndex;
            if (pageIndex < 0 || pageIndex >= mPageCount)
            {
                return;
            }
            int dotCount = mDotElemList.Count;
            // Covers a page index that has no dot, which happens when the list was replaced with a
            // longer one after the dots were created.
            if (pageIndex >= dotCount)
            {
                return;
            }
            for (int i = 0; i < dotCount; ++i)
            {
                DotElem elem = mDotElemList[i];
                if (i != pageIndex)
                {
                    elem.mDotBig.SetActive(false);
                }
                else
                {
                    elem.mDotBig.SetActive(true);
                }
            }
        }

        void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
        {
            UpdateAllDots();
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int pageIndex)
        {
            if (m_ListData == null || m_ListData.Count <= 0)
            {
                return null;
            }
            if (pageIndex < 0 || pageIndex >= m_ListData.Count)
            {
                return null;
            }
            var elemData = m_ListData[pageIndex];
            if (elemData == null)
            {
                return null;
            }

            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            WCBannerItem itemScript = Client.UI.WObject.Create<WCBannerItem>(item.gameObject);
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
            }
            itemScript.SetItemData(elemData);
            return item;
        }

        void OnEndDrag()
        {
            // Below 180 in horizontal speed the drag is treated as too slow, and the panel snaps
            // back to the nearest page.
            float speed = mLoopListView.ScrollRect.velocity.x;
            int pageIndex = mLoopListView.CurSnapNearestItemIndex;
            LoopListViewItem2 snapItem = mLoopListView.GetShownItemByItemIndex(pageIndex);
            if (snapItem == null)
            {
                mLoopListView.ClearSnapData();
                return;
            }
            const float minSpeedValue = 180;
            if (Mathf.Abs(speed) < minSpeedValue)
            {
                mLoopListView.SetSnapTargetItemIndex(pageIndex);
                return;
            }
            // The snapped item's left-bottom corner decides the direction. With x > 0, a positive
            // speed goes to the previous page and a negative speed stays on the page. With x < 0,
            // a positive speed stays and a negative speed goes to the next page. With x exactly 0,
            // the sign of the speed alone decides.
            Vector3 snapItemLeftBottomPos = mLoopListView.GetItemCornerPosInViewPort(snapItem, ItemCornerEnum.LeftBottom);
            if (snapItemLeftBottomPos.x > 0)
            {
                if (speed > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex - 1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex);
                }
            }
            else if (snapItemLeftBottomPos.x < 0)
            {
                if (speed > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex + 1);
                }
            }
            else
            {
                if (speed > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex - 1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(pageIndex + 1);
                }
            }
        }
    }
}
