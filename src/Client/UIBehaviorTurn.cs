/*
 * Editor block for the turn command with one numeric parameter. On first initialization it finds a
 * child number widget, sets it to minus one and registers itself as that widget's parameter owner.
 * Save writes the widget's value into the command, and loading fills the widget from the JSON
 * 'number' entry.
 */
using Client.Game.Code;
using LitJson;
using UnityEngine;

namespace Client
{
    public class UIBehaviorTurn : UICodeBehavior, IParamNumber
    {
        private UIIntVal m_Number;

        public BehaviorTurn codeState
        {
            get { return (BehaviorTurn)m_Expression; }
            set { base.codeState = value; }
        }

        public UIIntVal number
        {
            get { return m_Number; }
            set { m_Number = value; }
        }

        protected override void OnAwake()
        {
            codeState = new BehaviorTurn();
            m_Number = GetComponentInChildren<UIIntValIcon>();
            if (m_Number != null)
            {
                m_Number.Initialize();
                m_Number.paramNumber = this;
                // Turning starts at minus one, while the face block starts at one.
                m_Number.val = IntVal.minusOne;
            }
            base.OnAwake();
        }

        public override void Save()
        {
            base.Save();
            if (m_Number != null)
            {
                // The widget saves first, so its own value is current before it is copied into the
                // command.
                m_Number.Save();
                codeState.number = m_Number.val;
            }
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            DeserializeNumber(jsonData, m_Number);
            base.DeserializeParam(jsonData);
        }
    }
}
