/*
 * Turn statement with an IntVal amount that an enclosing block can rebind to a declared variable.
 * Execution rejects the undefined marker and otherwise hands the value to the executor's turn
 * step. The face statement inherits this number handling and serialization.
 */
namespace Client.Game.Code
{
    public class BehaviorTurn : Behavior, INumber
    {
        private IntVal m_Number;

        public IntVal number { get => this.m_Number; set => this.m_Number = value; }

        public new IExecutorTurn behaviorExecutor { get => (IExecutorTurn)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorTurn()
        {
            // Starts at IntVal.minusOne rather than the zero used by move and wait, and both
            // constructors keep this default.
            this.m_Number = IntVal.minusOne;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorTurn"></param>
        public BehaviorTurn(IExecutorTurn executorTurn)
        {
            this.m_Number = IntVal.minusOne;
            this.m_BehaviorExecutor = executorTurn;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            // The undefined marker puts the state in error with UndefineVar before any executor
            // call.
            if (this.number.val == int.MinValue)
            {
                this.Error();
                return ErrorCode.UndefineVar;
            }
            return this.behaviorExecutor.OnExecuteTurn(this.number.val);
        }

        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeNumber(writer, this.number);
        }

        public override void DeserializeParam(LitJson.JsonData jsonData)
        {
            base.DeserializeParam(jsonData);
            // Player first through the base, then the amount via DeserializeVariate, matching the
            // order OnSerializeParam writes them.
            this.number = DeserializeVariate(jsonData);
        }
    }
}
