/*
 * Checks at startup for server settings and a newer client build, and offers the download when one
 * exists. CheckUpdateVersion turns the application version into an integer, asks the server for
 * interface URLs and copies each non-empty URL into GameConfig or ConfigData. ReqVersion then
 * fetches the latest version number and a visitor token before running the caller's action. When
 * the server number is higher, a queued system action opens this window with the version data. Its
 * buttons either open the download link or, unless the update is forced, move on to login.
 */
using Client.Framework;
using static Client.GameData;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class VersionUpdateView : UI.WWindow
    {
        [SerializeField]
        private GameObject parents;

        [SerializeField]
        private Text m_text;

        GetVersionData m_getVersionData;
        string _Downloadurl = "";

        protected override void Init()
        {
            base.Init();
            // Brings the window to the top of the UI stack so the update prompt is not covered by
            // other windows.
            UI.UIManager.FocusToWindowTop(this);
        }

        public static void CheckUpdateVersion( System.Action action)
        {
            var device = "win";

            // 读取Unity中设置的版本号
            string currentVersionStr = Application.version;
            // 将版本号转换为数字（例如：1.0.2 -> 102）
            currentVersionStr = currentVersionStr.Replace(".", "");
            // int.Parse throws unless only digits remain, so the version string must consist of
            // digits and dots.
            int currentVersion = int.Parse(currentVersionStr);

            Global.Version = currentVersion;
            var reqversion = new GetVersionUrlReq(currentVersion, device);
            reqversion.callback = (sender) =>
            {
                // A failed reply ends the chain here, so ReqVersion is never sent and the caller's
                // action never runs.
                if (!sender.recevieSuccess)
                {
                    return;
                }

                // Empty fields keep their previous values. The single apiUrl feeds both the server
                // base URL and the code-box base URL.
                if(!string.IsNullOrEmpty(reqversion.receiver.apiUrl))
                {
                    TSingleton<GameConfig>.Singleton.ServerInterFaceBaseURL =  reqversion.receiver.apiUrl;
                    TSingleton<GameConfig>.Singleton.CodeBoxInterfaceBaseUrl = reqversion.receiver.apiUrl;
                }
                if (!string.IsNullOrEmpty(reqversion.receiver.h5url))
                {
                    TSingleton<GameConfig>.Singleton.H5InterFaceBaseURL = reqversion.receiver.h5url;
                }

                if (!string.IsNullOrEmpty(reqversion.receiver.certificate))
                {
                    TSingleton<GameConfig>.Singleton.CertificateName = reqversion.receiver.certificate;
                }
               
                if (!string.IsNullOrEmpty(reqversion.receiver.appleinnerurl))
                {
                    TSingleton<GameConfig>.Singleton.AppleInnerBaseUrl = reqversion.receiver.appleinnerurl;
                }

                if (!string.IsNullOrEmpty(reqversion.receiver.bianChengAPIH5PayUrl))
                {
                    ConfigData.BianChengApiH5PayUrl = reqversion.receiver.bianChengAPIH5PayUrl;
                }
                if (!string.IsNullOrEmpty(reqversion.receiver.bianChengAPIH5CodeMatchUrl))
                {
                    ConfigData.BianChengApiH5CodeMatchUrl = reqversion.receiver.bianChengAPIH5CodeMatchUrl;
                }
                
                if (!string.IsNullOrEmpty(reqversion.receiver.bianChengAPIH5WorkPreviewUrl))
                {
                    ConfigData.BianChengApiH5WorkPreviewUrl = reqversion.receiver.bianChengAPIH5WorkPreviewUrl;
                }

                // Assigned unconditionally, unlike the URLs above. The IDE URL below always points
                // at the local build in streaming assets rather than at a server value.
                ConfigData.SwitchInfoData = reqversion.receiver.switchInfo;


                ConfigData.BianChengApiH5IdeUrl = CommonUtil.GetStreamingAssetsPath() + "/build/index.html";

                if (!string.IsNullOrEmpty(reqversion.receiver.bianChengAPIH5LoadingUrl))
                {
                    ConfigData.BianChengAPIH5LoadingUrl = reqversion.receiver.bianChengAPIH5LoadingUrl;
                }

                LogManager.Log("New URL H5InterFaceBaseURL = " + TSingleton<GameConfig>.Singleton.H5InterFaceBaseURL);
                LogManager.Log("New URL CertificateName = " + TSingleton<GameConfig>.Singleton.CertificateName);
                LogManager.Log("New URL AppleInnerBaseUrl = " + TSingleton<GameConfig>.Singleton.AppleInnerBaseUrl);
                LogManager.Log("New URL CodeBoxInterfaceBaseUrl = " + TSingleton<GameConfig>.Singleton.CodeBoxInterfaceBaseUrl);
                LogManager.Log("New URL BianChengApiH5CodeMatchUrl = " + ConfigData.BianChengApiH5CodeMatchUrl);
                LogManager.Log("New URL BianChengApiH5PayUrl = " + ConfigData.BianChengApiH5PayUrl);
                LogManager.Log("New URL BianChengApiH5WorkPreviewUrl = " + ConfigData.BianChengApiH5WorkPreviewUrl);
                LogManager.Log("New URL BianChengApiH5IdeUrl = " + ConfigData.BianChengApiH5IdeUrl);
                // Statuses 0, 1 and 2 all clear IsDeliverIOS; any other status leaves it
                // unchanged.
                switch (reqversion.receiver.status)
                {
                    case 0:
                        Global.IsDeliverIOS = false;
                        break;
                    case 1:
                        Global.IsDeliverIOS = false;
                        break;
                    case 2:
                        Global.IsDeliverIOS = false;
                        break;
                }

                // The version request is sent from this callback, so it only runs after this reply
                // has been applied.
                ReqVersion(device, currentVersion,  action);

            };
            NLoader.Send(reqversion);
        }
        static void ReqVersion(string device, int currentVersion, System.Action action)
        {
            var req = new GetVersionReq(device);
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                var data = sender.GetReceiver<GetVersionRsp>();
                var getVersionData = data.data;
                // The visitor token is saved before the version compare, so it is set whether or
                // not an update is offered.
                Global.VsitorToken = req.receiver.tourist;

                int number = getVersionData.Versionnum;
                // For example, build 1.0.2 gives 102. A server Versionnum of 103 queues the
                // prompt, while 102 or lower does not.
                if (currentVersion < number)
                {
                    TSingleton<PromptManager>.Singleton.AddSystemAction(() =>
                    {
                        UI.UIManager.ShowWindow("Prefabs/UI/Main/VersionUpdateView", getVersionData);
                    });
                }
                // OnUpdateView and the caller's action run even when a prompt is queued, so
                // startup carries on behind it.
                if (null != Global.OnUpdateView)
                {
                    Global.OnUpdateView(false);
                }
                if (null != action)
                {
                    action();
                }
                // Clearing the captured parameter makes the action run at most once if this
                // callback fires again.
                action = null;
            };
            NLoader.Send(req);
        }

        public override void Show(object param)
        {
            m_getVersionData = param as GetVersionData;
            _Downloadurl = m_getVersionData.Downloadurl;
            // The feature text arrives with escaped line breaks. For example, a literal backslash
            // followed by n becomes a real newline.
            m_text.text = m_getVersionData.Newfeature.Replace("\\r", "\r").Replace("\\n", "\n");
            base.Show(param);
        }

        public void OnOkClick()
        {
            // The window stays open after the link opens.
            Application.OpenURL(_Downloadurl);
        }

        public void OnNoClick()
        {
            // An Isforceupdate of 1 leaves no way past the prompt: declining quits the
            // application.
            if (m_getVersionData.Isforceupdate.Equals(1))
            {
                Application.Quit();
            }
            else
            {
                ToBack();

                var setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                // Declining an optional update resumes startup. A stored login goes straight to
                // the game; otherwise the begin window opens.
                if (setting != null && setting.hasLogin())
                {
                    TSingleton<CommonNetRequest>.Singleton.REQLoginGame();
                }
                else
                {
                    UI.UIManager.ShowWindow("Prefabs/UI/Login/UIBeginGameWindow");
                }
            }
        }

    }
}
