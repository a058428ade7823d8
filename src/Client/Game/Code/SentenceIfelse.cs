/*
 * An if-else block: the if branch runs through SentenceIf, and a second CodeBlock holds the else
 * statements. When the condition is false, OnExecute starts the else block, and later updates hand
 * off to it and copy its Break or Error state. Once the else block reports Finished, the statement
 * goes to OnBlockEnd. Compile, ClearCode and Restore handle both blocks together.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    /************************************************************************/
    /*************************     if else 语句块    **************************/
    /************************************************************************/
    public class SentenceIfelse : SentenceIf
    {
        private CodeBlock m_ElseBlock;
        public override void OnSerializeParam(JsonWriter writer)
        {
            base.OnSerializeParam(writer);
            writer.WritePropertyName("subs_else");
            m_ElseBlock.SerializeSubCodes(writer);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            base.DeserializeParam(jsonData);
            m_ElseBlock.DeserializeSubCodes(jsonData, "subs_else");
        }

        /// <summary>
        /// Example: a base count of 4 and an else count of 3 give 6.
        /// </summary>
        public override int count { get { return base.count + this.m_ElseBlock.count - 1; } }

        public SentenceIfelse() : base()
        {
            m_ElseBlock = new CodeBlock();
        }

        public SentenceIfelse(Condition condition) : base(condition)
        {
            m_ElseBlock = new CodeBlock();
        }

        /// <summary>
        /// 添加Else块执行语句
        /// </summary>
        /// <param name="codeState"></param>
        public void AddElseCode(CodeState codeState)
        {
            this.m_ElseBlock.AddCode(codeState);
        }

        public override void Compile()
        {
            base.Compile();
            this.m_ElseBlock.Compile();
        }

        protected override ErrorCode OnExecute()
        {
            ErrorCode error = base.OnExecute();
            // When the condition fails, the else block's code replaces the Executing code returned
            // by the base.
            if (!this.m_CanExecute)
                error = this.m_ElseBlock.Execute();
            return error;
        }

        public override ErrorCode OnUpdateExecute()
        {
            // The else branch ends the whole statement only after the else block has finished.
            if (!this.m_CanExecute && this.m_ElseBlock.isFinished)
                return this.OnBlockEnd();
            return base.OnUpdateExecute();
        }

        protected override ErrorCode OnConditionFalse()
        {
            // Break and Error are copied from the else block before its update result is returned.
            if (this.m_ElseBlock.isBreak)
                Break();
            if (this.m_ElseBlock.isError)
                Error();
            return this.m_ElseBlock.OnUpdateExecute();
        }

        public override void ClearCode()
        {
            base.ClearCode();
            this.m_ElseBlock.ClearCode();
        }

        public override void Restore()
        {
            base.Restore();
            this.m_ElseBlock.Restore();
        }
    }
}
