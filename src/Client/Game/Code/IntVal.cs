/*
 * Integer values for scripts, in three forms. IntVal holds a literal, IntValVariable is a named
 * slot whose value starts as UNDIFINE_VALUE, and IntValOperation computes its value from two
 * operands each time it is read. Named placeholders are bound at compile time: CompileVariate
 * replaces an operand whose name matches the given variable, so several nodes come to share one
 * IntValVariable. Each form serializes only the keys that its DeserializeParam reads back.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class IntVal : Variate<int>, ICodeSerialize
    {
        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            writer.WritePropertyName("val");
            writer.Write(m_Val);
        }

        public virtual void DeserializeParam(JsonData jsonData)
        {
            MJson.Parse(jsonData, "val", ref m_Val);
        }

        public IntVal() { }
        public IntVal(int v) : base(v) { }
        /// <summary>
        /// int.MinValue marks a value that has not been set or computed; SentenceWhile checks for
        /// it before running.
        /// </summary>
        public const int UNDIFINE_VALUE = int.MinValue;
        /// <summary>
        /// These are single shared instances, so a change made through val is seen by every holder.
        /// </summary>
        public static IntVal one = new IntVal(1);
        public static IntVal zero = new IntVal(0);
        public static IntVal minusOne = new IntVal(-1);
    }

    /// <summary>
    /// 可变数字
    /// </summary>
    public class IntValVariable : IntVal
    {
        private string m_ValName;

        public override int val { get { return base.val; } set { base.val = value; } }
        /// <summary>
        /// Falls back to the number's text when there is no name; for example, an unnamed variable
        /// holding 7 shows "7".
        /// </summary>
        public string valName { get { return string.IsNullOrEmpty(m_ValName) ? m_Val.ToString() : m_ValName; } }
        public bool isVariable { get { return !string.IsNullOrEmpty(m_ValName); } }

        public IntValVariable() : base(UNDIFINE_VALUE) { m_ValName = string.Empty; }
        public IntValVariable(int v) : base(v) { m_ValName = string.Empty; }
        public IntValVariable(string n) : base(UNDIFINE_VALUE) { this.m_ValName = n; }

        /// <summary>
        /// True only when this variable has a name and both names match; an unnamed placeholder
        /// never accepts a binding.
        /// </summary>
        public bool CanAssign(IntValVariable intVal)
        {
            if (!isVariable)
                return false;
            return m_ValName.Equals(intVal.m_ValName);
        }

        /// <summary>
        /// Writes only the name and not the value, and DeserializeParam reads back only the name,
        /// so a loaded variable keeps the value its constructor set.
        /// </summary>
        public override void OnSerializeParam(JsonWriter writer)
        {
            writer.WritePropertyName("val_name");
            writer.Write(m_ValName);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            MJson.Parse(jsonData, "val_name", ref m_ValName);
        }

        public override void Restore()
        {
            base.Restore();
            // Restores the unset marker after Expression's reset, so a variable that was
            // initialized reads as undefined again.
            m_Val = IntValVariable.UNDIFINE_VALUE;
        }

        public override string ToString()
        {
            return valName;
        }
    }
    public class IntValOperation : IntVal
    {
        private IntVal m_VariableLeft;
        private IntVal m_VariableRight;
        private OperatorType m_OperatorType;
        public IntVal variableLeft { get { return m_VariableLeft; } set { m_VariableLeft = value; } }
        public IntVal variableRight { get { return m_VariableRight; } set { m_VariableRight = value; } }
        /// <summary>
        /// Computed on every read; assignments are discarded.
        /// </summary>
        public override int val { get { return this.OperationResult(); } set { } }
        public OperatorType operatorType { get { return m_OperatorType; } set { m_OperatorType = value; } }
        public IntValOperation()
        {
            m_VariableLeft = null;
            m_VariableRight = null;
            m_OperatorType = OperatorType.ADD;
        }

        public IntValOperation(IntVal left, IntVal right)
        {
            m_VariableLeft = left;
            m_VariableRight = right;
            m_OperatorType = OperatorType.ADD;
        }

        protected int OperationResult()
        {
            // A missing operand, or an operator other than the four handled, yields
            // UNDIFINE_VALUE. Example: operands 7 and 2 give 9 for ADD, 5 for SUB, 14 for MUL and
            // 3 for DIV, which truncates.
            if (m_VariableLeft == null || m_VariableRight == null)
                return IntValVariable.UNDIFINE_VALUE;
            if (m_OperatorType == OperatorType.ADD)
                return m_VariableLeft.val + m_VariableRight.val;
            else if (m_OperatorType == OperatorType.SUB)
                return m_VariableLeft.val - m_VariableRight.val;
            else if (m_OperatorType == OperatorType.MUL)
                return m_VariableLeft.val * m_VariableRight.val;
            else if (m_OperatorType == OperatorType.DIV)
                return m_VariableLeft.val / m_VariableRight.val;
            else
                return IntValVariable.UNDIFINE_VALUE;
        }

        public override void OnSerializeParam(JsonWriter writer)
        {
            writer.WritePropertyName("left");
            this.variableLeft.Serialize(writer);
            writer.WritePropertyName("right");
            this.variableRight.Serialize(writer);
            this.SerializeOperator(writer, this.operatorType);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            this.variableLeft = this.DeserializeVariate(jsonData, "left");
            this.variableRight = this.DeserializeVariate(jsonData, "right");
            this.operatorType = DeserializeOperator(jsonData);
        }

        /// <summary>
        /// An operand is replaced only if it is an IntValVariable whose name equals the given
        /// variable's; literal and operation operands are kept.
        /// </summary>
        public override void CompileVariate(IntValVariable variate)
        {
            if (variate == null)
                return;
            if (m_VariableLeft != null)
            {
                IntValVariable leftVariable = m_VariableLeft as IntValVariable;
                if (leftVariable != null && leftVariable.CanAssign(variate))
                    m_VariableLeft = variate;
            }
            if (m_VariableRight != null)
            {
                IntValVariable leftVariable = m_VariableRight as IntValVariable;
                if (leftVariable != null && leftVariable.CanAssign(variate))
                    m_VariableRight = variate;
            }
        }
    }
}
