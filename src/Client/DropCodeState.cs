/*
 * Holds the statement blocks of one code area as its transform children, in sibling order. OnDrop
 * takes the statement a DragCodeState is carrying and places it in the area and at the index that
 * the drag worked out. That area need not be the one receiving the event. Save walks the children
 * in order, saves each statement and rebuilds cmds, and Restore walks them the same way. The
 * placeholder helpers give world positions and indices for insertion. OnCaleHeight sums the
 * laid-out children into the height it writes to sizeDelta.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 放置语句的区域
    /// The statements of a function or of a block body are its children, top to bottom, laid out
    /// by its LayoutGroup. The padding holds the block's own header and footer, so its height is
    /// the padding plus its statements, and never less than the empty area.
    /// </summary>
    public class DropCodeState : DropObject
    {
        /// <summary>
        /// Filled only by Save and emptied by Clear, so between those calls it does not follow
        /// drops or removals.
        /// </summary>
        private List<UICodeState> m_Cmds = new List<UICodeState>();
        private LayoutGroup m_LayoutGroup;
        private DropCodeState m_TopSeamless;
        private DropCodeState m_BottomSeamless;

        /// <summary>
        /// 区域中的语句，Save时按顺序收集
        /// </summary>
        public List<UICodeState> cmds
        {
            get { return m_Cmds; }
        }

        /// <summary>
        /// 紧贴在上方的区域(if-else的if部分)
        /// </summary>
        public DropCodeState topSeamless
        {
            get { return m_TopSeamless; }
            set { m_TopSeamless = value; }
        }

        /// <summary>
        /// 紧贴在下方的区域(if-else的else部分)
        /// </summary>
        public DropCodeState bottomSeamless
        {
            get { return m_BottomSeamless; }
            set { m_BottomSeamless = value; }
        }

        /// <summary>
        /// Cached after the first lookup; when the object has no LayoutGroup the lookup repeats on
        /// each access and returns null, which every caller here checks.
        /// </summary>
        public LayoutGroup layoutGroup
        {
            get
            {
                if (m_LayoutGroup == null)
                {
                    m_LayoutGroup = GetComponent<LayoutGroup>();
                }
                return m_LayoutGroup;
            }
        }

        /// <summary>
        /// 放入拖拽的语句，位置是拖拽时算出的区域和下标
        /// </summary>
        public override void OnDrop(PointerEventData eventData)
        {
            DragCodeState drag = GetDragObject<DragCodeState>(eventData);
            if (drag == null)
            {
                return;
            }
            UICodeState cmd = drag.curExpression;
            // The target comes from the drag rather than from this, because the area under the
            // pointer may not be where the drag placed its placeholder.
            DropCodeState target = drag.dropCodeState;
            // Only a statement being carried (under freeTrans) is dropped, once.
            if (cmd == null || target == null || cmd.curEditFunc == null || cmd.cachedTransform.parent != cmd.freeTrans)
            {
                return;
            }
            // For example, dropIndex 2 in an area with three children puts the statement between
            // the second and the third.
            target.AddCmd(cmd, drag.dropIndex);
            // isCreate tells a statement newly taken from the palette apart from one moved within
            // the program, and each is reported through its own callback.
            if (drag.isCreate)
            {
                OnCmdAdd(cmd.id);
            }
            else
            {
                OnCmdOrder(cmd.id);
            }
        }

        private void AddCmd(UICodeState cmd, int index)
        {
            // Passing false keeps the statement's local position, rotation and scale instead of
            // its world placement; the layout group then positions it.
            cmd.cachedTransform.SetParent(cachedTransform, false);
            // Reparenting makes it the last child, so the sibling index must be set afterwards.
            cmd.cachedTransform.SetSiblingIndex(index);
            CanvasGroup canvasGroup = cmd.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                // Turned back on so the placed statement can receive pointer events and be picked
                // up again.
                canvasGroup.blocksRaycasts = true;
            }
            cmd.activeCodeLineNum = true;
            cmd.RebuilderTransform();
        }

        /// <summary>
        /// 收集区域中的语句并保存
        /// </summary>
        public void Save()
        {
            m_Cmds.Clear();
            // Children without a UICodeState are skipped, so cmds holds only statements, in
            // top-to-bottom order.
            for (int i = 0; i < cachedTransform.childCount; i++)
            {
                UICodeState cmd = cachedTransform.GetChild(i).GetComponent<UICodeState>();
                if (cmd == null)
                {
                    continue;
                }
                cmd.Save();
                m_Cmds.Add(cmd);
            }
        }

        public void Restore()
        {
            // Leaves cmds as it is; it is rebuilt only by Save.
            for (int i = 0; i < cachedTransform.childCount; i++)
            {
                UICodeState cmd = cachedTransform.GetChild(i).GetComponent<UICodeState>();
                if (cmd != null)
                {
                    cmd.Restore();
                }
            }
        }

        /// <summary>
        /// 删除区域中所有语句
        /// </summary>
        public void Clear()
        {
            // Runs from the last child down, because detaching a child shifts the indices of those
            // after it.
            for (int i = cachedTransform.childCount - 1; i >= 0; i--)
            {
                Transform child = cachedTransform.GetChild(i);
                if (child.GetComponent<UICodeState>() != null)
                {
                    // Detached first, as Destroy waits for the end of the frame.
                    child.SetParent(null, false);
                    Destroy(child.gameObject);
                }
            }
            m_Cmds.Clear();
        }

        /// <summary>
        /// 最宽语句的宽度，加上左边距
        /// </summary>
        public float CaleMaxWidth()
        {
            // Only statements active in the hierarchy count. An empty area returns just the left
            // padding; statements 120 and 200 wide with a padding of 30 give 230.
            float width = 0;
            for (int i = 0; i < cachedTransform.childCount; i++)
            {
                UICodeState cmd = cachedTransform.GetChild(i).GetComponent<UICodeState>();
                if (cmd == null || !cmd.activeInHierarchy)
                {
                    continue;
                }
                width = Mathf.Max(width, cmd.CaleMaxWidth());
            }
            if (layoutGroup != null)
            {
                width += layoutGroup.padding.left;
            }
            return width;
        }

        /// <summary>
        /// 插在child前时占位符的位置(世界坐标)
        /// </summary>
        public Vector3 GetChildPos(Transform child)
        {
            // The child's pivot in world space, with nothing added for padding or spacing.
            return child.position;
        }

        /// <summary>
        /// 插在最后时占位符的位置(世界坐标): under the last laid out child, or at the top of the
        /// empty area.
        /// </summary>
        public Vector3 GetLastChildPos()
        {
            RectTransform last = null;
            // Searches from the end for the last child that is active and takes part in the
            // layout.
            for (int i = cachedTransform.childCount - 1; i >= 0; i--)
            {
                RectTransform child = cachedTransform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf && !IgnoreLayout(child))
                {
                    last = child;
                    break;
                }
            }
            if (last == null)
            {
                float left = layoutGroup != null ? layoutGroup.padding.left : 0;
                float top = layoutGroup != null ? layoutGroup.padding.top : 0;
                // In an empty area, the top-left corner inside the padding.
                return cachedTransform.TransformPoint(new Vector3(rectTransform.rect.xMin + left, rectTransform.rect.yMax - top, 0));
            }
            // The bottom-left corner of that last child, in world space.
            return last.TransformPoint(new Vector3(last.rect.xMin, last.rect.yMin, 0));
        }

        /// <summary>
        /// 插在最后时的下标
        /// </summary>
        public int GetLastSiblingIndex()
        {
            // Counts every child, including inactive ones and ones that are not statements.
            return cachedTransform.childCount;
        }

        public Transform GetNextChild(int index)
        {
            // Null when index is the last child or beyond it.
            if (index + 1 < cachedTransform.childCount)
            {
                return cachedTransform.GetChild(index + 1);
            }
            return null;
        }

        /// <summary>
        /// A statement added, removed or resized changes the size of the block that owns this
        /// area.
        /// </summary>
        public override void OnChildSizeChanged()
        {
            InvokeChildrenChanged();
            base.OnChildSizeChanged();
        }

        protected override float OnCaleHeight()
        {
            // For example, children 40 and 60 tall, with top and bottom padding of 10 and a
            // spacing of 5, give 40+60+20+5=125. If m_InitSize.y is 150 the result is 150 instead.
            float height = 0;
            int count = 0;
            for (int i = 0; i < cachedTransform.childCount; i++)
            {
                RectTransform child = cachedTransform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf || IgnoreLayout(child))
                {
                    continue;
                }
                height += child.rect.height;
                count++;
            }
            if (layoutGroup != null)
            {
                height += layoutGroup.padding.vertical;
                HorizontalOrVerticalLayoutGroup group = layoutGroup as HorizontalOrVerticalLayoutGroup;
                // Spacing falls only between children, so n children add n-1 gaps, and one child
                // or none adds no spacing.
                if (group != null && count > 1)
                {
                    height += group.spacing * (count - 1);
                }
            }
            height = Mathf.Max(height, m_InitSize.y);
            Vector2 size = rectTransform.sizeDelta;
            size.y = height;
            // Writes the height into sizeDelta as well as returning it.
            rectTransform.sizeDelta = size;
            return height;
        }

        /// <summary>
        /// A child marked ignoreLayout is not placed by the layout group, so the height and
        /// last-child lookups skip it.
        /// </summary>
        private static bool IgnoreLayout(Transform child)
        {
            LayoutElement element = child.GetComponent<LayoutElement>();
            return element != null && element.ignoreLayout;
        }
    }
}
