/*
 * Attack statement whose executor lives in the shared base field and is cast to the attack
 * interface on each read. The result is whatever error code the executor's attack step returns.
 */
namespace Client.Game.Code
{
    public class BehaviorAttack : Behavior
    {
        public new IExecutorAttack behaviorExecutor { get => (IExecutorAttack)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorAttack() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorAttack"></param>
        public BehaviorAttack(IExecutorAttack executorAttack)
        {
            this.m_BehaviorExecutor = executorAttack;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            return this.behaviorExecutor.OnExecuteAttack();
        }
    }
}
