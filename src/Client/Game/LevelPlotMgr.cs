/*
 * Plays a level's scripted plot. StartLevelPlot looks up the commands for the current section,
 * level and plot type, loads each into a CodeBlock with ignoreWait set, turns UI input off and
 * starts the block. Update then advances the block until its state passes Failed. GameOver turns
 * input back on, returns the camera to the primary player, empties the block and calls the stored
 * finish callback. OnPrepare is this manager's part as the commands' prepare executor: it makes
 * the map camera follow the player an expression acts on.
 */
using System;
using System.Collections.Generic;
using Client.Game.Code;
using UnityEngine;
using Client.UI;
using Client.Game.Vision;
using Client.Game.Role;

namespace Client.Game
{
    /// <summary>
    /// 关卡剧情管理器
    /// </summary>
    public class LevelPlotMgr : SingletonMono<LevelPlotMgr>,IExecutor
    {
        private CodeBlock m_CodeBlock;
        private ErrorCode m_ErrCode;
        private bool m_IsGameOver;
        private Action m_Finish;

        protected override void Init()
        {
            base.Init();
            m_CodeBlock = new CodeBlock();
            m_IsGameOver = false;
        }

        /// <summary>
        /// 开始执行剧情
        /// </summary>
        public static void StartLevelPlot(LevelPlotType type, Action finish)
        {
            LevelPlotData levelPlotData = LevelPlotConfig.Singleton.GetDataBySectionAndLevel(MapMgr.Singleton.section, MapMgr.Singleton.level,(int)type);
            // A missing entry, a null command list or an empty list all mean there is no plot. In
            // that case finish runs at once, so the start sequence moves on within the same call.
            if (levelPlotData == null || levelPlotData.cmds==null || levelPlotData.cmds.Count == 0)
            {
                if (finish != null)
                {
                    finish();
                }
                return;
            }
            // Only one finish callback is kept; starting a plot before the last one ends replaces
            // it.
            SingletonMono<LevelPlotMgr>.Singleton.m_Finish = finish;
            SingletonMono<LevelPlotMgr>.Singleton.StartExecute(levelPlotData);
        }

        /// <summary>
        /// 执行前准备
        /// </summary>
        /// <param name="expression"></param>
        public void OnPrepare(Expression expression)
        {
            //设置相机跟随
            IBehaviorExecutor behaviorExecutor = expression as IBehaviorExecutor;
            if (behaviorExecutor != null)
            {
                // The casts require the executor to be a Role.Player whose iPlayer is a
                // VisionPlayer; anything else throws InvalidCastException.
                VisionPlayer visionPlayer = (VisionPlayer)((Role.Player)behaviorExecutor.behaviorExecutor).iPlayer;
                MapMgr.Singleton.mapCameraControl.followTrans = visionPlayer.transform;
            }
            
        }

        private void StartExecute(LevelPlotData data)
        {
            m_IsGameOver = false;
            // Input stays off for the whole plot and is turned back on in GameOver with the same
            // owner.
            WindowRoot.SetEventSystemEnabled(this, false);
            InitCmds(data.cmds, m_CodeBlock);
            Execute();
            MapMgr.Singleton.mapCameraControl.isBegin = true;
        }

        private void InitCmds(List<CmdSerializeData> cmdList, CodeBlock parent)
        {
            if (cmdList == null || cmdList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < cmdList.Count; i++)
            {
                CodeState codeState = Expression.DeserializeObject<CodeState>(cmdList[i]);
                codeState.ignoreWait = true;
                codeState.prepareExecutor = this;
                parent.AddCode(codeState);
            }
        }

        private void Execute()
        {
            if (m_CodeBlock.count <= 0)
            {
                LogManager.LogError("Execute lineCount <= 0 lineCount=" + m_CodeBlock.count);
                return;
            }
            m_ErrCode = m_CodeBlock.Execute();
        }

        private void Update()
        {
            if (m_IsGameOver)
            {
                return;
            }
            m_ErrCode = m_CodeBlock.OnUpdateExecute();
            // Errors are only logged; the block keeps running until its state ends the plot.
            if (m_ErrCode > ErrorCode.Error)
            {
                LogManager.LogError("Level plot execute err! errCode=" + m_ErrCode);
            }
            if (m_CodeBlock.state > ExeState.Failed && !m_IsGameOver)
            {
                m_IsGameOver = true;
                GameOver();
            }
        }

        private void GameOver()
        {
            WindowRoot.SetEventSystemEnabled(this, true);
            MapMgr.Singleton.mapCameraControl.isBegin = false;
            MapMgr.Singleton.SetCameraCurPlayer(PlayerMgr.Singleton.primary);
            
            // Cleared before the call so a later GameOver cannot run it again.
            Action finish = m_Finish;
            m_Finish = null;
            // Emptied here because InitCmds adds the next plot's commands to this same block.
            Clear();
            if (finish != null)
            {
                finish();
            }
        }

        public void Clear()
        {
            m_CodeBlock.ClearCode();
        }
    }
}
