using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 原生WebView
/// The page is shown by the native host app: each call is handed on through NativeInterface, with
/// no method name, as the web view belongs to the app and not to a method.
/// The host calls a registered function by sending {"funName":"WebViewFunction","name":...,"params":{...}}.
/// </summary>
public class NativeWebView : INativeWebViewAdapter
{
    Dictionary<string, Action<Dictionary<string, string>>> m_Functions = new Dictionary<string, Action<Dictionary<string, string>>>();

    public void Init(GameObject gameObject, Vector2 rect)
    {
        ClientMessageDisPatcher.Singleton.ClientCallBackAction.Add(OnHostMessage);
        NativeInterface.CallClientFunc("WebViewInit", string.Empty, rect.x, rect.y);
    }

    /// <summary>
    /// The host answers the loaded page's title; an empty answer means the page failed.
    /// </summary>
    public void Load(string url, Action<string, string> complete, Action<string, string> error)
    {
        string result = NativeInterface.CallClientFunc("WebViewLoad", string.Empty, url);
        if (string.IsNullOrEmpty(result))
        {
            if (error != null)
            {
                error(url, "load failed");
            }
        }
        else if (complete != null)
        {
            complete(url, result);
        }
    }

    public void LoadHtml(string html, string baseUrl)
    {
        NativeInterface.CallClientFunc("WebViewLoadHtml", string.Empty, html, baseUrl);
    }

    public void RegisterFunction(string funName, Action<Dictionary<string, string>> action)
    {
        m_Functions[funName] = action;
        NativeInterface.CallClientFunc("WebViewRegisterFunction", string.Empty, funName);
    }

    public void Hide()
    {
        NativeInterface.CallClientFunc("WebViewHide", string.Empty);
    }

    public void Destory()
    {
        m_Functions.Clear();
        ClientMessageDisPatcher.Singleton.ClientCallBackAction.Remove(OnHostMessage);
        NativeInterface.CallClientFunc("WebViewDestory", string.Empty);
    }

    void OnHostMessage(string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        if (!data.Keys.Contains("funName") || data["funName"].ToString() != "WebViewFunction")
        {
            return;
        }
        Action<Dictionary<string, string>> action;
        if (!m_Functions.TryGetValue(data["name"].ToString(), out action))
        {
            return;
        }
        Dictionary<string, string> param = new Dictionary<string, string>();
        if (data.Keys.Contains("params"))
        {
            foreach (string key in data["params"].Keys)
            {
                param[key] = data["params"][key].ToString();
            }
        }
        action(param);
    }
}
