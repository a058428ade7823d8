/*
 * A counted loop: its condition is a ConditionCounter built in the constructor, and number is that
 * counter's maximum. At each block end the counter is checked without using up a count, and while
 * counts remain the block is reset for another pass.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class SentenceWhile : SentenceCondition, INumber
    {
        public IntVal number
        {
            get { return this.condition.maxCount; }
            set { this.condition.maxCount = value; }
        }
        public ConditionCounter condition { get { return (ConditionCounter)m_Condition; } }

        public SentenceWhile() : base(new ConditionCounter())
        {
        }

        /// <summary>
        /// 具体执行
        /// </summary>
        protected override ErrorCode OnExecute()
        {
            // An unbound count stops the loop with UndefineVar before any pass.
            if (number.val == IntVal.UNDIFINE_VALUE)
            {
                this.Error();
                return ErrorCode.UndefineVar;
            }
            return base.OnExecute();
        }

        /// <summary>
        /// 块尾
        /// </summary>
        /// <returns></returns>
        protected override ErrorCode OnBlockEnd()
        {
            if (!condition.CanExecute())
                return base.OnBlockEnd();
            this.LoopRestore();
            return ErrorCode.Executing;
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeNumber(writer, this.number);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            // The count is read first and stored in the constructor's counter, and the inherited
            // block data is read after it.
            this.number = this.DeserializeVariate(jsonData);
            base.DeserializeParam(jsonData);
        }
    }
}
