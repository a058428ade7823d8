/*
 * Holds an ordered list of sub-statements and runs them one at a time. Each update call drives the
 * current sub through its idle, waiting, prepared and executing states and advances when it
 * finishes, ending the block after the last sub. Variable declarations are kept once per variable,
 * and Compile binds every matching number placeholder in the subs to the declared variable object.
 * Restore resets all subs and the cursor so the block can run again, and serialization writes the
 * subs as an array under the subs key.
 */
using System;
using System.Collections.Generic;

namespace Client.Game.Code
{
    public class CodeBlock : CodeState, ICodeSerialize
    {
        protected List<CodeState> m_SubCode;

        /// <summary>
        /// Index of the sub being run; it equals m_SubCode.Count once all subs have finished.
        /// </summary>
        protected int m_CurSubCodeIndex;

        /// <summary>
        /// One declaration per distinct variable; a later declaration of an assignable variable is
        /// bound to the first one instead of being added.
        /// </summary>
        protected List<SentenceInitVar> m_Vars;

        /// <summary>
        /// 当前运行代码的数量
        /// 父级包含子集的数量
        /// </summary>
        public override int count
        {
            get
            {
                // Sums the subs recursively and adds the block's own base count; for example, two
                // subs reporting 1 each with a base count of 1 give 3.
                int count = 0;
                for (int i = 0; i < this.m_SubCode.Count; i++)
                {
                    count += this.m_SubCode[i].count;
                }
                return count + base.count;
            }
        }

        public CodeBlock()
        {
            this.m_CurSubCodeIndex = 0;
            this.m_SubCode = new List<CodeState>();
            this.m_Vars = new List<SentenceInitVar>();
        }

        public override void Compile()
        {
            base.Compile();

            // Binds each declared variable through the whole sub tree, after the base compile
            // step.
            for (int i = 0; i < this.m_Vars.Count; i++)
            {
                this.CompileVariate(this.m_Vars[i].variable);
            }
        }

        public override void CompileVariate(IntValVariable variate)
        {
            if (variate == null) { return; }

            for (int i = 0; i < this.m_SubCode.Count; i++)
            {
                // Recurses first so that nested blocks bind their own subs.
                this.m_SubCode[i].CompileVariate(variate);

                var number = this.m_SubCode[i] as INumber;
                // A number that is not itself a variable may still contain variables, so it
                // compiles itself. A variable placeholder that is assignable from the declared one
                // is replaced by that exact object, so all its users share one value.
                if (number != null && number.number != null)
                {
                    var numberVar = number.number as IntValVariable;
                    if (numberVar == null)
                    {
                        number.number.CompileVariate(variate);
                    }
                    else if (numberVar.CanAssign(variate))
                    {
                        number.number = variate;
                    }
                }
            }
        }

        public void AddCode(CodeState codeState)
        {
            var sentenceInitVar = codeState as SentenceInitVar;
            if (sentenceInitVar != null)
            {
                SentenceInitVar initVar = null;
                // Finds a declaration by CanAssign; the first match wins.
                if (this.m_Vars.Count > 0)
                {
                    initVar = this.m_Vars.Find(item => item.variable.CanAssign(sentenceInitVar.variable));
                }

                if (initVar == null)
                {
                    this.m_Vars.Add(sentenceInitVar);
                }
                else
                {
                    // A repeated declaration is pointed at the already registered variable rather
                    // than listed again.
                    sentenceInitVar.CompileVariate(initVar.variable);
                }
            }
            // Declarations are also kept as ordinary subs, so they still run in their place in the
            // sequence.
            this.m_SubCode.Add(codeState);
        }

        public virtual void ClearCode()
        {
            this.m_CurSubCodeIndex = 0;
            this.m_SubCode.Clear();
            this.m_Vars.Clear();
        }

        protected override ErrorCode OnExecute()
        {
            // Starting only enters the executing state; the subs are run from OnUpdateExecute.
            return ErrorCode.Executing;
        }

        public override ErrorCode OnUpdateExecute()
        {
            if (this.isExecuting)
            {
                // Past the last sub, or at once for an empty block, the block ends.
                if (this.m_CurSubCodeIndex >= this.m_SubCode.Count)
                {
                    return this.OnBlockEnd();
                }

                // Break and error flags come from an earlier update. A sub that fails during this
                // call is caught on the next one, which then copies the sub's error code.
                if (this.m_SubCode[this.m_CurSubCodeIndex].isBreak)
                {
                    this.Break();
                    return this.m_ErrorCode;
                }
                if (this.m_SubCode[this.m_CurSubCodeIndex].isError)
                {
                    this.Error();
                    this.m_ErrorCode = this.m_SubCode[this.m_CurSubCodeIndex].errorCode;
                    return this.m_ErrorCode;
                }

                if (this.m_SubCode[this.m_CurSubCodeIndex].isExecuting)
                {
                    this.m_ErrorCode = this.m_SubCode[this.m_CurSubCodeIndex].OnUpdateExecute();
                }

                // These checks run in sequence without else, so one call can carry a sub from idle
                // through preparation and execution, depending on what those transitions do.
                if (this.m_SubCode[this.m_CurSubCodeIndex].isIdle)
                {
                    this.m_SubCode[this.m_CurSubCodeIndex].Prepare();
                    this.m_SubCode[this.m_CurSubCodeIndex].Waiting();
                }

                if (this.m_SubCode[this.m_CurSubCodeIndex].isWaiting)
                {
                    this.m_SubCode[this.m_CurSubCodeIndex].OnWaiting();
                }

                if (this.m_SubCode[this.m_CurSubCodeIndex].isPrepared)
                {
                    this.m_ErrorCode = this.m_SubCode[this.m_CurSubCodeIndex].Execute();
                    LogManager.Log("execute " + this.GetType().Name + ", subCode=" + this.m_SubCode[this.m_CurSubCodeIndex].GetType().Name + ",errcode=" + errorCode);
                }

                // After advancing, the next sub starts on the following call.
                if (this.m_SubCode[this.m_CurSubCodeIndex].isFinished)
                {
                    this.m_CurSubCodeIndex++;
                }
            }
            return base.OnUpdateExecute();
        }

        protected virtual ErrorCode OnBlockEnd()
        {
            // Overridable end hook; the default just finishes and keeps the last error code.
            this.Finish();
            return this.m_ErrorCode;
        }

        public override void Restore()
        {
            for (int i = 0; i < this.m_SubCode.Count; i++)
            {
                this.m_SubCode[i].Restore();
            }
            // The cursor is reset after the subs so the next run starts at the first sub.
            this.m_CurSubCodeIndex = 0;

            base.Restore();
        }

        /// <summary>
        /// 序列化参数
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSerializeParam(LitJson.JsonWriter writer)
        {
            base.OnSerializeParam(writer);

            writer.WritePropertyName(Client.Game.Code.CodeSerialize.SUBCODE_KEY);
            this.SerializeSubCodes(writer);
        }

        public void SerializeSubCodes(LitJson.JsonWriter writer)
        {
            writer.WriteArrayStart();
            for (int i = 0; i < this.m_SubCode.Count; i++)
            {
                this.m_SubCode[i].Serialize(writer);
            }
            writer.WriteArrayEnd();
        }

        public virtual void DeserializeParam(LitJson.JsonData jsonData)
        {
            this.DeserializeSubCodes(jsonData, Client.Game.Code.CodeSerialize.SUBCODE_KEY);
        }

        public void DeserializeSubCodes(LitJson.JsonData jsonData, string key)
        {
            var subCmds = Expression.DeserializeSubs(jsonData, key);
            for (int i = 0; i < subCmds.Count; i++)
            {
                var codeState = Expression.DeserializeObject<CodeState>(subCmds[i]);
                // Each restored sub goes through AddCode, so duplicate declarations are merged on
                // load just as when the block is built in code.
                this.AddCode(codeState);
            }
        }
    }
}
