/*
 * A condition loop: the condition is evaluated in OnExecute, and at block end the block is reset
 * for another pass while the stored answer is true. The condition is saved under "condition" next
 * to the block's data.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// A while loop on a condition: the block runs, and repeats, while the condition holds.
    /// </summary>
    public class SentenceWhileC : SentenceCondition, ICondition
    {
        public SentenceWhileC() : base()
        { }

        public SentenceWhileC(Condition condition) : base(condition)
        {
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            if (this.condition != null)
            {
                writer.WritePropertyName("condition");
                this.condition.Serialize(writer);
            }
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            CmdSerializeData sub = Expression.DeserializeSub(jsonData, "condition");
            // The condition is read before the block data, the reverse of SentenceIf's order.
            this.condition = Expression.DeserializeObject<Condition>(sub);
            base.DeserializeParam(jsonData);
        }

        protected override ErrorCode OnExecute()
        {
            if (m_Condition == null)
            {
                this.Error();
                return ErrorCode.Error;
            }
            m_CanExecute = m_Condition.Execute();
            return ErrorCode.Executing;
        }

        protected override ErrorCode OnBlockEnd()
        {
            //副语句块结束后，如果while循环条件继续满足继续循环讲语句重置为初始状态。
            if (!m_CanExecute)
                return base.OnBlockEnd();
            // m_CanExecute is set only in OnExecute, and LoopRestore keeps its value.
            this.LoopRestore();
            return ErrorCode.Executing;
        }
    }
}
