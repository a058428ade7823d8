/*
 * Drives the startup update of a hot-fix code package before the Start scene loads. Awake sets up
 * logging, the singletons and the callback from the native client. A "ForceInit" message stores
 * the method name and starts UpdateMethod. That coroutine fetches methodversion.xml, compares it
 * with the archived copy, downloads the matching .bytes package if they differ and archives both.
 * Every path ends in OnUpdateSuccessed, which initialises MethodManager and loads the Start scene,
 * or in OnUpdateFailed, which may fall back to archived files or report the failure to the native
 * client.
 */
using BestHTTP;
using Client;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePrepare : MonoBehaviour {

    /// <summary>
    /// versionfile_error and methodfile_error can recover from archived files. url_error and
    /// exception_error always report failure to the native client.
    /// </summary>
    private enum UpdateFaildType {
        url_error = 0,
        versionfile_error,
        methodfile_error,
        exception_error,
    }

    /// <summary>
    /// Set by ForceInit and used as a path segment in every remote and archive path built below.
    /// </summary>
    string mStrMethodName = string.Empty;
    /// <summary>
    /// True from the start of a ForceInit until success or a reported failure. Each exit path must
    /// reset it, or every later ForceInit is refused with an error log.
    /// </summary>
    bool mIsUpdateing;


    private void Awake() {
        LeanTween.init(256);

        //初始化Log,使其可以在客户端工具里面显示
        LogUtils.Init(new DefaultLogAdapter());

        SingleManager.Singleton.Init();

        // The list is cleared before adding, so this handler is the only one registered from here
        // on.
        ClientMessageDisPatcher.Singleton.ClientCallBackAction.Clear();
        ClientMessageDisPatcher.Singleton.ClientCallBackAction.Add(ClientCallBack);

        PathUtils.DirectoryCreate(PathUtils.TempPath, true);
    }

    private void OnDestroy() {
        if (ClientMessageDisPatcher.Singleton != null) {
            ClientMessageDisPatcher.Singleton.ClientCallBackAction.Remove(ClientCallBack);
        }
    }

    /// <summary>
    /// Expects a JSON object with "funName". For "ForceInit" it also reads "methodName"; other
    /// function names are ignored.
    /// </summary>
    public void ClientCallBack(string param) {
        LitJson.JsonData data = LitJson.JsonMapper.ToObject(param);
        if (!data.Keys.Contains("funName")) {
            LogUtils.Log("ClientCallBack Failed:" + param);
            return;
        }
        string strFunctionName = data["funName"].ToString();
        if (strFunctionName == "ForceInit") {                         //强制更新
            if (!mIsUpdateing) {
                mIsUpdateing = true;
                mStrMethodName = data["methodName"].ToString();
                PathUtils.DirectoryDelete(PathUtils.CombinePath(PathUtils.PersistentDataPath, "HTTPCache"), true);
                GameConfig.Singleton.Init(mStrMethodName);
                StartCoroutine( UpdateMethod());
            } else {
                LogUtils.LogError("ForceInit Error! Updateing!");
            }
        }
    }

    /// <summary>
    /// The remote layout is base/method/clientVersion/method/platform/methodversion.xml, with the
    /// package at .../platform/serverVersion/method.bytes. For a method "m" at server version 3,
    /// the package URL ends in .../3/m.bytes.
    /// </summary>
    IEnumerator UpdateMethod() {
        DownLoadManager downLoadManager = DownLoadManager.Singleton;

        string strBaseUrl = NativeInterface.CallClientFunc("GetResourceUrl",mStrMethodName);
        if (string.IsNullOrEmpty( strBaseUrl)) {
            OnUpdateFailed(UpdateFaildType.url_error);
            yield break;
        }

        string url = PathUtils.CombinePath(strBaseUrl, mStrMethodName, ClientVersion.Singleton.GetClientVersion(), "method", Tools.GetPlatformDefines(), "methodversion.xml");
        UnityWebRequest versionWebRequest = UnityWebRequest.Get(url);
        versionWebRequest.timeout = 30;

        yield return versionWebRequest.SendWebRequest();
        // A network or HTTP failure on the version file counts as url_error, which has no
        // fallback. Only an unreadable file becomes versionfile_error.
        if (versionWebRequest.isNetworkError || versionWebRequest.isHttpError) {
            OnUpdateFailed(UpdateFaildType.url_error);
            yield break;
        }

        SecurityElement xml = FileUtils.ReadXMLFile(versionWebRequest.downloadHandler.data);
        if (xml == null) {
            OnUpdateFailed(UpdateFaildType.versionfile_error, url);
            yield break;
        }
        SecurityElement element = xml.SearchForChildByTag("version");
        string serverVersion = element.Attribute("methodVersion");
        // When the archived version matches, the package already in the archive is loaded without
        // a download.
        if (!NeedUpdate(serverVersion)) {
            OnUpdateSuccessed(serverVersion);
            yield break;
        }

        string strUrl = PathUtils.CombinePath(strBaseUrl, mStrMethodName, ClientVersion.Singleton.GetClientVersion(), "method", Tools.GetPlatformDefines(), serverVersion, StringUtils.LinkText(mStrMethodName, ".bytes"));

        UnityWebRequest webRequest = UnityWebRequest.Get(strUrl);
        webRequest.timeout = 30;
        yield return webRequest.SendWebRequest();
        if (webRequest.isNetworkError || webRequest.isHttpError) {

            OnUpdateFailed(UpdateFaildType.methodfile_error, strUrl);
            yield break;
        }

        // Both archive writes happen only after the package download succeeds. A failed download
        // therefore leaves the previous methodversion.xml in place for the fallback in
        // OnUpdateFailed.
        FileUtils.WriteAllBytes(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), mStrMethodName, "method", serverVersion, StringUtils.LinkText(mStrMethodName, ".bytes")), webRequest.downloadHandler.data);
        FileUtils.WriteAllBytes(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), mStrMethodName, "method", "methodversion.xml"), versionWebRequest.downloadHandler.data);
        OnUpdateSuccessed(serverVersion);

    }

    /// <summary>
    /// An empty server version returns false, so OnUpdateSuccessed then runs with that empty
    /// version. The result is true when no archived version file exists or its methodVersion
    /// differs.
    /// </summary>
    bool NeedUpdate(string strServerVersion) {
        if (string.IsNullOrEmpty( strServerVersion)) {
            return false;
        }
        SecurityElement xml = FileUtils.ReadXMLFile(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), mStrMethodName, "method", "methodversion.xml"));
        if (xml == null) {
            return true;
        } else {
            SecurityElement element = xml.SearchForChildByTag("version");
            if (element.Attribute("methodVersion") == strServerVersion) {
                return false;
            } else {
                return true;
            }
        }
    }

    /// <summary>
    /// Any exception from MethodManager.Init or the scene load becomes exception_error, which only
    /// notifies the native client.
    /// </summary>
    void OnUpdateSuccessed(string serverVersion) {
        try {
            mIsUpdateing = false;
            MethodManager.Singleton.Init(mStrMethodName, serverVersion);
            SceneManager.LoadScene("Start");
        } catch (System.Exception) {
            OnUpdateFailed(UpdateFaildType.exception_error);
        }
    }

    void OnUpdateFailed(UpdateFaildType type, string param = "") {
        switch (type) {
            case UpdateFaildType.url_error:
                mIsUpdateing = false;
                NativeInterface.CallClientFunc("OnUnityInitFailed", mStrMethodName, "reason", StringUtils.LinkText(type.ToString(), " ", param));
                LogUtils.LogError(StringUtils.LinkText("OnUnityInitFailed", mStrMethodName, "reason ", StringUtils.LinkText(type.ToString(), " ", param)));
                break;
            case UpdateFaildType.versionfile_error:
                // Type 0 needs only the archived version file, because it was the version download
                // that failed.
                if (localHasFile(0, out string localVersion)) {
                    LogUtils.LogWarning(StringUtils.LinkText(type.ToString(), " ", param));
                    OnUpdateSuccessed(localVersion);
                } else {
                    mIsUpdateing = false;
                    NativeInterface.CallClientFunc("OnUnityInitFailed", mStrMethodName, "reason", StringUtils.LinkText(type.ToString(), " ", param));
                    LogUtils.LogError(StringUtils.LinkText("OnUnityInitFailed", mStrMethodName, "reason ", StringUtils.LinkText(type.ToString(), " ", param)));
                }
                break;
            case UpdateFaildType.methodfile_error:
                // Type 1 also requires the archived .bytes for that version to be readable,
                // because it was the package download that failed.
                if (localHasFile(1, out string lovalVersion)) {
                    LogUtils.LogWarning(StringUtils.LinkText(type.ToString(), " ", param));
                    OnUpdateSuccessed(lovalVersion);
                } else {
                    mIsUpdateing = false;
                    NativeInterface.CallClientFunc("OnUnityInitFailed", mStrMethodName, "reason", StringUtils.LinkText(type.ToString(), " ", param));
                    LogUtils.LogError(StringUtils.LinkText("OnUnityInitFailed", mStrMethodName, "reason ", StringUtils.LinkText(type.ToString(), " ", param)));
                }
                break;
            case UpdateFaildType.exception_error:
                mIsUpdateing = false;
                NativeInterface.CallClientFunc("OnUnityInitFailed", mStrMethodName, "reason", StringUtils.LinkText(type.ToString(), " ", param));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills version from the archived methodversion.xml, or with an empty string when that file is
    /// missing. Type 0 returns true on that alone. Any other type also needs the archived package
    /// for that version to read as non-null.
    /// </summary>
    bool localHasFile(int type,out string version) {
        SecurityElement xml = FileUtils.ReadXMLFile(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), mStrMethodName, "method", "methodversion.xml"));
        if (xml == null) {
            version = string.Empty;
            return false;
        } else {
            SecurityElement element = xml.SearchForChildByTag("version");
            version = element.Attribute("methodVersion");
            if (type == 0) {
                return true;
            }
            if (xml == null) {
                return false;
            }
            if (FileUtils.ReadFileByBytes(PathUtils.CombinePath(PathUtils.ArchivePath, ClientVersion.Singleton.GetClientVersion(), mStrMethodName, "method", version, StringUtils.LinkText(mStrMethodName, ".bytes"))) == null) {
                return false;
            }
            return true;
        }
    }
}
