/*
 * Contract for a web view bound to a GameObject and a Vector2: load a URL with completion and
 * error callbacks or raw HTML, register named callbacks, hide and destroy.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public interface INativeWebViewAdapter
{
    void Init(GameObject gameObject, Vector2 rect);

    void Load(string url, Action<string, string> complete, Action<string, string> error);

    void LoadHtml(string html, string baseUrl);

    void RegisterFunction(string funName, Action<Dictionary<string , string>> action);

    void Hide();

    void Destory();
}
