/*
 * Wait-until command block whose condition sits in a drop slot. Unlike the numeric blocks, it runs
 * the base awake step before creating its command, and the slot gets no default content. Slot
 * changes recompute the width and relayout the function, locking spreads to the dropped condition,
 * and Save stores that condition's expression in the command.
 */
using Client.Game.Code;
using LitJson;
using UnityEngine;

namespace Client
{
	public class UIBehaviorWaitUntil : UICodeBehavior, IDropCondition
    {
        private DropCondition m_DropCondition;

        public BehaviorWaitUntil codeState
        {
            get { return (BehaviorWaitUntil)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            codeState = new BehaviorWaitUntil();
            m_DropCondition = cachedGameObject.GetComponentInChildren<DropCondition>();
            if (m_DropCondition != null)
            {
                m_DropCondition.Initialize();
                m_DropCondition.onChildrenChanged += OnWidthChanged;
            }
        }

        protected override void OnCaleWidth()
        {
            Vector2 size = rectTransform.sizeDelta;

            // Example: a starting width of 150 plus a condition slot 60 wider gives 210.
            size.x = m_InitSize.x + m_DropCondition.addSize.x ;
            rectTransform.sizeDelta = size;
            base.OnCaleWidth();
        }

        protected override void OnLocked(bool isLock)
        {
            base.OnLocked(isLock);

            if (m_DropCondition.condition != null)
                m_DropCondition.condition.locked = isLock;
        }

        public override void Save()
        {
            base.Save();
            SaveCondition();
        }

        private void SaveCondition()
        {
            if (m_DropCondition.condition != null)
            {
                m_DropCondition.condition.Save();
                // The condition widget saves first, then its expression goes into the command;
                // with an empty slot the command's condition is left unchanged.
                codeState.condition = m_DropCondition.condition.condition;
            }
        }

        public DropCondition[] GetDropComponets()
        {
            // Locked blocks return null, so no condition can be dropped in.
            if (m_Locked)
                return null;
            return new DropCondition[] { m_DropCondition };
        }

        public override void DeserializeParam(JsonData jsonData)
        {

            // Reads the nested 'condition' command; when it is absent, the slot keeps whatever it
            // already holds.
            CmdSerializeData cmd = Game.Code.Expression.DeserializeSub(jsonData, "condition");
            if ( cmd != null )
            {
                // The condition widget is built from its config id, bound to this block's function
                // panel and created without a parent, then loaded from its own parameters before
                // it is put into the slot.
                UICondition cond = CodeDeserialize.CreateCmdBase(CmdConfig.Singleton.GetData(cmd.id), m_CurEditFunc, null) as UICondition;
                cond.DeserializeParam(JsonMapper.ToObject(cmd.param));
                m_DropCondition.condition = cond;
            }
            

            // This runs after the slot is filled, so the lock read by the base call reaches the
            // new condition.
            base.DeserializeParam(jsonData);
        }
    }
}
