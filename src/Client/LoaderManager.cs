/*
 * Drives scene changes behind a loading window and reports a paced progress value. BeginLoad
 * resets state, blocks input and shows the loading window, whose action loads the scene and marks
 * loading as started. From then on, Update feeds Tick every frame. Tick starts UI preloading at
 * once and object preloading once the UI is done. It also advances a progress bar whose speed
 * climbs slowly until the scene reports it is loaded. When the scene signals the end, OnLoadingEnd
 * runs the caller's action, restores input, sends "loading_end" and disables the component so Tick
 * stops.
 */
using Client.UI;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace Client
{
    public class LoaderManager : SingletonMono<LoaderManager>
    {
        public enum LOADER_STEP
        {
            START,
            LOADING,
            COMPLETE
        };
        #region ----- Field -----

        /// <summary>
        /// Upper limit on progress speed. With a target frame rate above 30, running at 60 fps,
        /// this fills the bar in about six frames (10 × 0.0167 per frame).
        /// </summary>
        public const float m_cMaxProcessSpeed = 10;
        //记录时间
        private long m_Time_;
        //进度速度
        private float m_ProcessSpeed_;
        //pre进度
        private float m_Pre_Value;
        //载入是否完成
        private bool m_CalledIsDone_;
        //是否已经开始载入
        private bool m_LoadingStart;
        //载入是否完成
        private bool m_LoadingEnd_;
        //跳转界面请求地图资源开始载入
        private bool m_PreloadObj_;
        //跳转界面请求地图UI开始载入
        private bool m_PreloadUI_;

        private Action m_LoadEndEvent_;

        #endregion

        #region ----- Mono -----

        protected void InitValue()
        {
            m_CalledIsDone_ = false;
            m_LoadingStart = false;
            m_LoadingEnd_ = false;
            m_PreloadObj_ = false;
            m_PreloadUI_ = false;
            m_LoadEndEvent_ = null;
            m_Pre_Value = 0;
            m_Time_ = 0;
            m_ProcessSpeed_ = 0.3f;

            base.Init();
        }

        /// <summary>
        /// 开始载入
        /// </summary>
        public void BeginLoad( Action loadendAction )
        {
            enabled = true;//在Update函数里面控制载入过程

            InitValue();
            m_LoadEndEvent_ = loadendAction;

            ToolsFunctions.ResetTimeScale();
            // Input stays off until OnLoadingEnd turns it back on.
            WindowRoot.SetEventSystemEnabled(this, false);

            Action loadAction = () =>
            {
                m_LoadingStart = true;
                UIManager.Singleton.CleanCurSceneWindow();

                // Tick does nothing until this runs, so progress holds at zero while the loading
                // window opens.
                SceneManager.LoadScene(Scene.Singleton.SceneName);
            };

            UIManager.ShowWindow("Prefabs/UI/Common/UILoadingWindow", loadAction);

        }

        private void OnLoadingEnd()
        {
            if (m_LoadEndEvent_ != null)
                m_LoadEndEvent_();

            m_LoadingEnd_ = true;

            Resources.UnloadUnusedAssets();

            WindowRoot.SetEventSystemEnabled(this, true);

            this.AddMessage<int>("loading_end", 0);

            enabled = false;
        }

        private void OperationIsDone()
        {

            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        public void StartLoadUI()
        {
            Scene.Singleton.PreLoadUI(this);
        }

        public void StartLoadObject()
        {
            Scene.Singleton.PreLoadObject(this);
        }

        private void Update()
        {
            this.Tick((long)(Time.deltaTime * 1000));
        }

        public void Tick(long deltaTimeInMillisecond)
        {
            try
            {
                // Returning from inside the try also skips the progress update below, so progress
                // only moves between the start and the end of loading.
                if (!m_LoadingStart)
                    return;
                if (m_LoadingEnd_)
                    return;

                if (Scene.Singleton.IsLoadingEnd())
                {
                    OnLoadingEnd();
                    return;
                }

                if (!m_CalledIsDone_)
                {
                    // Runs the one-time asset unload and garbage collection as soon as the scene
                    // reports ready.
                    if (Scene.Singleton.IsGetReady())
                    {
                        m_CalledIsDone_ = true;
                        OperationIsDone();
                    }
                }


                if (Scene.Singleton.SceneLoadEnd())
                {
                    // m_Time_ is in milliseconds, so this asks for only 5 ms of ticks. The real
                    // wait is for the bar to reach 1, with speed forced to the maximum in the
                    // meantime.
                    if (m_Time_ >= 5 && m_Pre_Value >= 1.0f)
                        Scene.Singleton.OnLoadingEnd();
                    else
                        m_ProcessSpeed_ = m_cMaxProcessSpeed;
                }
                else
                {
                    // Speed grows by 0.02 per tick from 0.3 and reaches the cap of 10 after 485
                    // ticks.
                    m_ProcessSpeed_ = m_ProcessSpeed_ + 0.02f;

                    if (m_ProcessSpeed_ > m_cMaxProcessSpeed)
                        m_ProcessSpeed_ = m_cMaxProcessSpeed;
                }

                // Object preloading waits until the scene reports its UI is loaded. Each flag
                // makes its preload start once per load.
                if (!m_PreloadObj_ && Scene.Singleton.LoadUIEnd)
                {
                    m_PreloadObj_ = true;
                    StartLoadObject();
                }
                
                if (!m_PreloadUI_)
                {
                    m_PreloadUI_ = true;
                    StartLoadUI();
                }

                m_Time_ += deltaTimeInMillisecond;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }


            // With a target rate above 30, the step scales with frame time: 0.0167 s × 0.3 gives
            // about 0.005 per frame at the start. Otherwise each tick adds a fixed 0.01 × speed,
            // which is 0.003 at the start. This step also runs after a caught exception.
            m_Pre_Value += ((Application.targetFrameRate > 30) ? Time.deltaTime * m_ProcessSpeed_ : 0.01f * m_ProcessSpeed_);

            if (m_Pre_Value > 1.0f)
                m_Pre_Value = 1.0f;

            this.AddMessage<float>("loading_progress", m_Pre_Value);
        }

        #endregion
    }
}
