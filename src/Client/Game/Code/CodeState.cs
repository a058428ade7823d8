/*
 * Base for executable statements, which tracks each one's progress in an ExeState. Callers move a
 * statement through Waiting, Prepared and Executing to an end state of Finished, Break or Error.
 * Prepare, inherited from Expression, records the start time through OnPrepare. OnWaiting then
 * moves a waiting statement to Prepared once WAIT_TIME has passed or ignoreWait is set. Execute
 * runs the subclass's OnExecute once, OnUpdateExecute is the per-update hook for statements that
 * span several updates, and Restore returns the statement to Idle so it can run again.
 */
using LitJson;
using UnityEngine;
using Client.Framework;

namespace Client.Game.Code
{
    /// <summary>
    /// 指令体
    /// 执行体管理的指令主体应该为词典结构
    /// Key为id，Val为CodeState扩展类
    /// </summary>
    public abstract class CodeState : Expression
    {
        protected ExeState m_State;

        /// <summary>
        /// Delay in seconds between OnPrepare and the switch to Prepared; it is shared by every
        /// statement.
        /// </summary>
        private static float WAIT_TIME = 0.3f;
        private float m_StartTime;

        public ExeState state { get { return m_State; } set { m_State = value; } }
        public bool ignoreWait;

        public virtual int count { get { return 1; } }

        public bool isIdle { get { return m_State == ExeState.Idle; } }
        public bool isPrepared { get { return m_State == ExeState.Prepared; } }
        public bool isWaiting { get { return m_State == ExeState.Waiting; } }
        public bool isExecuting { get { return m_State == ExeState.Executing; } }
        public bool isFinished { get { return m_State == ExeState.Finished; } }
        public bool isBreak { get { return m_State == ExeState.Break; } }
        public bool isError { get { return m_State == ExeState.Error; } }

        public CodeState()
        {
            m_State = ExeState.Idle;
            m_StartTime = 0;
            ignoreWait = false;
        }

        #region 流程管理
        public void Waiting()
        {
            this.m_State = ExeState.Waiting;
        }

        public void OnWaiting()
        {
            // Example: a statement prepared at Time.time 5.0 stays Waiting on a call at 5.2, and
            // the first call at or after 5.3 moves it to Prepared.
            if (ignoreWait || Time.time >= m_StartTime + WAIT_TIME)
                this.m_State = ExeState.Prepared;
        }

        protected override void OnPrepare()
        {
            base.OnPrepare();
            m_StartTime = Time.time;
        }

        public ErrorCode Execute()
        {
            m_State = ExeState.Executing;
            m_ErrorCode = this.OnExecute();
            return m_ErrorCode;
        }

        protected abstract ErrorCode OnExecute();

        public void Exit()
        {
            Finish();
        }

        public void Finish()
        {
            m_State = ExeState.Finished;
        }

        public void Break()
        {
            m_State = ExeState.Break;
        }

        public void Error()
        {
            m_State = ExeState.Error;
        }

        public void Error(ErrorCode error)
        {
            m_ErrorCode = error;
            Error();
        }
        #endregion

        /// <summary>
        /// 恢复到运行前状态
        /// </summary>
        public override void Restore()
        {
            // Only the state and the start time are reset here; m_ErrorCode keeps its value.
            this.m_State = ExeState.Idle;
            this.m_StartTime = 0;
        }

        public virtual ErrorCode OnUpdateExecute()
        {
            return m_ErrorCode;
        }
    }
}
