/*
 * Wait command block whose count sits in a drop slot that can hold a number widget, with a default
 * of one. Slot changes recompute the width and relayout the function panel. Locking spreads to the
 * widget in the slot, and Save copies its value into the command.
 */
using Client.Game.Code;
using LitJson;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// 睡觉
    /// </summary>
    public class UIBehaviorWait : UICodeBehavior, IDropNumber
    {
        private DropNumber m_DropNumber;

        public BehaviorWait codeState
        {
            get { return (BehaviorWait)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            codeState = new BehaviorWait();
            m_DropNumber = GetComponentInChildren<DropNumber>();
            if (m_DropNumber != null)
            {
                m_DropNumber.Initialize();
                m_DropNumber.onChildrenChanged += OnWidthChanged;
                // An empty slot gets no default; only an existing widget is set to one.
                if (m_DropNumber.number != null)
                    m_DropNumber.number.val = IntVal.one;
            }
            base.OnAwake();
        }

        protected override void OnCaleWidth()
        {
            Vector2 size = rectTransform.sizeDelta;

            // The starting width plus the slot's extra size, e.g. 100 + 25 = 125; the height stays
            // as it is.
            size.x = m_InitSize.x + m_DropNumber.addSize.x;
            rectTransform.sizeDelta = size;
            base.OnCaleWidth();
        }

        protected override void OnLocked(bool isLock)
        {
            base.OnLocked(isLock);

            if (m_DropNumber.number != null)
                m_DropNumber.number.locked = isLock;
        }

        public override void Save()
        {
            base.Save();
            if (m_DropNumber.number != null)
            {
                m_DropNumber.number.Save();
                codeState.number = m_DropNumber.number.val;
            }

        }

        public DropNumber[] GetDropComponets()
        {
            // A locked block returns no slots, so drops into it are refused.
            if (m_Locked)
                return null;
            return new DropNumber[] { m_DropNumber };
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            // A variable or operation comes back as a new widget, so the slot takes the returned
            // one. The lock is applied by the base call afterwards and reaches it.
            m_DropNumber.number = DeserializeNumber(jsonData, m_DropNumber.number);
            base.DeserializeParam(jsonData);
        }
    }
}
