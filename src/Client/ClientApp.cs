/*
 * Bootstraps the client from one persistent object. Awake fixes the frame rate, touch and logging
 * settings, then starts a coroutine that shows a loading animation one frame later. Update then
 * runs a three-step sequence across frames. The first frame does pre-download setup with UI input
 * disabled. The second does post-download setup, which creates the ClientManager and starts the
 * resource, version and login chain. Every later frame ticks the ClientManager and forwards Escape
 * presses to the UI. Pause and quit callbacks hand off to the foreground/background tracker and
 * tear the ClientManager down.
 */
using UnityEngine;
using Client;
using Client.Framework;
using Client.Resource;
using System.Collections;
using UnityEngine.UI;
using System;
using Client.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;


namespace Client
{
    public class ClientApp : MonoBehaviour
    {
        /// <summary>
        /// These two flags form Update's state machine: false/false runs pre-download setup,
        /// true/false runs post-download setup, and true/true runs the per-frame loop.
        /// </summary>
        private bool m_bInitedBeforeDownload_ = false;
        private bool m_bInitedAfterDownload_ = false;
        private ClientManager m_sClientManager = null;
        /// <summary>
        /// Set in Awake, so the last ClientApp to wake is the one returned.
        /// </summary>
        public static ClientApp Singleton { get; private set; }

        #region Unity Life Circle
        public void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(transform.gameObject);
            Application.targetFrameRate = 45;
            Input.multiTouchEnabled = false;

            // In release builds m_IsShowLog becomes false, which makes every LogManager wrapper
            // return early, not only Log.
            LogManager.Singleton.m_IsShowLog = UnityEngine.Debug.isDebugBuild;
            if (UnityEngine.Debug.isDebugBuild)
            {
                Debug.unityLogger.logEnabled = true;
                gameObject.AddComponent<ClientDebug>();
            }
            else
            {
                Debug.unityLogger.logEnabled = false;
            }
            // Turns off tween recycling, turns on safe mode and limits DOTween's own logging to
            // errors.
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
            StartCoroutine(LoadingAim());
        }

        private void Update()
        {
            try
            {
                if (!m_bInitedBeforeDownload_)
                {
                    // The flag is set before the call, so if InitBeforeDownload throws, the
                    // exception is logged below and the setup is not retried next frame.
                    m_bInitedBeforeDownload_ = true;
                    // UI input stays off during the first frame's setup and is switched back on
                    // one frame later in the next branch.
                    WindowRoot.SetEventSystemEnabled(this, false);
                    InitBeforeDownload();
                }
                else if (!m_bInitedAfterDownload_)
                {
                    m_bInitedAfterDownload_ = true;
                    WindowRoot.SetEventSystemEnabled(this, true);
                    InitAfterDownload();
                }
                else
                {
                    ClientManagerUpdate();
                    if (Input.GetKeyUp(KeyCode.Escape))
                    {
                        UIManager.Singleton.OnEscPress();
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }
        #endregion

        #region Base Function
        private void ClientManagerUpdate()
        {
            // Converts seconds to whole milliseconds by truncation; at the 45 fps target, 0.0222 s
            // becomes 22.
            if (m_sClientManager != null) m_sClientManager.MainLoop((long)(Time.deltaTime * 1000));
        }

        private void OnApplicationPauseToBackground()
        {
            Client.ForegroundBackgroundManager.Singleton.ForegroundToPause();
        }

        private void OnApplicationPauseToForeground()
        {
            Client.ForegroundBackgroundManager.Singleton.PauseToForeground();
        }

        public void OnApplicationPause(bool bPause)
        {
            if (bPause)
            {
                OnApplicationPauseToBackground();
            }
            else
            {
                OnApplicationPauseToForeground();
            }
        }

        public void OnApplicationQuit()
        {
            // The null check and reset make a repeated quit callback do nothing.
            if (m_sClientManager != null)
            {
                m_sClientManager.Destroy();
                m_sClientManager = null;
            }
        }


        #endregion

        public void InitBeforeDownload()
        {
            GameConfig.Singleton.Init();
            TextConfig.Singleton.Init();
            if (WindowRoot.s_Current != null)
            {
                WindowRoot.s_Current.InitRoot();
            }
            else
            {
                Client.LogManager.LogError("Init Window Root Error!");
            }
            DataManager.Singleton.Init();
        }

        public void InitAfterDownload()
        {
            if (m_sClientManager == null)
            {
                m_sClientManager = new ClientManager(gameObject);
            }
            StartGameCheck();
        }

        IEnumerator LoadingAim()
        {
            //Delay instantiate.
            yield return null;
            // Looks for a child named "aniRoot" under the main camera; if there is none, Find
            // returns null and that null is passed on as the parent.
            Transform aniParent = Camera.main.transform.Find("aniRoot");
            UIStoryAnimWindow.FitCamera(Camera.main);
            Camera.main.backgroundColor = new Color(23 / 255f, 22 / 255f, 80 / 255f, 1);
            StartLoadingAnim(aniParent);
        }

        public static void StartLoadingAnim(Transform aniParent)
        {
            // On screens wider than 1.624:1, the size keeps the visible half-width at 8.12 units.
            // For 2436x1125 this gives 8.12*1125/2436 = 3.75, and the camera moves to y = 5 - 3.75
            // - 1.8 = -0.55. Narrower screens get a fixed size of 4.4 and keep their position.
            if (Screen.width * 1f / Screen.height > 1.624f)
            {
                Camera.main.orthographicSize = 8.12f * Screen.height * 1f / Screen.width;
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 5f - Camera.main.orthographicSize - 1.8f,
                    Camera.main.transform.position.z);
            }
            else
            {
                Camera.main.orthographicSize = 4.4f;
            }
            RPrefab.Singleton.Instantiate("Prefabs/Animation/", "LoadingAnim/LoadingAnim", aniParent);
            // Starts loading the static bundle set with no completion callback; ResourceLoader
            // sets StartResourceLoadEnd when this load finishes.
            HashSet<BundleType> sets = new HashSet<BundleType>();
            sets.Add(BundleType.bstatic);
            ResourceLoader.Singleton.LoadStaticBundles(sets, null);
        }

        /// <summary>
        /// Chains asynchronous steps through nested callbacks: the resource-load window, an
        /// analytics record, a version check, and then one of three outcomes. These are a pending
        /// system action, an automatic login for a stored login, or the begin-game window.
        /// </summary>
        public void StartGameCheck()
        {
            //ResourceLoad
            UIResourceLoadWindow.StartLoad(() =>
            {
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_APP_ADDRESEND);
                VersionUpdateView.CheckUpdateVersion(() =>
                {
                    // A queued system action takes priority and ends the chain, so neither login
                    // nor the begin window follows. Peek only tests for one, and the action to run
                    // comes from GetSystemAction.
                    if (PromptManager.Singleton.PeekSystemAction() != null)
                    {
                        PromptManager.Singleton.GetSystemAction().Invoke();
                        return;
                    }

                    var setting = DataManager.Singleton.GetData<PlayerSetting>();
                    if ((setting != null) && setting.hasLogin())
                    {
                        CommonNetRequest.Singleton.REQLoginGame();
                    }
                    else
                    {
                        UIManager.ShowWindow("Prefabs/UI/Login/UIBeginGameWindow");
                    }
                });
            });
        }
    }
}
