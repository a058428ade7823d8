// Stand-in for SuperScrollView's LoopStaggeredGridView and LoopStaggeredGridViewItem: the grid really asks the window's
// callback for its items and lays them out in columns (or rows), each item going to the shortest one. Headless, the
// viewport is taken to hold every item, so the shown items are always items 0 .. count-1.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopStaggeredGridViewItem : MonoBehaviour
    {
        RectTransform mCachedRectTransform;

        public int ItemIndex { get; set; } = -1;
        public int ItemId { get; set; } = -1;
        public string ItemPrefabName { get; set; }
        public float Padding { get; set; }
        public bool IsInitHandlerCalled { get; set; }
        public LoopStaggeredGridView ParentListView { get; set; }

        public RectTransform CachedRectTransform
        {
            get
            {
                if (mCachedRectTransform == null) mCachedRectTransform = GetComponent<RectTransform>();
                return mCachedRectTransform;
            }
        }
    }

    public class LoopStaggeredGridView : MonoBehaviour
    {
        [SerializeField] List<StaggeredGridItemPrefabConfData> mItemPrefabDataList = new List<StaggeredGridItemPrefabConfData>();
        [SerializeField] ListItemArrangeType mArrangeType = ListItemArrangeType.TopToBottom;

        readonly Dictionary<string, ItemPool<LoopStaggeredGridViewItem>> mItemPoolDict = new Dictionary<string, ItemPool<LoopStaggeredGridViewItem>>();
        readonly List<LoopStaggeredGridViewItem> mItemList = new List<LoopStaggeredGridViewItem>();
        Func<LoopStaggeredGridView, int, LoopStaggeredGridViewItem> mOnGetItemByItemIndex;
        GridViewLayoutParam mLayoutParam;
        ScrollRect mScrollRect;
        RectTransform mContainerTrans;
        RectTransform mViewPortRectTransform;
        int mItemTotalCount;
        bool mListViewInited;
        bool mNeedFill;

        public bool IsInited { get { return mListViewInited; } }
        public int ItemTotalCount { get { return mItemTotalCount; } }
        public int ShownItemCount { get { return mItemList.Count; } }
        public ScrollRect ScrollRect { get { return mScrollRect; } }
        bool IsVertList { get { return ListLayout.IsVertical(mArrangeType); } }

        /// <summary>
        /// Sets the grid up (once) with its item count, its columns (or rows) and the callback that makes the item for
        /// an index (by calling NewListViewItem). The items are made at the grid's next Update.
        /// </summary>
        public void InitListView(int itemTotalCount, GridViewLayoutParam layoutParam, Func<LoopStaggeredGridView, int, LoopStaggeredGridViewItem> onGetItemByItemIndex, StaggeredGridViewInitParam initParam = null)
        {
            mLayoutParam = layoutParam;
            mScrollRect = GetComponent<ScrollRect>();
            mContainerTrans = mScrollRect.content;
            mViewPortRectTransform = mScrollRect.viewport != null ? mScrollRect.viewport : (RectTransform)mScrollRect.transform;
            ListLayout.AdjustPivot(mViewPortRectTransform, mArrangeType);
            ListLayout.AdjustAnchor(mContainerTrans, mArrangeType);
            ListLayout.AdjustPivot(mContainerTrans, mArrangeType);
            if (mLayoutParam.mCustomColumnOrRowOffsetArray == null)
            {
                // The columns (rows) spread evenly between the two paddings.
                int count = mLayoutParam.mColumnOrRowCount;
                float across = ListLayout.Size(mViewPortRectTransform, !IsVertList);
                float space = count > 1 ? (across - mLayoutParam.mPadding1 - mLayoutParam.mPadding2 - mLayoutParam.mItemWidthOrHeight * count) / (count - 1) : 0;
                mLayoutParam.mCustomColumnOrRowOffsetArray = new float[count];
                for (int i = 0; i < count; i++)
                {
                    mLayoutParam.mCustomColumnOrRowOffsetArray[i] = mLayoutParam.mPadding1 + i * (mLayoutParam.mItemWidthOrHeight + space);
                }
            }
            foreach (StaggeredGridItemPrefabConfData data in mItemPrefabDataList)
            {
                if (data.mItemPrefab != null) AddPool(data.mItemPrefab, data.mPadding, data.mInitCreateCount);
            }
            mOnGetItemByItemIndex = onGetItemByItemIndex;
            if (mListViewInited)
            {
                Debug.LogError("LoopStaggeredGridView.InitListView method can be called only once.");
            }
            mListViewInited = true;
            mItemTotalCount = itemTotalCount;
            mNeedFill = true;
            UpdateContentSize();
        }

        /// <summary>A copy of the named item template, active and under the content; the callback fills it and returns it.</summary>
        public LoopStaggeredGridViewItem NewListViewItem(string itemPrefabName)
        {
            ItemPool<LoopStaggeredGridViewItem> pool;
            if (!mItemPoolDict.TryGetValue(itemPrefabName, out pool))
            {
                GameObject template = ListLayout.FindTemplate(itemPrefabName, mItemPrefabDataList.ConvertAll(d => d.mItemPrefab), mContainerTrans);
                if (template == null)
                {
                    return null;
                }
                pool = AddPool(template, 0, 0);
            }
            int itemId;
            LoopStaggeredGridViewItem item = pool.GetItem(out itemId);
            RectTransform rf = item.CachedRectTransform;
            rf.SetParent(mContainerTrans, false);
            rf.localScale = Vector3.one;
            rf.anchoredPosition3D = Vector3.zero;
            rf.localEulerAngles = Vector3.zero;
            item.ItemId = itemId;
            item.ItemPrefabName = pool.PrefabName;
            item.Padding = pool.Padding;
            item.ParentListView = this;
            return item;
        }

        /// <summary>
        /// Changes the item count (nothing happens when it is the same). With resetPos, or when nothing is shown, the
        /// items are made again from item 0 now; otherwise items past the new end go, and new ones come at the next Update.
        /// </summary>
        public void SetListItemCount(int itemCount, bool resetPos = true)
        {
            if (itemCount == mItemTotalCount)
            {
                return;
            }
            mItemTotalCount = itemCount;
            if (resetPos || mItemTotalCount == 0 || mItemList.Count == 0)
            {
                RecycleAllItem();
                if (resetPos) mContainerTrans.anchoredPosition = Vector2.zero;
                FillItems();
                ClearAllTmpRecycledItem();
                return;
            }
            for (int i = mItemList.Count - 1; i >= 0 && mItemList[i].ItemIndex >= mItemTotalCount; i--)
            {
                RecycleItemTmp(mItemList[i]);
                mItemList.RemoveAt(i);
            }
            ClearAllTmpRecycledItem();
            mNeedFill = true;
            UpdateContentSize();
        }

        /// <summary>Asks the callback again for every shown item (it gets the same objects back from the pool).</summary>
        public void RefreshAllShownItem()
        {
            int count = mItemList.Count;
            if (count == 0)
            {
                return;
            }
            int firstItemIndex = mItemList[0].ItemIndex;
            RecycleAllItem();
            for (int i = 0; i < count; ++i)
            {
                LoopStaggeredGridViewItem newItem = GetNewItemByIndex(firstItemIndex + i);
                if (newItem == null)
                {
                    break;
                }
                mItemList.Add(newItem);
            }
            UpdateContentSize();
            ClearAllTmpRecycledItem();
        }

        public LoopStaggeredGridViewItem GetShownItemByItemIndex(int itemIndex)
        {
            foreach (LoopStaggeredGridViewItem item in mItemList)
            {
                if (item.ItemIndex == itemIndex) return item;
            }
            return null;
        }

        void Update()
        {
            if (!mListViewInited)
            {
                return;
            }
            if (mNeedFill)
            {
                mNeedFill = false;
                FillItems();
            }
            ClearAllTmpRecycledItem();
        }

        ItemPool<LoopStaggeredGridViewItem> AddPool(GameObject prefab, float padding, int initCreateCount)
        {
            if (mItemPoolDict.ContainsKey(prefab.name))
            {
                Debug.LogError("A item prefab with name " + prefab.name + " has existed!");
                return mItemPoolDict[prefab.name];
            }
            // Items hang from the corner the grid starts at; the column (row) offsets count from it.
            RectTransform rtf = prefab.GetComponent<RectTransform>();
            Vector2 corner = new Vector2(mArrangeType == ListItemArrangeType.RightToLeft ? 1 : 0, mArrangeType == ListItemArrangeType.BottomToTop ? 0 : 1);
            rtf.anchorMin = corner;
            rtf.anchorMax = corner;
            rtf.pivot = corner;
            if (prefab.GetComponent<LoopStaggeredGridViewItem>() == null)
            {
                prefab.AddComponent<LoopStaggeredGridViewItem>();
            }
            var pool = new ItemPool<LoopStaggeredGridViewItem>(prefab, padding, 0, initCreateCount, mContainerTrans);
            mItemPoolDict.Add(pool.PrefabName, pool);
            return pool;
        }

        LoopStaggeredGridViewItem GetNewItemByIndex(int index)
        {
            if (index < 0 || index >= mItemTotalCount)
            {
                return null;
            }
            LoopStaggeredGridViewItem newItem = mOnGetItemByItemIndex(this, index);
            if (newItem == null)
            {
                return null;
            }
            newItem.ItemIndex = index;
            return newItem;
        }

        // Adds the items after the last shown one, up to the count or the first index the callback has no item for.
        void FillItems()
        {
            int next = mItemList.Count == 0 ? 0 : mItemList[mItemList.Count - 1].ItemIndex + 1;
            for (; next < mItemTotalCount; next++)
            {
                LoopStaggeredGridViewItem item = GetNewItemByIndex(next);
                if (item == null)
                {
                    break;
                }
                mItemList.Add(item);
            }
            UpdateContentSize();
        }

        // Puts each shown item at the end of the shortest column (row) and sizes the content to the longest.
        void UpdateContentSize()
        {
            if (mContainerTrans == null)
            {
                return;
            }
            bool vertical = IsVertList;
            float[] offsets = mLayoutParam.mCustomColumnOrRowOffsetArray;
            float[] ends = new float[Math.Max(1, offsets.Length)];
            float[] lastPadding = new float[ends.Length];
            foreach (LoopStaggeredGridViewItem item in mItemList)
            {
                int group = 0;
                for (int i = 1; i < ends.Length; i++)
                {
                    if (ends[i] < ends[group]) group = i;
                }
                // Across the grid, columns count rightwards from the left edge, rows downwards from the top.
                float offset = offsets.Length > 0 ? offsets[group] : 0;
                item.CachedRectTransform.anchoredPosition3D = ListLayout.ItemPosition(mArrangeType, ends[group], vertical ? offset : -offset);
                ends[group] += ListLayout.Size(item.CachedRectTransform, vertical) + item.Padding;
                lastPadding[group] = item.Padding;
            }
            float size = 0;
            for (int i = 0; i < ends.Length; i++)
            {
                size = Mathf.Max(size, ends[i] - lastPadding[i]);
            }
            mContainerTrans.SetSizeWithCurrentAnchors(vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, size);
        }

        void RecycleItemTmp(LoopStaggeredGridViewItem item)
        {
            if (item == null || string.IsNullOrEmpty(item.ItemPrefabName))
            {
                return;
            }
            ItemPool<LoopStaggeredGridViewItem> pool;
            if (mItemPoolDict.TryGetValue(item.ItemPrefabName, out pool))
            {
                pool.Recycle(item);
            }
        }

        void RecycleAllItem()
        {
            foreach (LoopStaggeredGridViewItem item in mItemList)
            {
                RecycleItemTmp(item);
            }
            mItemList.Clear();
        }

        void ClearAllTmpRecycledItem()
        {
            foreach (ItemPool<LoopStaggeredGridViewItem> pool in mItemPoolDict.Values)
            {
                pool.ClearWaiting();
            }
        }
    }
}
