/*
 * Inverts one child condition and stores it under the "condition" key.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// ! 非比较条件
    /// </summary>
    public class ConditionNot : Condition, ICodeSerialize
    {
        private Condition m_Condition;
        public Condition condition { get { return m_Condition; } set { m_Condition = value; } }
        public ConditionNot()
        {
            // By default the child always passes, so the negation fails until a child is set.
            m_Condition = new Condition();
        }
        public ConditionNot(Condition condition)
        {
            m_Condition = condition;
        }
        public override bool Execute()
        {
            // Only Execute is inverted; CanFinish is inherited and returns true.
            return !m_Condition.Execute();
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            if (this.condition != null)
            {
                writer.WritePropertyName("condition");
                this.condition.Serialize(writer);
            }
        }

        public void DeserializeParam(JsonData jsonData)
        {
            // Rebuilds the child from its serialized entry; an entry that cannot be built leaves
            // the child null.
            CmdSerializeData sub = Expression.DeserializeSub(jsonData, "condition");
            this.condition = Expression.DeserializeObject<Condition>(sub);
        }
    }
}
