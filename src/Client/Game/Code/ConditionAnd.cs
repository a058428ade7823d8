/*
 * Combines two child conditions with logical AND and saves and loads them in the nested JSON
 * format that Expression defines.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// && 且比较条件
    /// </summary>
    public class ConditionAnd : Condition, ICodeSerialize
    {
        private Condition m_LeftCondition;
        private Condition m_RightCondition;
        public Condition leftCondition { get { return m_LeftCondition; } set { m_LeftCondition = value; } }
        public Condition rightCondition { get { return m_RightCondition; } set { m_RightCondition = value; } }
        /// <summary>
        /// Without arguments both children are base Conditions, so the result is true until they
        /// are replaced.
        /// </summary>
        public ConditionAnd()
        {
            m_LeftCondition = new Condition();
            m_RightCondition = new Condition();
        }

        public ConditionAnd(Condition left, Condition right)
        {
            this.m_LeftCondition = left;
            this.m_RightCondition = right;
        }

        public override bool Execute()
        {
            // Short-circuits: when the left child fails, the right child's Execute is not called,
            // so a counter on the right does not advance.
            return m_LeftCondition.Execute() && m_RightCondition.Execute();
        }

        public override bool CanFinish()
        {
            return m_LeftCondition.CanFinish() && m_RightCondition.CanFinish();
        }


        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            // A null child is skipped, so its key is absent from the output.
            if (this.leftCondition != null)
            {
                writer.WritePropertyName("left");
                this.leftCondition.Serialize(writer);
            }
            if (this.rightCondition != null)
            {
                writer.WritePropertyName("right");
                this.rightCondition.Serialize(writer);
            }
        }

        public void DeserializeParam(JsonData jsonData)
        {
            // Each child is rebuilt from its own serialized entry by DeserializeObject, which
            // returns null when that entry cannot be built into a Condition.
            CmdSerializeData sub = Expression.DeserializeSub(jsonData, "left");
            this.leftCondition = Expression.DeserializeObject<Condition>(sub);
            sub = Expression.DeserializeSub(jsonData, "right");
            this.rightCondition = Expression.DeserializeObject<Condition>(sub);
        }
    }
}
