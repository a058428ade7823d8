/*
 * Calls a CodeFunc as one statement: Compile binds the two parameter variables into the function,
 * Execute starts it, and each update forwards to the function and copies its Finished or Break
 * state onto this statement.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class SentenceFunc : CodeState
    {
        private IntValVariable m_Param1;
        private IntValVariable m_Param2;
        /// <summary>
        /// The function is set at construction; this class does not serialize it.
        /// </summary>
        private CodeFunc m_Func;

        public IntValVariable param1 { get { return m_Param1; } set { m_Param1 = value; } }
        public IntValVariable param2 { get { return m_Param2; } set { m_Param2 = value; } }

        public SentenceFunc(CodeFunc codeFunc)
        {
            m_Func = codeFunc;
            m_Param1 = null;
            m_Param2 = null;
        }

        public SentenceFunc(CodeFunc codeFunc, IntValVariable param)
        {
            m_Func = codeFunc;
            m_Param1 = param;
            m_Param2 = null;
        }

        public SentenceFunc(CodeFunc codeFunc, IntValVariable param1, IntValVariable param2)
        {
            m_Func = codeFunc;
            m_Param1 = param1;
            m_Param2 = param2;
        }

        public override void Compile()
        {
            base.Compile();
            this.m_Func.CompileVariate(m_Param1);
            this.m_Func.CompileVariate(m_Param2);
        }

        protected override ErrorCode OnExecute()
        {
            return this.m_Func.Execute();
        }

        public override ErrorCode OnUpdateExecute()
        {
            // The function's code is returned on every update; while the function is still
            // running, this statement's state stays unchanged.
            this.m_ErrorCode = this.m_Func.OnUpdateExecute();
            if (this.m_Func.isFinished)
                Finish();
            if (this.m_Func.isBreak)
                Break();
            return this.m_ErrorCode;
        }
    }
}
