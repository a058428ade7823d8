/*
 * Owns the running game's managers. The constructor caches the data, UI, scene and audio
 * singletons in static fields, initialises UI, payment and prompts, and sets an HTTP proxy when
 * the platform returns a connection string. ClientApp calls MainLoop every frame with elapsed
 * milliseconds and calls Destroy on quit. Destroy clears the UI, data and audio and drops their
 * cached references.
 */
using System;
using Client.UI;
using UnityEngine;

namespace Client
{
    public class ClientManager
    {
        /// <summary>
        /// Static, so all instances share these references and constructing a second ClientManager
        /// overwrites them.
        /// </summary>
        private static UIManager m_UIManager_ = null;
        private static Scene m_Scene_ = null;
        private static AudioManager m_AudioManager_ = null;
        private static DataManager m_DataManager_ = null;

        public ClientManager(GameObject mainObject)
        {
            m_DataManager_ = DataManager.Singleton;
            if (m_DataManager_ != null)
            {
                LogManager.Log("m_DataManager Initial OK!");
            }
            else
            {
                LogManager.Log("m_DataManager Initial Error !");
            }
            // Of the four cached managers, only UIManager gets Init here; DataManager is
            // initialised by ClientApp and ClientInit.
            m_UIManager_ = UIManager.Singleton;
            if (m_UIManager_ != null)
            {
                m_UIManager_.Init();
                LogManager.Log("UIManager Initial OK!");
            }
            else
            {
                LogManager.LogError("UIManager Initial Error!");
            }
            m_Scene_ = Scene.Singleton;
            if (m_Scene_ != null)
            {
                LogManager.Log("Scene Initial OK");
            }
            else
            {
                LogManager.LogError("Scene Initial Error!");
            }
            m_AudioManager_ = AudioManager.Singleton;
            if (m_AudioManager_ != null)
            {
                LogManager.Log("AudioManager Initial OK");      
            }
            else
            {
                LogManager.LogError("AudioManager Initial Error!");
            }
            
            PayIntegration.Singleton.Init();
            PromptManager.Singleton.Init();
            // The proxy is set only when the platform returns a non-empty string.
            if (!string.IsNullOrEmpty(Platform.GetURLConnection()))
                Framework.NHttp.SetProxy(Platform.GetURLConnection());
        }

        /// <summary>
        /// Releases UI, data and audio; the cached Scene reference is left as is.
        /// </summary>
        public void Destroy()
        {
            if (m_UIManager_ != null)
            {
                m_UIManager_.CleanCurSceneWindow();
                m_UIManager_ = null;
            }
            if (m_DataManager_ != null)
            {
                m_DataManager_.Clear();
                m_DataManager_ = null;
            }
            if (m_AudioManager_ != null)
            {
                m_AudioManager_.StopAll(false);
                m_AudioManager_ = null;
            }
        }

        /// <summary>
        /// Runs in a fixed order each frame: timers first, then the scene, audio and data ticks
        /// with the elapsed milliseconds, then time tasks. An exception skips the remaining ticks
        /// for that frame and is logged rather than rethrown.
        /// </summary>
        public void MainLoop(long deltaTimeInMillisecond)
        {
            try
            {
                TimerManager.Singleton.Update();
                m_Scene_.Tick(deltaTimeInMillisecond);
                m_AudioManager_.Tick(deltaTimeInMillisecond);
                m_DataManager_.Tick(deltaTimeInMillisecond);
                TimeTaskManager.Tick();
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
    }
}
