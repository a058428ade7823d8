/*
 * Applies an arithmetic change to a named variable, like i += n, in a single Execute: the
 * variable's value is updated in place and the statement finishes at once. CompileVariate binds
 * the placeholder to the shared variable, so other nodes that use that name see the change.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class SentenceChgVar : CodeState, ICodeSerialize, INumber
    {
        private IntValVariable m_Variable;

        private IntVal m_Number;

        private OperatorType m_OperatorType;

        public IntValVariable variable { get { return m_Variable; } set { m_Variable = value; } }
        public IntVal number { get { return m_Number; } set { m_Number = value; } }
        public OperatorType operatorType { get { return m_OperatorType; } set { m_OperatorType = value; } }
        public SentenceChgVar()
        {
            m_Number = IntVal.zero;
            m_OperatorType = OperatorType.ADD;
        }

        public SentenceChgVar(IntValVariable ivv)
        {
            m_Number = IntVal.zero;
            m_OperatorType = OperatorType.ADD;
            this.m_Variable = ivv;
        }

        /// <summary>
        /// 执行主动作
        /// </summary>
        protected override ErrorCode OnExecute()
        {
            // Without a variable or a number, the statement ends in Error and nothing changes.
            if (m_Variable == null || m_Number == null)
            {
                this.Error();
                return ErrorCode.Error;
            }
            this.OperationResult();
            this.Finish();
            return ErrorCode.Finish;
        }

        protected void OperationResult()
        {
            // Example: a variable at 10 and a number of 3 give 13 for ADD, 7 for SUB, 30 for MUL
            // and 3 for DIV; any other operator leaves the variable at 10.
            if (m_OperatorType == OperatorType.ADD)
                m_Variable.val += m_Number.val;
            else if (m_OperatorType == OperatorType.SUB)
                m_Variable.val -= m_Number.val;
            else if (m_OperatorType == OperatorType.MUL)
                m_Variable.val *= m_Number.val;
            else if (m_OperatorType == OperatorType.DIV)
                m_Variable.val /= m_Number.val;
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeVariate(writer, this.variable);
            this.SerializeNumber(writer, this.number);
            this.SerializeOperator(writer, this.operatorType);
        }

        public override void CompileVariate(IntValVariable variate)
        {
            if (m_Variable == null || variate == null)
                return;
            // Only a variable with the same name replaces the placeholder.
            if (!m_Variable.CanAssign(variate))
                return;
            m_Variable = variate;
        }

        public void DeserializeParam(JsonData jsonData)
        {
            // number accepts a bare int or a nested node; variate must load as an IntValVariable
            // for the cast to succeed.
            this.number = this.DeserializeVariate(jsonData);
            this.variable = (IntValVariable)this.DeserializeVariate(jsonData, "variate");
            this.operatorType = Expression.DeserializeOperator(jsonData);
        }
    }
}
