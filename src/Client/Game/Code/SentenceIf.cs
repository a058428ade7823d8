/*
 * An if block: SentenceCondition supplies the run logic, and this class saves and loads the
 * condition under the "condition" key next to the block's own data.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class SentenceIf : SentenceCondition, ICondition
    {
        public SentenceIf() : base()
        {
        }

        public SentenceIf(Condition condition) : base(condition)
        {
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

        public override void DeserializeParam(JsonData jsonData)
        {
            // Block data is read first, then the condition.
            base.DeserializeParam(jsonData);
            CmdSerializeData sub = Expression.DeserializeSub(jsonData, "condition");
            this.condition = Expression.DeserializeObject<Condition>(sub);
        }
    }
}
