/*
 * Tests a direction against a target through an IEqualDirect executor, which also reports, through
 * an out value, whether the owning statement may finish.
 */
using LitJson;
using Client.Framework;
using Client.Game.Role;

namespace Client.Game.Code
{
    /// <summary>
    /// 方向与目标的关系
    /// </summary>
    public class ConditionEqualDirect : ConditionEqual<int>, ICodeSerialize, IDirect
    {
        protected IEqualDirect m_BehaviorExecutor;
        protected int m_Direct;
        private bool m_CanFinished;
        public IEqualDirect behaviorExecutor { get { return m_BehaviorExecutor; } set { m_BehaviorExecutor = value; } }
        public int direct { get { return m_Direct; } set { m_Direct = value; } }
        public ConditionEqualDirect()
        {
            m_BehaviorExecutor = null;
            m_Direct = 1;
            m_CanFinished = false;
        }

        public override bool Execute()
        {
            // The executor writes m_CanFinished on each call, so CanFinish reports the result of
            // the last Execute.
            return m_BehaviorExecutor.EqualDirect(leftTarget, m_Direct, out m_CanFinished);
        }

        public override bool CanFinish()
        {
            return m_CanFinished;
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            // Stores the executor's define id under "player" and the target under "number", and
            // DeserializeParam reads both back.
            this.SerializePlayer(writer, this.behaviorExecutor.GetDefineId());
            this.SerializeNumber(writer, this.leftTarget);
            this.SerializeInt(writer, "direct", this.direct);
        }

        public void DeserializeParam(JsonData jsonData)
        {
            this.behaviorExecutor = (IEqualDirect)Expression.DeserializePlayer(jsonData);
            // A nested number node is evaluated once here, so leftTarget keeps that value
            // afterwards.
            leftTarget = Expression.DeserializeNumber(jsonData).val;
            MJson.Parse(jsonData, "direct", ref m_Direct);
        }
    }
}
