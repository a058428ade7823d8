/*
 * Assigns a number to a named variable in a single Execute, then finishes. Restore also puts the
 * variable back to UNDIFINE_VALUE, and CompileVariate binds the placeholder to the shared variable
 * with the same name.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// i = 100; 初始化数字变量
    /// </summary>
    public class SentenceInitVar : CodeState, ICodeSerialize, INumber
    {
        private IntValVariable m_Variable;

        private IntVal m_Number;

        public IntValVariable variable { get { return m_Variable; } set { m_Variable = value; } }
        public IntVal number { get { return m_Number; } set { m_Number = value; } }

        public SentenceInitVar()
        {
            m_Number = IntVal.zero;
        }

        public SentenceInitVar(IntValVariable ivv)
        {
            m_Number = IntVal.zero;
            this.m_Variable = ivv;
        }

        /// <summary>
        /// 执行主动作
        /// </summary>
        protected override ErrorCode OnExecute()
        {
            if (m_Variable == null || m_Number == null)
            {
                this.Error();
                return ErrorCode.Error;
            }
            // The number is read once here; for an operation node this is its result at this
            // moment.
            m_Variable.val = m_Number.val;
            this.Finish();
            return ErrorCode.Finish;
        }

        public override void Restore()
        {
            base.Restore();
            // The variable is restored along with the statement, so it reads as unset until this
            // statement runs again.
            m_Variable.Restore();
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            this.SerializeVariate(writer, this.variable);
            this.SerializeNumber(writer, this.number);
        }

        public override void CompileVariate(IntValVariable variate)
        {
            if (m_Variable == null || variate == null)
                return;
            // A variable with a different name is ignored.
            if (!m_Variable.CanAssign(variate))
                return;
            m_Variable = variate;
        }

        public void DeserializeParam(JsonData jsonData)
        {
            // number accepts a bare int or a nested node; variate is cast to IntValVariable.
            this.number = this.DeserializeVariate(jsonData);
            this.variable = (IntValVariable)this.DeserializeVariate(jsonData, "variate");
        }
    }
}
