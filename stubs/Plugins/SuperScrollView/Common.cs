// Stand-in for SuperScrollView (the recycling list views): shared types, the item pools and ClickEventListener. The lists
// really create their items through the window's callback and lay them out in the content; see LoopListView2.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom = 0,
        LeftTop,
        RightTop,
        RightBottom,
    }

    public enum ListItemArrangeType
    {
        TopToBottom = 0,
        BottomToTop,
        LeftToRight,
        RightToLeft,
    }

    /// <summary>An item template of a LoopListView2, set in the view: NewListViewItem finds it by the prefab's name.</summary>
    [Serializable]
    public class ItemPrefabConfData
    {
        public GameObject mItemPrefab = null;
        public float mPadding = 0;
        public int mInitCreateCount = 0;
        public float mStartPosOffset = 0;
    }

    /// <summary>An item template of a LoopStaggeredGridView, set in the view.</summary>
    [Serializable]
    public class StaggeredGridItemPrefabConfData
    {
        public GameObject mItemPrefab = null;
        public float mPadding = 0;
        public int mInitCreateCount = 0;
    }

    public class LoopListViewInitParam
    {
        public float mSmoothDumpRate = 0.3f;
        public float mSnapVecThreshold = 145;

        public static LoopListViewInitParam CopyDefaultInitParam()
        {
            return new LoopListViewInitParam();
        }
    }

    /// <summary>Columns (or rows) of a staggered grid: their count, the items' width (or height) and the outer paddings.</summary>
    public class GridViewLayoutParam
    {
        public int mColumnOrRowCount = 0;
        public float mItemWidthOrHeight = 0;
        public float mPadding1 = 0;
        public float mPadding2 = 0;
        public float[] mCustomColumnOrRowOffsetArray = null;
    }

    public class StaggeredGridViewInitParam
    {
    }

    /// <summary>
    /// The copies of one item template. An item given back goes to a waiting list first, so that refilling the list in
    /// the same frame hands out the same objects again; what is still waiting at the end is deactivated and kept.
    /// </summary>
    class ItemPool<T> where T : Component
    {
        readonly GameObject m_Prefab;
        readonly Transform m_Parent;
        readonly List<T> m_Pooled = new List<T>();
        readonly List<T> m_Waiting = new List<T>();
        int m_NextId;

        public readonly string PrefabName;
        public readonly float Padding;
        public readonly float StartPosOffset;

        public ItemPool(GameObject prefab, float padding, float startPosOffset, int initCreateCount, Transform parent)
        {
            m_Prefab = prefab;
            m_Parent = parent;
            PrefabName = prefab.name;
            Padding = padding;
            StartPosOffset = startPosOffset;
            prefab.SetActive(false);
            for (int i = 0; i < initCreateCount; i++)
            {
                m_Pooled.Add(Create(false));
            }
        }

        public T GetItem(out int itemId)
        {
            itemId = ++m_NextId;
            T item;
            List<T> from = m_Waiting.Count > 0 ? m_Waiting : m_Pooled;
            if (from.Count > 0)
            {
                item = from[from.Count - 1];
                from.RemoveAt(from.Count - 1);
                item.gameObject.SetActive(true);
            }
            else
            {
                item = Create(true);
            }
            return item;
        }

        public void Recycle(T item)
        {
            m_Waiting.Add(item);
        }

        public void ClearWaiting()
        {
            foreach (T item in m_Waiting)
            {
                item.gameObject.SetActive(false);
                m_Pooled.Add(item);
            }
            m_Waiting.Clear();
        }

        T Create(bool active)
        {
            GameObject go = UnityEngine.Object.Instantiate(m_Prefab, m_Parent, false);
            go.SetActive(active);
            T item = go.GetComponent<T>();
            return item != null ? item : go.AddComponent<T>();
        }
    }

    /// <summary>Lays the item templates out as SuperScrollView does: pivot and anchors at the side the list starts from.</summary>
    static class ListLayout
    {
        public static bool IsVertical(ListItemArrangeType arrangeType)
        {
            return arrangeType == ListItemArrangeType.TopToBottom || arrangeType == ListItemArrangeType.BottomToTop;
        }

        public static void AdjustPivot(RectTransform rtf, ListItemArrangeType arrangeType)
        {
            Vector2 pivot = rtf.pivot;
            if (arrangeType == ListItemArrangeType.BottomToTop) pivot.y = 0;
            else if (arrangeType == ListItemArrangeType.TopToBottom) pivot.y = 1;
            else if (arrangeType == ListItemArrangeType.LeftToRight) pivot.x = 0;
            else pivot.x = 1;
            rtf.pivot = pivot;
        }

        public static void AdjustAnchor(RectTransform rtf, ListItemArrangeType arrangeType)
        {
            Vector2 anchorMin = rtf.anchorMin;
            Vector2 anchorMax = rtf.anchorMax;
            if (arrangeType == ListItemArrangeType.BottomToTop) { anchorMin.y = 0; anchorMax.y = 0; }
            else if (arrangeType == ListItemArrangeType.TopToBottom) { anchorMin.y = 1; anchorMax.y = 1; }
            else if (arrangeType == ListItemArrangeType.LeftToRight) { anchorMin.x = 0; anchorMax.x = 0; }
            else { anchorMin.x = 1; anchorMax.x = 1; }
            rtf.anchorMin = anchorMin;
            rtf.anchorMax = anchorMax;
        }

        /// <summary>Where an item starting pos units into the list goes (offset across the list).</summary>
        public static Vector3 ItemPosition(ListItemArrangeType arrangeType, float pos, float offset)
        {
            switch (arrangeType)
            {
                case ListItemArrangeType.TopToBottom: return new Vector3(offset, -pos, 0);
                case ListItemArrangeType.BottomToTop: return new Vector3(offset, pos, 0);
                case ListItemArrangeType.LeftToRight: return new Vector3(pos, offset, 0);
                default: return new Vector3(-pos, offset, 0);
            }
        }

        public static float Size(RectTransform rtf, bool vertical)
        {
            return vertical ? rtf.rect.height : rtf.rect.width;
        }

        /// <summary>Finds an item template by name: in the templates set in the view, else a child of the content so named.</summary>
        public static GameObject FindTemplate(string itemPrefabName, IEnumerable<GameObject> templates, Transform container)
        {
            foreach (GameObject template in templates)
            {
                if (template != null && template.name == itemPrefabName) return template;
            }
            Transform child = container.Find(itemPrefabName);
            return child != null ? child.gameObject : null;
        }
    }

    /// <summary>Calls its handler with its GameObject when the object is clicked.</summary>
    public class ClickEventListener : MonoBehaviour, IPointerClickHandler
    {
        Action<GameObject> mClickedHandler = null;

        public static ClickEventListener Get(GameObject obj)
        {
            ClickEventListener listener = obj.GetComponent<ClickEventListener>();
            if (listener == null)
            {
                listener = obj.AddComponent<ClickEventListener>();
            }
            return listener;
        }

        public void SetClickEventHandler(Action<GameObject> handler)
        {
            mClickedHandler = handler;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mClickedHandler != null)
            {
                mClickedHandler(gameObject);
            }
        }
    }
}
