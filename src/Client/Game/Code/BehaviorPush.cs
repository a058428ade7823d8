/*
 * Push statement with no parameters of its own: the executor, cast to the push interface on read,
 * performs the push and its error code becomes the result. Only the inherited player is
 * serialized.
 */
namespace Client.Game.Code
{
    public class BehaviorPush : Behavior
    {
        public new IExecutorPush behaviorExecutor { get => (IExecutorPush)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorPush() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorPush"></param>
        public BehaviorPush(IExecutorPush executorPush)
        {
            this.m_BehaviorExecutor = executorPush;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            return this.behaviorExecutor.OnExecutePush();
        }
    }
}
