/*
 * Wait-until statement that re-evaluates a condition on every update. The executor decides from
 * that result and the condition's CanFinish whether to keep waiting, finish or fail. Execution
 * starts only when a condition is present, and Restore resets both the condition and the cached
 * result. The condition is serialized as a nested object beside the player.
 */
namespace Client.Game.Code
{
    public class BehaviorWaitUntil : Behavior
    {
        protected Condition m_Condition;

        private bool m_CanExecute = false;

        public new IExecutorWaitUntil behaviorExecutor { get => (IExecutorWaitUntil)this.m_BehaviorExecutor; set => this.m_BehaviorExecutor = value; }

        public Condition condition { get => this.m_Condition; set => this.m_Condition = value; }

        public BehaviorWaitUntil() { }

        public BehaviorWaitUntil(Condition condition)
        {
            this.m_Condition = condition;
        }

        /// <summary>
        /// 执行
        /// </summary>
		/// <returns></returns>
        protected override ErrorCode OnExecute()
        {
            // Without a condition there is nothing to wait on, so the state errors with
            // ErrorCode.Error.
            if (this.m_Condition == null)
            {
                this.Error();
                return ErrorCode.Error;
            }
            this.m_CanExecute = this.m_Condition.Execute();
            // Behavior.OnExecute returns Executing, which leaves the actual waiting to
            // OnUpdateExecute.
            return base.OnExecute();
        }

        public override ErrorCode OnUpdateExecute()
        {
            this.m_CanExecute = this.m_Condition.Execute();
            this.m_ErrorCode = this.behaviorExecutor.OnExecuteWaitUntil(this.m_CanExecute, this.m_Condition.CanFinish());
            // Relies on ErrorCode ordering: any code above Finish is an error, Finish ends the
            // state, and any other code leaves the state as it is.
            if (this.m_ErrorCode > ErrorCode.Finish)
            {
                this.Error();
            }
            if (this.m_ErrorCode == ErrorCode.Finish)
            {
                this.Finish();
            }
            return this.m_ErrorCode;
        }

        public override void Restore()
        {
            if (this.m_Condition != null)
            {
                this.m_Condition.Restore();
            }
            this.m_CanExecute = false;
            base.Restore();
        }

        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);

            // A null condition writes no condition key at all.
            if (this.condition != null)
            {
                writer.WritePropertyName(Client.Game.Code.CodeSerialize.CONDITION_KEY);
                this.condition.Serialize(writer);
            }
        }

        public override void DeserializeParam(LitJson.JsonData jsonData)
        {
            base.DeserializeParam(jsonData);

            var condCmd = Expression.DeserializeSub(jsonData, Client.Game.Code.CodeSerialize.CONDITION_KEY);
            this.condition = Expression.DeserializeObject<Condition>(condCmd);
        }
    }
}
