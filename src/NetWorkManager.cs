using System;
using BestHTTP;

/// <summary>
/// 网络管理
/// The hot-fix code's HTTP messages. Init ties the manager to the loaded AppDomain of a method,
/// Clear unties it when the method exits.
/// </summary>
public class NetWorkManager
{
    ILRuntime.Runtime.Enviorment.AppDomain m_AppDomain;
    string m_MethodName = string.Empty;

    public void Init(ILRuntime.Runtime.Enviorment.AppDomain appDomain, string methodName)
    {
        m_AppDomain = appDomain;
        m_MethodName = methodName;
    }

    public void Clear()
    {
        m_AppDomain = null;
        m_MethodName = string.Empty;
    }

    /// <summary>
    /// Builds the request; the caller sends it. onResult gets the reply's text, or an empty string
    /// when the request failed.
    /// </summary>
    public static HTTPRequest CreateMessage(HTTPMethods method, string url, Action<string> onResult)
    {
        return new HTTPRequest(new Uri(url), method, (req, resp) =>
        {
            if (onResult == null)
            {
                return;
            }
            if (resp == null || !resp.IsSuccess)
            {
                LogUtils.LogError(StringUtils.LinkText("NetWorkManager request failed: ", url));
                onResult(string.Empty);
                return;
            }
            onResult(resp.DataAsText);
        });
    }
}
