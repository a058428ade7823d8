/*
 * Wait statement holding an IntVal amount that is passed to the executor's wait step. Like move,
 * it defaults to zero, can be rebound to a declared variable by its block, and serializes the
 * number after the player.
 */
namespace Client.Game.Code
{
    public class BehaviorWait : Behavior, INumber
    {
        private IntVal m_Number;

        public IntVal number { get => this.m_Number; set => this.m_Number = value; }

        public new IExecutorWait behaviorExecutor { get => (IExecutorWait)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorWait()
        {
            this.m_Number = IntVal.zero;
        }

        public BehaviorWait(IExecutorWait executorWait)
        {
            this.m_Number = IntVal.zero;
            this.m_BehaviorExecutor = executorWait;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            // An int.MinValue amount means the variable was never defined, so the state errors
            // instead of waiting.
            if (this.m_Number.val == int.MinValue)
            {
                this.Error();
                return ErrorCode.UndefineVar;
            }
            return this.behaviorExecutor.OnExecuteWait(this.m_Number.val);
        }

        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeNumber(writer, this.number);
        }

        public override void DeserializeParam(LitJson.JsonData jsonData)
        {
            // Player first through the base, then the amount via DeserializeVariate.
            base.DeserializeParam(jsonData);
            this.number = DeserializeVariate(jsonData);
        }
    }
}
