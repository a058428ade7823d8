/*
 * Entry component that sets up bundle loading, exception reporting and analytics, and loads the
 * loading bundle set. It also fits the main camera to the screen and switches to the Start scene
 * once that set has loaded.
 */
using Client;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Client
{
    public class ClientInit: MonoBehaviour
    {
        private void Awake()
        {
            Client.Resource.RBundle.Singleton.Init();
            // Subscribed in Awake, so exceptions raised from Start onward are already reported.
            Application.logMessageReceived += HandleLog;
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            // Only exceptions go to Bugly, with "C#_Custom_" prefixed to the message as the name.
            if (type == LogType.Exception)
            {
                // 我们使用上报异常接口,如果需要上报warning可通过ReportWarning上报.
                BuglyAgent.ReportException("C#_Custom_" + logString, logString, stackTrace);
            }
        }

        void Start()
        {
            DataManager.Singleton.Init();
            SingleManager.Singleton.Init(Global.strMethodName);

            #region BuglyAgent Test
            BuglyAgent.ConfigDefault(Global.Channel, ClientVersion.GetVersion(), "", 0);

            BuglyAgent.ConfigDebugMode(false);

            Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "App Store");

            BuglyAgent.EnableExceptionHandler();
            #endregion

            #region  DATA RECORD TEST
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_APP_STAR);
            #endregion

            #region ResourceLoad

            bool resourceLoadEnd = false;
            bool bAnimEnd = false;

            HashSet<BundleType> sets = new HashSet<BundleType>();
            sets.Add(BundleType.loading);

            // Both flags are set inside the completion callback, so OnEnd loads the scene as soon
            // as the bundles finish.
            ResourceLoader.Singleton.LoadDynamicBundles(sets, () =>
            {
                resourceLoadEnd = true;
                bAnimEnd = true;
                OnEnd(bAnimEnd, resourceLoadEnd);
            });

            #endregion
            // Screens wider than 16:9 keep a visible half-width of 9.6 units. For 2436x1125 this
            // gives 9.6*1125/2436 ≈ 4.43 and y = 5.4 - 4.43 - 1.8 ≈ -0.83. Otherwise size 5.4 is
            // used, which also gives a half-width of 9.6 at exactly 16:9.
            if (Screen.width * 1f / Screen.height > (16f / 9f))
            {
                Camera.main.orthographicSize = 9.6f * Screen.height * 1f / Screen.width;
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 5.4f- Camera.main.orthographicSize - 1.8f,
                    Camera.main.transform.position.z);
            }
            else
            {
                Camera.main.orthographicSize = 5.4f;
            }
        }

        private void OnEnd(bool bAnimEnd, bool bResourceEnd)
        {
            if (!bAnimEnd || !bResourceEnd) return;
            // The scene name is the enum member name, "Start".
            SceneManager.LoadScene(SceneType.Start.ToString());
        }
    }
}
