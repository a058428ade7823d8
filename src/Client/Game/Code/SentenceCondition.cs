/*
 * Shared base for if and while blocks. OnExecute evaluates the condition once and stores the
 * answer. Each later update runs the block body when the answer was true, or otherwise calls
 * OnConditionFalse, which ends the block by default.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// 条件语句块
    /// if(条件){}
    /// while(条件){}
    /// </summary>
    public class SentenceCondition : CodeBlock
    {
        protected Condition m_Condition;
        protected bool m_CanExecute;

        public Condition condition { get { return m_Condition; } set { m_Condition = value; } }
        public SentenceCondition() : base() { }

        public SentenceCondition(Condition condition) : this()
        {
            m_Condition = condition;
        }

        protected override ErrorCode OnExecute()
        {
            if (m_Condition == null)
            {
                this.Error();
                return ErrorCode.Error;
            }
            this.m_CanExecute = m_Condition.Execute();
            return ErrorCode.Executing;
        }

        public override ErrorCode OnUpdateExecute()
        {
            if (m_CanExecute)
                return base.OnUpdateExecute();
            else
                return this.OnConditionFalse();
        }

        protected virtual ErrorCode OnConditionFalse()
        {
            return OnBlockEnd();
        }

        public override void Restore()
        {
            if (m_Condition != null)
                m_Condition.Restore();
            this.m_CanExecute = false;
            base.Restore();
        }

        /// <summary>
        /// Resets only the block through CodeBlock's Restore and keeps the condition's state and
        /// m_CanExecute, so a counter keeps its count across loop passes.
        /// </summary>
        protected void LoopRestore()
        {
            base.Restore();
        }
    }
}
