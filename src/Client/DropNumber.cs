using UnityEngine;
using UnityEngine.EventSystems;

namespace Client
{
    /// <summary>
    /// 有数字槽的指令
    /// </summary>
    public interface IDropNumber : IDropComponet<DropNumber>
    {
    }

    /// <summary>
    /// 数字槽
    /// Holds the number of its block: the plain number of the prefab, or a variable or arithmetic
    /// block dropped in from the palette, which hides the plain number until it is dragged out
    /// again. It is also the count picker's parameter for that number.
    /// </summary>
    public class DropNumber : DropObject, IParamNumber
    {
        /// <summary>
        /// 选中时显示
        /// </summary>
        public GameObject selectedView;

        private UIIntVal m_DefaultNumber;
        private UIIntVal m_Number;
        private bool m_Selected;

        /// <summary>
        /// 槽中的数字; null puts the plain number back. A dropped block that is replaced is
        /// destroyed.
        /// </summary>
        public UIIntVal number
        {
            get
            {
                Refresh();
                return m_Number;
            }
            set
            {
                Refresh();
                if (value == null)
                {
                    value = m_DefaultNumber;
                }
                if (value == m_Number)
                {
                    return;
                }
                if (m_Number != null && m_Number != m_DefaultNumber)
                {
                    Destroy(m_Number.cachedGameObject);
                }
                m_Number = value;
                if (m_Number != null)
                {
                    if (m_Number != m_DefaultNumber)
                    {
                        m_Number.cachedTransform.SetParent(cachedTransform, false);
                        m_Number.cachedTransform.localPosition = Vector3.zero;
                        CanvasGroup canvasGroup = m_Number.GetComponent<CanvasGroup>();
                        if (canvasGroup != null)
                        {
                            canvasGroup.blocksRaycasts = true;
                        }
                    }
                    m_Number.paramNumber = this;
                }
                ShowDefaultNumber();
                UpdateSize();
            }
        }

        /// <summary>
        /// 数字所属指令的类型
        /// </summary>
        public CmdType cmdType
        {
            get { return m_ParentExpression != null ? m_ParentExpression.cmdType : CmdType.Number; }
            set
            {
                if (m_ParentExpression != null)
                {
                    m_ParentExpression.cmdType = value;
                }
            }
        }

        /// <summary>
        /// 拖拽数字经过时选中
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

        public override void Initialize()
        {
            base.Initialize();
            m_DefaultNumber = GetComponentInChildren<UIIntVal>();
            m_Number = m_DefaultNumber;
            if (m_DefaultNumber != null)
            {
                m_DefaultNumber.Initialize();
                m_DefaultNumber.paramNumber = this;
            }
        }

        /// <summary>
        /// 放入拖拽的数字; anything else dropped here goes on to the enclosing drop area.
        /// </summary>
        public override void OnDrop(PointerEventData eventData)
        {
            DragNumber drag = GetDragObject<DragNumber>(eventData);
            if (drag == null)
            {
                if (cachedTransform.parent != null)
                {
                    ExecuteEvents.ExecuteHierarchy(cachedTransform.parent.gameObject, eventData, ExecuteEvents.dropHandler);
                }
                return;
            }
            UIIntVal value = drag.curExpression;
            DropNumber target = drag.dropNumber;
            // Only a number being carried (under freeTrans) is dropped, once.
            if (value == null || target == null || value.curEditFunc == null || value.cachedTransform.parent != value.freeTrans)
            {
                return;
            }
            target.selected = false;
            target.number = value;
        }

        public override void OnChildSizeChanged()
        {
            Refresh();
            UpdateSize();
            base.OnChildSizeChanged();
        }

        /// <summary>
        /// A dropped number that was dragged out leaves the plain number in the slot.
        /// </summary>
        private void Refresh()
        {
            if (m_Number != m_DefaultNumber && (m_Number == null || m_Number.cachedTransform.parent != cachedTransform))
            {
                m_Number = m_DefaultNumber;
                ShowDefaultNumber();
            }
        }

        private void ShowDefaultNumber()
        {
            if (m_DefaultNumber != null)
            {
                m_DefaultNumber.SetActive(m_Number == m_DefaultNumber);
            }
        }

        /// <summary>
        /// The slot widens by what its number is wider than the empty slot.
        /// </summary>
        private void UpdateSize()
        {
            float width = m_Number != null ? m_Number.width : 0;
            m_AddSize = new Vector2(Mathf.Max(0, width - m_InitSize.x), 0);
            Vector2 size = rectTransform.sizeDelta;
            size.x = m_InitSize.x + m_AddSize.x;
            rectTransform.sizeDelta = size;
            InvokeChildrenChanged();
        }
    }
}
