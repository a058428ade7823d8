/*
 * Runs behavior statements by handing each step to an executor actor. Preparation notifies the
 * executor before the state's own preparation, and execution simply stays in the executing state.
 * The executor's define id is saved and restored as the player parameter.
 */
namespace Client.Game.Code
{
    public class Behavior : CodeState, IBehaviorExecutor, ICodeSerialize
    {
        protected IExecutorActor m_BehaviorExecutor;

        public IExecutorActor behaviorExecutor { get => this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        protected override void OnPrepare()
        {
            if (this.m_BehaviorExecutor != null)
            {
                this.m_BehaviorExecutor.OnPrepare(this);
            }
            base.OnPrepare();
        }

        protected override ErrorCode OnExecute()
        {
            return ErrorCode.Executing;
        }

        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializePlayer(writer, this.behaviorExecutor.GetDefineId());
        }

        public virtual void DeserializeParam(LitJson.JsonData jsonData)
        {
            // Assigns through this base-typed property, so a subclass casts the restored player to
            // its own interface only when it reads it.
            this.behaviorExecutor = Expression.DeserializePlayer(jsonData);
        }
    }
}
