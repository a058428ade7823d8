// Stand-in for SuperScrollView's LoopListView2 and LoopListViewItem2: the list really asks the window's callback for its
// items and lays them out one after another in the ScrollRect's content. Headless, the viewport is taken to hold every
// item, so the shown items are always items 0 .. count-1 (nothing is recycled by scrolling).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class LoopListViewItem2 : MonoBehaviour
    {
        RectTransform mCachedRectTransform;

        public int ItemIndex { get; set; } = -1;
        public int ItemId { get; set; } = -1;
        public string ItemPrefabName { get; set; }
        public float Padding { get; set; }
        public float StartPosOffset { get; set; }
        public bool IsInitHandlerCalled { get; set; }
        public LoopListView2 ParentListView { get; set; }

        /// <summary>Distance along the list from the item's snap point to the viewport's (UpdateAllShownItemSnapData sets it).</summary>
        public float DistanceWithViewPortSnapCenter { get; set; }

        public RectTransform CachedRectTransform
        {
            get
            {
                if (mCachedRectTransform == null) mCachedRectTransform = GetComponent<RectTransform>();
                return mCachedRectTransform;
            }
        }
    }

    public class LoopListView2 : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField] List<ItemPrefabConfData> mItemPrefabDataList = new List<ItemPrefabConfData>();
        [SerializeField] ListItemArrangeType mArrangeType = ListItemArrangeType.TopToBottom;
        [SerializeField] bool mItemSnapEnable = false;
        [SerializeField] Vector2 mViewPortSnapPivot = Vector2.zero;
        [SerializeField] Vector2 mItemSnapPivot = Vector2.zero;

        public bool mListViewInited = false;
        public Action<LoopListView2, LoopListViewItem2> mOnSnapNearestChanged = null;
        public Action mOnBeginDragAction = null;
        public Action mOnDragingAction = null;
        public Action mOnEndDragAction = null;

        readonly Dictionary<string, ItemPool<LoopListViewItem2>> mItemPoolDict = new Dictionary<string, ItemPool<LoopListViewItem2>>();
        readonly List<LoopListViewItem2> mItemList = new List<LoopListViewItem2>();
        Func<LoopListView2, int, LoopListViewItem2> mOnGetItemByIndex;
        LoopListViewInitParam mInitParam;
        ScrollRect mScrollRect;
        RectTransform mContainerTrans;
        RectTransform mViewPortRectTransform;
        int mItemTotalCount;
        bool mNeedFill;
        bool mIsDraging;
        int mCurSnapNearestItemIndex = -1;
        int mSnapTargetItemIndex = -1;

        public int ItemTotalCount { get { return mItemTotalCount; } }
        public int ShownItemCount { get { return mItemList.Count; } }
        public List<LoopListViewItem2> ItemList { get { return mItemList; } }
        public ScrollRect ScrollRect { get { return mScrollRect; } }
        public RectTransform ContainerTrans { get { return mContainerTrans; } }
        public int CurSnapNearestItemIndex { get { return mCurSnapNearestItemIndex; } }
        bool IsVertList { get { return ListLayout.IsVertical(mArrangeType); } }

        public float ViewPortSize
        {
            get { return ListLayout.Size(mViewPortRectTransform, IsVertList); }
        }

        /// <summary>
        /// Sets the list up (once) with its item count and the callback that makes the item for an index (by calling
        /// NewListViewItem). The items are made at the list's next Update.
        /// </summary>
        public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex, LoopListViewInitParam initParam = null)
        {
            mInitParam = initParam ?? LoopListViewInitParam.CopyDefaultInitParam();
            mScrollRect = GetComponent<ScrollRect>();
            mContainerTrans = mScrollRect.content;
            mViewPortRectTransform = mScrollRect.viewport != null ? mScrollRect.viewport : (RectTransform)mScrollRect.transform;
            ListLayout.AdjustPivot(mViewPortRectTransform, mArrangeType);
            ListLayout.AdjustAnchor(mContainerTrans, mArrangeType);
            ListLayout.AdjustPivot(mContainerTrans, mArrangeType);
            foreach (ItemPrefabConfData data in mItemPrefabDataList)
            {
                if (data.mItemPrefab != null) AddPool(data.mItemPrefab, data.mPadding, data.mStartPosOffset, data.mInitCreateCount);
            }
            mOnGetItemByIndex = onGetItemByIndex;
            if (mListViewInited)
            {
                Debug.LogError("LoopListView2.InitListView method can be called only once.");
            }
            mListViewInited = true;
            mItemTotalCount = itemTotalCount;
            mNeedFill = true;
            UpdateContentSize();
        }

        /// <summary>A copy of the named item template, active and under the content; the callback fills it and returns it.</summary>
        public LoopListViewItem2 NewListViewItem(string itemPrefabName)
        {
            ItemPool<LoopListViewItem2> pool;
            if (!mItemPoolDict.TryGetValue(itemPrefabName, out pool))
            {
                GameObject template = ListLayout.FindTemplate(itemPrefabName, mItemPrefabDataList.ConvertAll(d => d.mItemPrefab), mContainerTrans);
                if (template == null)
                {
                    return null;
                }
                pool = AddPool(template, 0, 0, 0);
            }
            int itemId;
            LoopListViewItem2 item = pool.GetItem(out itemId);
            RectTransform rf = item.CachedRectTransform;
            rf.SetParent(mContainerTrans, false);
            rf.localScale = Vector3.one;
            rf.anchoredPosition3D = Vector3.zero;
            rf.localEulerAngles = Vector3.zero;
            item.ItemId = itemId;
            item.ItemPrefabName = pool.PrefabName;
            item.Padding = pool.Padding;
            item.StartPosOffset = pool.StartPosOffset;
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
            mSnapTargetItemIndex = -1;
            mItemTotalCount = itemCount;
            if (mItemTotalCount == 0)
            {
                RecycleAllItem();
                ClearAllTmpRecycledItem();
                UpdateContentSize();
                return;
            }
            if (resetPos || mItemList.Count == 0)
            {
                MovePanelToItemIndex(0, 0);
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
                LoopListViewItem2 newItem = GetNewItemByIndex(firstItemIndex + i);
                if (newItem == null)
                {
                    break;
                }
                mItemList.Add(newItem);
            }
            UpdateContentSize();
            ClearAllTmpRecycledItem();
        }

        /// <summary>Makes the items again now and scrolls the content so that the item starts offset units into the viewport.</summary>
        public void MovePanelToItemIndex(int itemIndex, float offset)
        {
            mSnapTargetItemIndex = -1;
            if (mItemTotalCount == 0)
            {
                return;
            }
            itemIndex = Mathf.Clamp(itemIndex, 0, mItemTotalCount - 1);
            if (mScrollRect != null) mScrollRect.StopMovement();
            RecycleAllItem();
            FillItems();
            ClearAllTmpRecycledItem();
            LoopListViewItem2 item = GetShownItemByItemIndex(itemIndex);
            if (item == null)
            {
                return;
            }
            float pos = IsVertList ? item.CachedRectTransform.anchoredPosition3D.y : item.CachedRectTransform.anchoredPosition3D.x;
            float at = mArrangeType == ListItemArrangeType.TopToBottom || mArrangeType == ListItemArrangeType.RightToLeft ? -pos - offset : offset - pos;
            Vector2 contentPos = mContainerTrans.anchoredPosition;
            if (IsVertList) contentPos.y = at;
            else contentPos.x = at;
            mContainerTrans.anchoredPosition = contentPos;
        }

        public LoopListViewItem2 GetShownItemByItemIndex(int itemIndex)
        {
            foreach (LoopListViewItem2 item in mItemList)
            {
                if (item.ItemIndex == itemIndex) return item;
            }
            return null;
        }

        public LoopListViewItem2 GetShownItemByIndex(int index)
        {
            return index >= 0 && index < mItemList.Count ? mItemList[index] : null;
        }

        public int GetIndexInShownItemList(LoopListViewItem2 item)
        {
            return mItemList.IndexOf(item);
        }

        /// <summary>Lays the items out again after one changed size.</summary>
        public void OnItemSizeChanged(int itemIndex)
        {
            UpdateContentSize();
        }

        /// <summary>A corner of the item, in the viewport's local coordinates.</summary>
        public Vector3 GetItemCornerPosInViewPort(LoopListViewItem2 item, ItemCornerEnum corner = ItemCornerEnum.LeftBottom)
        {
            var corners = new Vector3[4];
            item.CachedRectTransform.GetWorldCorners(corners);
            return mViewPortRectTransform.InverseTransformPoint(corners[(int)corner]);
        }

        /// <summary>With item snapping on, the content moves (at the next Update) so that the item sits at the viewport's snap point.</summary>
        public void SetSnapTargetItemIndex(int itemIndex)
        {
            mSnapTargetItemIndex = itemIndex;
        }

        public void ClearSnapData()
        {
            mSnapTargetItemIndex = -1;
        }

        /// <summary>Sets each shown item's DistanceWithViewPortSnapCenter from where it is now.</summary>
        public void UpdateAllShownItemSnapData()
        {
            if (mViewPortRectTransform == null)
            {
                return;
            }
            Rect view = mViewPortRectTransform.rect;
            Vector2 viewSnap = new Vector2(view.xMin + view.width * mViewPortSnapPivot.x, view.yMin + view.height * mViewPortSnapPivot.y);
            var corners = new Vector3[4];
            foreach (LoopListViewItem2 item in mItemList)
            {
                item.CachedRectTransform.GetWorldCorners(corners);
                Vector3 min = mViewPortRectTransform.InverseTransformPoint(corners[0]);
                Vector3 max = mViewPortRectTransform.InverseTransformPoint(corners[2]);
                Vector2 itemSnap = new Vector2(Mathf.Lerp(min.x, max.x, mItemSnapPivot.x), Mathf.Lerp(min.y, max.y, mItemSnapPivot.y));
                item.DistanceWithViewPortSnapCenter = IsVertList ? viewSnap.y - itemSnap.y : viewSnap.x - itemSnap.x;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            mIsDraging = true;
            mSnapTargetItemIndex = -1;
            if (mOnBeginDragAction != null)
            {
                mOnBeginDragAction();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (mOnDragingAction != null)
            {
                mOnDragingAction();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            mIsDraging = false;
            if (mOnEndDragAction != null)
            {
                mOnEndDragAction();
            }
        }

        void Update()
        {
            if (!mListViewInited)
            {
                return;
            }
            // As the real list does every frame while its viewport has room: items the callback had none for yet are
            // asked for again.
            if (mNeedFill || mItemList.Count < mItemTotalCount)
            {
                mNeedFill = false;
                FillItems();
            }
            if (mItemSnapEnable)
            {
                UpdateSnap();
            }
            ClearAllTmpRecycledItem();
        }

        // The nearest item to the snap point is tracked (mOnSnapNearestChanged); when not dragged, the content jumps to the
        // snap target, or, once it has slowed under mSnapVecThreshold, to the nearest item.
        void UpdateSnap()
        {
            UpdateAllShownItemSnapData();
            LoopListViewItem2 nearest = null;
            foreach (LoopListViewItem2 item in mItemList)
            {
                if (nearest == null || Mathf.Abs(item.DistanceWithViewPortSnapCenter) < Mathf.Abs(nearest.DistanceWithViewPortSnapCenter)) nearest = item;
            }
            if (nearest != null && nearest.ItemIndex != mCurSnapNearestItemIndex)
            {
                mCurSnapNearestItemIndex = nearest.ItemIndex;
                if (mOnSnapNearestChanged != null)
                {
                    mOnSnapNearestChanged(this, nearest);
                }
            }
            if (mIsDraging || nearest == null)
            {
                return;
            }
            LoopListViewItem2 target = mSnapTargetItemIndex >= 0 ? GetShownItemByItemIndex(mSnapTargetItemIndex) : null;
            float speed = IsVertList ? mScrollRect.velocity.y : mScrollRect.velocity.x;
            if (target == null && Mathf.Abs(speed) < mInitParam.mSnapVecThreshold) target = nearest;
            mSnapTargetItemIndex = -1;
            if (target == null || target.DistanceWithViewPortSnapCenter == 0f)
            {
                return;
            }
            mScrollRect.StopMovement();
            Vector2 contentPos = mContainerTrans.anchoredPosition;
            if (IsVertList) contentPos.y += target.DistanceWithViewPortSnapCenter;
            else contentPos.x += target.DistanceWithViewPortSnapCenter;
            mContainerTrans.anchoredPosition = contentPos;
        }

        ItemPool<LoopListViewItem2> AddPool(GameObject prefab, float padding, float startPosOffset, int initCreateCount)
        {
            if (mItemPoolDict.ContainsKey(prefab.name))
            {
                Debug.LogError("A item prefab with name " + prefab.name + " has existed!");
                return mItemPoolDict[prefab.name];
            }
            RectTransform rtf = prefab.GetComponent<RectTransform>();
            ListLayout.AdjustAnchor(rtf, mArrangeType);
            ListLayout.AdjustPivot(rtf, mArrangeType);
            if (prefab.GetComponent<LoopListViewItem2>() == null)
            {
                prefab.AddComponent<LoopListViewItem2>();
            }
            var pool = new ItemPool<LoopListViewItem2>(prefab, padding, startPosOffset, initCreateCount, mContainerTrans);
            mItemPoolDict.Add(pool.PrefabName, pool);
            return pool;
        }

        LoopListViewItem2 GetNewItemByIndex(int index)
        {
            if (index < 0 || index >= mItemTotalCount)
            {
                return null;
            }
            LoopListViewItem2 newItem = mOnGetItemByIndex(this, index);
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
                LoopListViewItem2 item = GetNewItemByIndex(next);
                if (item == null)
                {
                    break;
                }
                mItemList.Add(item);
            }
            UpdateContentSize();
        }

        // Places the shown items one after another (each item's size plus its padding) and sizes the content to fit.
        void UpdateContentSize()
        {
            if (mContainerTrans == null)
            {
                return;
            }
            bool vertical = IsVertList;
            float pos = 0;
            float lastPadding = 0;
            foreach (LoopListViewItem2 item in mItemList)
            {
                item.CachedRectTransform.anchoredPosition3D = ListLayout.ItemPosition(mArrangeType, pos, item.StartPosOffset);
                pos += ListLayout.Size(item.CachedRectTransform, vertical) + item.Padding;
                lastPadding = item.Padding;
            }
            float size = Mathf.Max(0, pos - lastPadding);
            mContainerTrans.SetSizeWithCurrentAnchors(vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, size);
        }

        void RecycleItemTmp(LoopListViewItem2 item)
        {
            if (item == null || string.IsNullOrEmpty(item.ItemPrefabName))
            {
                return;
            }
            ItemPool<LoopListViewItem2> pool;
            if (mItemPoolDict.TryGetValue(item.ItemPrefabName, out pool))
            {
                pool.Recycle(item);
            }
        }

        void RecycleAllItem()
        {
            foreach (LoopListViewItem2 item in mItemList)
            {
                RecycleItemTmp(item);
            }
            mItemList.Clear();
        }

        void ClearAllTmpRecycledItem()
        {
            foreach (ItemPool<LoopListViewItem2> pool in mItemPoolDict.Values)
            {
                pool.ClearWaiting();
            }
        }
    }
}
