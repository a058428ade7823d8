/*
 * Runs the player's coded program. AddFunc adds and compiles functions, Execute starts the main
 * function, and each UpdateExecute call advances it until its state passes Failed, when a
 * "coding_game_over" message carries the last error code. A main function that finishes with a
 * code no greater than Succ is reported as NotArriveTarget and raises onNotArriveTarget once per
 * run. Execute, Restore and Clear reset the per-run flags; Restore keeps the code, while Clear
 * drops it together with all handlers.
 */
using Client.UI;
using Client.Game.Code;
using System;
using System.Collections.Generic;

namespace Client.Game
{
    public class ExecutionMgr : TSingleton<ExecutionMgr>
    {
        /// <summary>
        /// Starts as an empty main function; AddFunc replaces it with any function named FUNC_MAIN,
        /// so it is never null.
        /// </summary>
        private CodeFunc m_MainFunc;
        private ErrorCode m_ErrCode;

        private List<CodeFunc> m_Funcs;

        public long spendTime // 执行时间
        {
            set;
            get;
        }

        /// <summary>
        /// Recomputed on every read as the main function's count plus each other function's count;
        /// Execute will not start when this is zero or less.
        /// </summary>
        public int lineCount // 代码行数
        {
            get
            {
                int count = m_MainFunc.count;
                foreach (var item in m_Funcs)
                {
                    count += item.count;
                }
                return count;
            }
        }

        public event Action onNotArriveTarget;//未达成目标

        private bool m_ExecuteAction = false;

        private bool m_IsGameOver = false;

        private ExecutionMgr()
        {
            m_MainFunc = new CodeFunc(CodeSerialize.FUNC_MAIN);
            m_Funcs = new List<CodeFunc>();
        }

        public void Execute()
        {
            if(lineCount <=  0)
            {
                LogManager.LogError("Execute lineCount <= 0 lineCount=" + lineCount);
                return;
            }
            // A new run: the game over of an earlier one (the last level's window may tick once
            // more after Clear) is not this run's.
            m_IsGameOver = false;
            m_ExecuteAction = false;
            m_ErrCode = m_MainFunc.Execute();
        }

        public void UpdateExecute()
        {
            if (m_IsGameOver)
            {
                return;
            }
            m_ErrCode = m_MainFunc.OnUpdateExecute();
            // Example: main has run all its lines and returned Succ, so the code becomes
            // NotArriveTarget, and that is the code GameOver sends.
            if (m_MainFunc.isFinished && m_ErrCode <= ErrorCode.Succ)
            {
                m_ErrCode = ErrorCode.NotArriveTarget;
                if (onNotArriveTarget != null && !m_ExecuteAction)
                {
                    // Set before the call so that later updates of the same run do not raise the
                    // event again.
                    m_ExecuteAction = true;
                    onNotArriveTarget();
                }
            }
            if (m_MainFunc.state > ExeState.Failed && !m_IsGameOver)
            {
                m_IsGameOver = true;
                GameOver();
            }
        }

        public void GameOver()
        {
            this.AddMessage("coding_game_over", m_ErrCode);
        }

        public string Serialize()
        {
            List<CodeFunc> codeFuncs = new List<CodeFunc>() { m_MainFunc };
            codeFuncs.AddRange(m_Funcs);
            return CodeSerialize.Serialize(codeFuncs);
        }

        public void AddFunc(CodeFunc codeFunc)
        {
            // Names are not checked for duplicates: a new main replaces the old one, any other
            // function is appended, and both are compiled.
            if (codeFunc.funcName == CodeSerialize.FUNC_MAIN)
            {
                m_MainFunc = codeFunc;
            }
            else
            {
                m_Funcs.Add(codeFunc);
            }
            codeFunc.Compile();
        }

        public void ClearCode()
        {
            m_MainFunc.ClearCode();
            m_Funcs.Clear();
        }

        private void ClearAction()
        {
            if (onNotArriveTarget != null)
            {
                // Walks a snapshot of the handlers, so each one can be removed from the event
                // while iterating.
                Delegate[] tempDelegates = onNotArriveTarget.GetInvocationList();
                if (tempDelegates !=null)
                {
                    foreach (var item in tempDelegates)
                    {
                        onNotArriveTarget -= item as Action;
                    }
                }
            }
        }

        public void Restore()
        {
            m_MainFunc.Restore();
            m_ExecuteAction = false;
            m_IsGameOver = false;
            foreach (var item in m_Funcs)
            {
                item.Restore();
            }
        }

        public void Clear()
        {
            ClearAction();
            ClearCode();
            m_ExecuteAction = false;
            m_IsGameOver = false;
        }
    }
}
