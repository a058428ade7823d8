/*
 * Runs scene changes as a singleton. EnterScene tears down the current scene and resets the
 * readiness flags. It then builds a SceneInterface by reflection from the scene name and starts
 * the shared loader with the caller's callback. PreLoadObject and PreLoadUI set their flags when
 * the scene reports completion. Tick marks the scene started once both flags are set, but forwards
 * ticks to the scene only after OnLoadingEnd has run. Callers are expected to call EnterScene,
 * then both preload methods, then OnLoadingEnd, while calling Tick every frame.
 */
using Client.Resource;
using System;
using System.Reflection;
using UnityEngine;

namespace Client
{
    public sealed class Scene : TSingleton<Scene>
    {
        #region ----- Field -----

        private string m_SceneName_ = string.Empty;     //场景名
        public string SceneName
        {
            get { return m_SceneName_; }
        }

        private int[] m_SceneParam_;

        private bool m_LoadUIEnd_;  //提前预加载情况
        public bool LoadUIEnd
        {
            get { return m_LoadUIEnd_; }
            set { m_LoadUIEnd_ = value; }
        }

        private bool m_LoadObjectEnd_;
        public bool LoadObjectEnd
        {
            get { return m_LoadObjectEnd_; }
            set { m_LoadObjectEnd_ = value; }
        }

        private bool m_SceneStart_;
        private bool m_LoadingEnd_;


        private SceneInterface m_SealedScene_;

        public SceneInterface SealedScene
        {
            get { return m_SealedScene_; }
        }

        #endregion

        #region ----- Interface -----

        private Scene()
        {
        }

        public bool IsGetReady()
        {
            return m_LoadUIEnd_ && m_LoadObjectEnd_;
        }

        public bool SceneLoadEnd()
        {
            return IsGetReady() && m_SceneStart_;
        }

        /// <summary>
        /// 开始载入地图资源
        /// </summary>
        public void PreLoadObject(MonoBehaviour behaviour)
        {
            // With no scene instance, the flag is set at once, so a missing scene type still
            // counts as loaded.
            if (m_SealedScene_ != null)
            {
                m_SealedScene_.PreLoadObj(()=>
                {
                    m_LoadObjectEnd_ = true;
                });
            }
            else
            {
                m_LoadObjectEnd_ = true;
            }
        }


        /// <summary>
        ///开始加载地图界面
        /// </summary>
        public void PreLoadUI(MonoBehaviour behaviour)
        {
            if (m_SealedScene_ != null)
            {
                m_SealedScene_.PreLoadUI(()=>
                {
                    m_LoadUIEnd_ = true;
                });
            }
            else
            {
                m_LoadUIEnd_ = true;
            }
        }

        public bool IsLoadingEnd()
        {
            return m_LoadingEnd_;
        }

        /// <summary>
        /// The scene's LoadEnd runs before the flag is set, so the scene receives its first Tick
        /// only on a later Scene.Tick.
        /// </summary>
        public void OnLoadingEnd()
        {
            if (m_SealedScene_ != null)
            {
                m_SealedScene_.LoadEnd();
            }

            m_LoadingEnd_ = true;
        }

        /// <summary>
        /// m_SceneStart_ latches to true and stays true until Init resets it for the next scene.
        /// </summary>
        public void Tick(long deltaTimeInMillisecond)
        {
            //当所有资源载入完成即开始场景
            if (IsGetReady() && !m_SceneStart_)
                m_SceneStart_ = true;

            //只有地图载入结束之后，才真正开始场景的运行。
            if (m_SceneStart_ && IsLoadingEnd())
            {
                if (m_SealedScene_ != null)
                {
                    m_SealedScene_.Tick(deltaTimeInMillisecond);
                }
            }
        }

        /// <summary>
        /// An exception in any step is logged and swallowed, and the steps after it are skipped. If
        /// LoadScene never reaches BeginLoad, loadEndDelegate is not invoked.
        /// </summary>
        public void EnterScene(SceneType scneeType, Action loadEndDelegate, params int[] param)
        {
            try
            {
                UnLoadScene();
                Init(scneeType, param);
                LoadScene(loadEndDelegate);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        public void LogOut()
        {
        }
        #endregion

        #region ----- 行为逻辑 -----

        private void UnLoadScene()
        {
            m_SceneName_ = string.Empty;

            if (m_SealedScene_ != null)
            {
                m_SealedScene_.Clear();
            }
            m_SealedScene_ = null;

            m_SceneParam_ = null;

            // Bundle unload failures are caught here, so stopping the audio below still runs.
            try
            {
                RBundle.Singleton.UnLoadResource();
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }

            AudioManager.Singleton.StopAndBreak();//停止背景音乐

        }

        /// <summary>
        /// All four flags are reset, so IsGetReady and SceneLoadEnd return false until the new
        /// scene's callbacks fire.
        /// </summary>
        private void Init(SceneType sceneType, params int[] param)
        {
            m_SceneName_ = sceneType.ToString();
            m_SceneParam_ = param;

            m_SceneStart_ = false;
            m_LoadingEnd_ = false;

            //开始载入的时候直接设置
            m_LoadUIEnd_ = false;
            m_LoadObjectEnd_ = false;
        }

        private void LoadScene(Action endDelegate)
        {
            // A SceneType value named Coding gives "Client.CodingScene". CreateInstance returns
            // null when no such type exists in this assembly, and SealedScene then stays null. A
            // type that exists but does not implement SceneInterface throws on the cast, and
            // EnterScene catches that exception.
            string sceneCode = StringUtils.LinkText("Client.", m_SceneName_, "Scene");

            SceneInterface sceneInstance = (SceneInterface)Assembly.GetExecutingAssembly().CreateInstance(sceneCode);
            if (sceneInstance != null)
            {
                m_SealedScene_ = sceneInstance;
                sceneInstance.SetParam(m_SceneParam_);
            }

            //执行共用的地图载入前置工作，然后调用回调。
            LoaderManager.Singleton.BeginLoad(endDelegate);
        }

        #endregion
    }

}
