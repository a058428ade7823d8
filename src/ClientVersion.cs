using UnityEngine;

/// <summary>
/// 客户端版本
/// The app version names the download folders of the method packages and is shown in the
/// settings window.
/// </summary>
public class ClientVersion
{
    private static ClientVersion s_Singleton;

    /// <summary>
    /// The newest instance becomes the Singleton.
    /// </summary>
    public ClientVersion()
    {
        s_Singleton = this;
    }

    public static ClientVersion Singleton
    {
        get
        {
            if (s_Singleton == null)
            {
                new ClientVersion();
            }
            return s_Singleton;
        }
    }

    /// <summary>
    /// The app version, e.g. "1.0.0", as reported to crash reports.
    /// </summary>
    public static string GetVersion()
    {
        return Application.version;
    }

    public string GetClientVersion()
    {
        return Application.version;
    }

    /// <summary>
    /// 显示用版本号，如 "V1.0.0"
    /// </summary>
    public string GetViewVersion()
    {
        return StringUtils.LinkText("V", Application.version);
    }
}
