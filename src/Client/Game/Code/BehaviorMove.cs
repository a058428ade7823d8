/*
 * Move statement carrying an IntVal step count that the enclosing block may replace with a
 * declared variable. Execution forwards the number's current value to the executor's move step,
 * and the number is serialized after the base player parameter.
 */
namespace Client.Game.Code
{
    public class BehaviorMove : Behavior, INumber
    {
        private IntVal m_Number;

        public IntVal number { get => this.m_Number; set => this.m_Number = value; }

        public new IExecutorMove behaviorExecutor { get => (IExecutorMove)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorMove()
        {
            // Zero until deserialization or variable binding supplies a real number.
            this.m_Number = IntVal.zero;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorMove"></param>
        public BehaviorMove(IExecutorMove executorMove)
        {
            this.m_Number = IntVal.zero;
            this.m_BehaviorExecutor = executorMove;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            // int.MinValue is the undefined-variable marker, so the executor never receives it.
            if (this.m_Number.val == int.MinValue)
            {
                this.Error();
                return ErrorCode.UndefineVar;
            }
            return this.behaviorExecutor.OnExecuteMove(this.m_Number.val);
        }

        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeNumber(writer, this.number);
        }

        public override void DeserializeParam(LitJson.JsonData jsonData)
        {
            // The base restores the player first, then the number is read through
            // DeserializeVariate.
            base.DeserializeParam(jsonData);
            this.number = DeserializeVariate(jsonData);
        }
    }
}
