/*
 * Press statement with no parameters of its own: the executor, cast to the press interface on
 * read, performs the press and its error code becomes the result. Only the inherited player is
 * serialized.
 */
namespace Client.Game.Code
{
    public class BehaviorPress : Behavior
    {
        public new IExecutorPress behaviorExecutor { get => (IExecutorPress)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public BehaviorPress() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="executorPress"></param>
        public BehaviorPress(IExecutorPress executorPress)
        {
            this.m_BehaviorExecutor = executorPress;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            return this.behaviorExecutor.OnExecutePress();
        }
    }
}
