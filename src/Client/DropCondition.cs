using UnityEngine;
using UnityEngine.EventSystems;

namespace Client
{
    /// <summary>
    /// 有条件槽的指令
    /// </summary>
    public interface IDropCondition : IDropComponet<DropCondition>
    {
    }

    /// <summary>
    /// 条件槽
    /// Empty, or holding one condition block dropped in from the palette or read from a saved
    /// program.
    /// </summary>
    public class DropCondition : DropObject
    {
        /// <summary>
        /// 选中时显示
        /// </summary>
        public GameObject selectedView;

        private UICondition m_Condition;
        private bool m_Selected;

        /// <summary>
        /// 槽中的条件; a condition that is replaced is destroyed.
        /// </summary>
        public UICondition condition
        {
            get
            {
                Refresh();
                return m_Condition;
            }
            set
            {
                Refresh();
                if (value == m_Condition)
                {
                    return;
                }
                if (m_Condition != null)
                {
                    Destroy(m_Condition.cachedGameObject);
                }
                m_Condition = value;
                if (m_Condition != null)
                {
                    m_Condition.cachedTransform.SetParent(cachedTransform, false);
                    m_Condition.cachedTransform.localPosition = Vector3.zero;
                    CanvasGroup canvasGroup = m_Condition.GetComponent<CanvasGroup>();
                    if (canvasGroup != null)
                    {
                        canvasGroup.blocksRaycasts = true;
                    }
                }
                UpdateSize();
            }
        }

        /// <summary>
        /// 拖拽条件经过时选中
        /// </summary>
        public bool selected
        {
            get { return m_Selected; }
            set
            {
                m_Selected = value;
                if (selectedView != null)
                {
                    selectedView.SetActive(value);
                }
            }
        }

        /// <summary>
        /// 放入拖拽的条件; anything else dropped here goes on to the enclosing drop area.
        /// </summary>
        public override void OnDrop(PointerEventData eventData)
        {
            DragCondition drag = GetDragObject<DragCondition>(eventData);
            if (drag == null)
            {
                if (cachedTransform.parent != null)
                {
                    ExecuteEvents.ExecuteHierarchy(cachedTransform.parent.gameObject, eventData, ExecuteEvents.dropHandler);
                }
                return;
            }
            UICondition value = drag.curExpression;
            DropCondition target = drag.dropCondition;
            // Only a condition being carried (under freeTrans) is dropped, once.
            if (value == null || target == null || value.curEditFunc == null || value.cachedTransform.parent != value.freeTrans)
            {
                return;
            }
            target.selected = false;
            target.condition = value;
        }

        public override void OnChildSizeChanged()
        {
            Refresh();
            UpdateSize();
            base.OnChildSizeChanged();
        }

        /// <summary>
        /// A condition that was dragged out leaves the slot empty.
        /// </summary>
        private void Refresh()
        {
            if (m_Condition != null && m_Condition.cachedTransform.parent != cachedTransform)
            {
                m_Condition = null;
            }
        }

        /// <summary>
        /// The slot widens by what its condition is wider than the empty slot.
        /// </summary>
        private void UpdateSize()
        {
            float width = m_Condition != null ? m_Condition.width : 0;
            m_AddSize = new Vector2(Mathf.Max(0, width - m_InitSize.x), 0);
            Vector2 size = rectTransform.sizeDelta;
            size.x = m_InitSize.x + m_AddSize.x;
            rectTransform.sizeDelta = size;
            InvokeChildrenChanged();
        }
    }
}
