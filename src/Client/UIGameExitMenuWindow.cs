/*
 * Pause menu for the coding level. Showing it stores the current Time.timeScale, sets the scale to
 * 0 and pauses all audio. Every way out goes through ToBack, which writes the stored scale back
 * and resumes audio. Restart and exit send coding_restart or coding_levelscene(false) and record
 * analytics for the selected level.
 */
using Client.Messaging;
using Client.Messaging.Extensions;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIGameExitMenuWindow : WWindow
    {
        /// <summary>
        /// Time scale in effect when the menu opened, for example 2 at double speed; ResumeGame
        /// restores it.
        /// </summary>
        private float m_TimeScale;

        public override void Show()
        {
            base.Show();
            PauseGame();
        }

        public override void ToBack()
        {
            ResumeGame();
            base.ToBack();
        }

        // 继续
        public void ContinueClick()
        {
            ToBack();
        }

        // 重置
        public void OnReStartClick()
        {
            // The message is sent before ToBack, so the saved time scale is written back after the
            // restart request.
            this.AddMessage("coding_restart", -1);
            ToBack();
            // Level analytics are recorded only when level data exists for the selected section
            // and level.
            if (GameData.mapData.GetLevelData(TSingleton<DataManager>.Singleton.playerData.selectedSection, TSingleton<DataManager>.Singleton.playerData.selectedLevel) != null)
            {
                DataRecord.StartLevel(GameData.mapData.GetLevelData(TSingleton<DataManager>.Singleton.playerData.selectedSection, TSingleton<DataManager>.Singleton.playerData.selectedLevel).Mapid.ToString());
            }
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_PAUSE_RESTART_CLICK);
        }

        // 退出
        public void OnExitClick()
        {
            this.AddMessage("coding_levelscene", false);
            ToBack();
            if (GameData.mapData.GetLevelData(TSingleton<DataManager>.Singleton.playerData.selectedSection, TSingleton<DataManager>.Singleton.playerData.selectedLevel) != null)
            {
                DataRecord.FailLevel(GameData.mapData.GetLevelData(TSingleton<DataManager>.Singleton.playerData.selectedSection, TSingleton<DataManager>.Singleton.playerData.selectedLevel).Mapid.ToString());
            }
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_PAUSE_QUIT_CLICK);
        }

        private void PauseGame()
        {
            m_TimeScale = Time.timeScale;
            Time.timeScale = 0;
            SingletonMono<AudioManager>.Singleton.PauseAll(true);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_PAUSE_CLICK);
        }

        private void ResumeGame()
        {
            Time.timeScale = m_TimeScale;
            SingletonMono<AudioManager>.Singleton.PauseAll(false);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_PAUSE_CONTINUE_CLICK);
        }
    }
}
