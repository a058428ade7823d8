/*
 * Face statement built on the turn statement: it inherits the turn's number, its minus-one default
 * and its serialization, but passes the number to the executor's face step instead of the turn
 * step.
 */
namespace Client.Game.Code
{
    public class BehaviorFace : BehaviorTurn
    {
        public new IExecutorFace behaviorExecutor { get => (IExecutorFace)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorFace() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorFace"></param>
        public BehaviorFace(IExecutorFace executorFace)
        {
            this.m_BehaviorExecutor = executorFace;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            // A value of int.MinValue is taken as an undefined variable: the state errors with
            // UndefineVar and the executor is not called.
            if (this.number.val == int.MinValue)
            {
                this.Error();
                return ErrorCode.UndefineVar;
            }
            return this.behaviorExecutor.OnExecuteFace(this.number.val);
        }
    }
}
