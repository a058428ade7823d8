/*
 * Arithmetic block with left and right operand slots and an operator button. It creates its
 * IntValOperation model, fills both slots with zero, and opens the operator selection window,
 * passing itself, when the button is clicked. Slot changes widen the block and relayout the
 * function, and locking spreads to both operands. Save copies both operand values into the model.
 * Loading fills the slots from the 'left' and 'right' entries, then reads the operator.
 */
using Client.Game.Code;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIIntValOperation : UIIntVal ,IParamOperator, IDropNumber
    {
        private DropNumber m_LeftDropNumber;
        private DropNumber m_RightDropNumber;
        /// <summary>
        /// Label of the operator button, showing the chosen operator.
        /// </summary>
        private Text m_OperatorText;

        public override void DeserializeParam(JsonData jsonData)
        {
            // The slots take the returned widgets, which are new for variable or operation
            // operands. Operands and the operator load before the base call applies the lock, so
            // the lock reaches the new widgets.
            m_LeftDropNumber.number = DeserializeVariate(jsonData, "left", m_LeftDropNumber.number);
            m_RightDropNumber.number = DeserializeVariate(jsonData, "right", m_RightDropNumber.number);
            operatorType = Expression.DeserializeOperator(jsonData);
            base.DeserializeParam(jsonData);
        }

        public IntValOperation val { get { return (IntValOperation)m_Expression; } set { base.val = value; } }

        public OperatorType operatorType {

            get { return val.operatorType; }
            // Setting the operator also updates the button label, when one exists.
            set {
                val.operatorType = value;
                if (m_OperatorText != null)
                    m_OperatorText.text = UISelectOperatorWindow.GetIconText(this, (int)value);
            }
        }

        protected override void OnAwake()
        {
            // The model is created first so the operatorType setter has something to write into.
            val = new IntValOperation();
            // The slots are found by the child names 'left' and 'right'.
            m_LeftDropNumber = cachedTransform.Find("left").GetComponent<DropNumber>();

            if (m_LeftDropNumber != null)
            {
                m_LeftDropNumber.Initialize();
                m_LeftDropNumber.onChildrenChanged += OnWidthChanged;
                if (m_LeftDropNumber.number != null)
                    m_LeftDropNumber.number.val = IntVal.zero;
            }

            m_RightDropNumber = cachedTransform.Find("right").GetComponent<DropNumber>();

            if (m_RightDropNumber != null)
            {
                m_RightDropNumber.Initialize();
                m_RightDropNumber.onChildrenChanged += OnWidthChanged;
                if (m_RightDropNumber.number != null)
                    m_RightDropNumber.number.val = IntVal.zero;
            }

            DragItemButton operatorButton =  cachedTransform.Find("operator").GetComponent<DragItemButton>();


            if (operatorButton != null)
            {
                 m_OperatorText =  operatorButton.GetComponentInChildren<Text>();
                
                operatorButton.onClick.AddListener(() =>
                {
                    // The window receives this block as its argument.
                    UI.UIManager.ShowWindow("Prefabs/UI/Game/UISelectOperatorWindow", this);
                });
            }

            base.OnAwake();
        }

        protected override void OnCaleWidth()
        {
            Vector2 size = rectTransform.sizeDelta;

            // Example: a starting width of 200, a left slot 30 wider and a right slot 0 wider give
            // 230.
            size.x = m_InitSize.x + m_LeftDropNumber.addSize.x + m_RightDropNumber.addSize.x;
            rectTransform.sizeDelta = size;
            base.OnCaleWidth();
        }

        protected override void OnLocked( bool isLock )
        {
            base.OnLocked(isLock);

            if (m_LeftDropNumber.number != null)
                m_LeftDropNumber.number.locked = isLock;
            if (m_RightDropNumber.number != null)
                m_RightDropNumber.number.locked = isLock;

        }

        public override void Save()
        {
            base.Save();
            if (m_LeftDropNumber.number != null)
            {
                m_LeftDropNumber.number.Save();
                // An empty slot leaves that operand of the model unchanged.
                val.variableLeft = m_LeftDropNumber.number.val;
            }
            if (m_RightDropNumber.number != null)
            {
                m_RightDropNumber.number.Save();
                val.variableRight = m_RightDropNumber.number.val;
            }
        }

        public RectTransform GetOperatorButtonRect()
        {
            // Returns the label's rect, not the button's.
            return m_OperatorText.rectTransform;
        }

        public DropNumber[] GetDropComponets()
        {
            if (m_Locked)
                return null;
            // Unlocked blocks offer both slots, left first.
            return new DropNumber[] { m_LeftDropNumber,m_RightDropNumber };
        }
    }
}
