/*
 * A statement that changes a variable by an operator and an amount. OnAwake creates the
 * SentenceChgVar model and sets up the amount's drop slot with IntVal.one as the default amount.
 * It then wires the operator button to the operator-selection window and defaults the operator to
 * ADD. The operator goes straight into the model, while the variable and the amount stay in the UI
 * until Save copies them over. The width grows with whatever is dropped into the amount slot.
 */
using Client.Game.Code;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client
{
    public class UISentenceChgVar : UICodeState, IParamOperator, ISelectParam, IDropNumber, IDropComponet<DropNumber>
    {
        /// <summary>
        /// Drop slot for the amount.
        /// </summary>
        DropNumber m_DropNumber;

        Text m_OperatorText;

        /// <summary>
        /// Held only on the UI side until Save.
        /// </summary>
        IntValVariable m_Variable;

        Text m_VariableText;
        protected Text variableText
        {
            get
            {
                if (m_VariableText == null)
                {
                    Transform text = cachedTransform.Find("var");
                    if (text != null)
                    {
                        m_VariableText = text.GetComponent<Text>();
                    }
                }
                return m_VariableText;
            }
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            // The current number is passed in and the deserialized result replaces it.
            m_DropNumber.number = this.DeserializeNumber(jsonData, m_DropNumber.number);
            // Reads the variable under "variate"; anything that is not an IntValVariable becomes
            // null.
            this.variable = Expression.DeserializeNumber(jsonData, "variate") as IntValVariable;
            this.operatorType = Expression.DeserializeOperator(jsonData);
            // The base parameters are read last.
            base.DeserializeParam(jsonData);
        }

        public SentenceChgVar codeState
        {
            get { return (SentenceChgVar)m_Expression; }
            set { base.codeState = value; }
        }

        public IntValVariable variable
        {
            get { return m_Variable; }
            set
            {
                m_Variable = value;
                // A null variable leaves the previous name on screen.
                if (variableText != null && value != null)
                {
                    variableText.text = value.valName;
                }
            }
        }

        public OperatorType operatorType
        {
            get { return codeState.operatorType; }
            set
            {
                // Writes straight into the model, so it needs OnAwake to have created the model.
                codeState.operatorType = value;
                if (m_OperatorText != null)
                {
                    m_OperatorText.text = UISelectOperatorWindow.GetIconText(this, (int)value);
                }
            }
        }

        protected override void OnAwake()
        {
            // The model must exist before the operatorType assignment below.
            codeState = new SentenceChgVar();
            m_DropNumber = GetComponentInChildren<DropNumber>();
            if (m_DropNumber != null)
            {
                m_DropNumber.Initialize();
                m_DropNumber.onChildrenChanged += OnWidthChanged;
                if (m_DropNumber.number != null)
                {
                    m_DropNumber.number.val = IntVal.one;
                }
            }
        
            DragItemButton button = cachedTransform.Find("operator").GetComponent<DragItemButton>();
            if (button != null)
            {
                // The operator label is the button's child Text; operatorType and
                // GetOperatorButtonRect use it.
                m_OperatorText = button.GetComponentInChildren<Text>();
                button.onClick.AddListener(() =>
                {
                    UI.UIManager.ShowWindow("Prefabs/UI/Game/UISelectOperatorWindow", this);
                });
            }

            // The default also updates the label, because m_OperatorText was found just above.
            operatorType = OperatorType.ADD;
            
            base.OnAwake();
        }
        
		protected override void OnCaleWidth()
        {
            Vector2 size = this.rectTransform.sizeDelta;
            // Width is the initial width plus the slot's extra size, e.g. 120 + 40 = 160.
            size.x = m_InitSize.x + m_DropNumber.addSize.x;
            this.rectTransform.sizeDelta = size;
            base.OnCaleWidth();
        }

        protected override void OnLocked(bool isLock)
        {
            base.OnLocked(isLock);
            if (m_DropNumber.number != null)
            {
                // Locking the statement also locks the dropped number.
                m_DropNumber.number.locked = isLock;
            }
        }

        public override void Save()
        {
            base.Save();

            // A null variable leaves the model's previous variable in place.
            if (m_Variable != null)
            {
                codeState.variable = m_Variable;
            }
            if (m_DropNumber.number != null)
            {
                // The number saves itself first, so the value copied next is current.
                m_DropNumber.number.Save();
                codeState.number = m_DropNumber.number.val;
            }
        }

        #region IParamOperator implementation
        public RectTransform GetOperatorButtonRect()
        {
            // Rect used to position the operator window.
            return m_OperatorText.rectTransform;
        }
        #endregion

        #region IDropNumber implementation

        public DropNumber[] GetDropComponets()
        {
            // A locked statement offers no drop targets.
            if (m_Locked)
            {
                return null;
            }
            return new DropNumber[] { m_DropNumber };
        }

        #endregion
    }
}
