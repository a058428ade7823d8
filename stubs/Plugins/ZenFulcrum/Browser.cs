// Stand-in for ZenFulcrum's Embedded Browser (ZenFulcrum.EmbeddedBrowser): no page is shown or run. The Browser records
// the URLs it is sent to, "finishes loading" each at its next Update (running the WhenLoaded callbacks), and answers
// scripts with an undefined value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    /// <summary>A JSON value from the page; Value is the plain value (null for undefined).</summary>
    public class JSONNode
    {
        public object Value { get; private set; }

        public JSONNode(object value = null)
        {
            Value = value;
        }
    }

    public interface IPromise<PromisedT>
    {
        /// <summary>The resolved value.</summary>
        PromisedT Value { get; }

        /// <summary>A yield instruction that waits until the promise settles.</summary>
        CustomYieldInstruction ToWaitFor(bool abortOnFail = false);
    }

    /// <summary>A promise that is already resolved.</summary>
    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        public Promise(PromisedT value)
        {
            Value = value;
        }

        public PromisedT Value { get; private set; }

        public CustomYieldInstruction ToWaitFor(bool abortOnFail = false)
        {
            return new WaitUntil(() => true);
        }
    }

    /// <summary>The user agent the browser reports to pages.</summary>
    public static class UserAgent
    {
        static string s_UserAgent = "";

        public static string GetUserAgent()
        {
            return s_UserAgent;
        }

        public static void SetUserAgent(string userAgent)
        {
            Debug.Log("[Browser] SetUserAgent " + userAgent);
            s_UserAgent = userAgent;
        }
    }

    public class Browser : MonoBehaviour
    {
        readonly List<string> m_History = new List<string>();
        List<Action> m_OnLoad = new List<Action>();
        bool m_Loading;

        /// <summary>The page's URL: the last one loaded (empty before any).</summary>
        public string Url { get; private set; } = "";

        /// <summary>True once the last URL has finished loading.</summary>
        public bool IsLoaded { get; private set; }

        public float Zoom { get; set; }

        public void LoadURL(string url, bool force)
        {
            Debug.Log("[Browser] LoadURL " + url);
            m_History.Add(url);
            Navigate(url);
        }

        public void GoBack()
        {
            Debug.Log("[Browser] GoBack");
            if (m_History.Count < 2) return;
            m_History.RemoveAt(m_History.Count - 1);
            Navigate(m_History[m_History.Count - 1]);
        }

        /// <summary>Runs the callback once the page has loaded: now if it is loaded, else when it finishes.</summary>
        public void WhenLoaded(Action callback)
        {
            if (IsLoaded) callback();
            else m_OnLoad.Add(callback);
        }

        /// <summary>Runs the callback when the browser can take commands, which is at once.</summary>
        public void WhenReady(Action callback)
        {
            callback();
        }

        /// <summary>Runs a script in the page: headless, it resolves at once to undefined.</summary>
        public IPromise<JSONNode> EvalJS(string script, string scriptURL = "scripted command")
        {
            Debug.Log("[Browser] EvalJS " + script);
            return new Promise<JSONNode>(new JSONNode());
        }

        void Navigate(string url)
        {
            Url = url;
            IsLoaded = false;
            m_Loading = true;
        }

        void Update()
        {
            if (!m_Loading) return;
            m_Loading = false;
            IsLoaded = true;
            List<Action> actions = m_OnLoad;
            m_OnLoad = new List<Action>();
            foreach (Action action in actions)
            {
                action();
            }
        }
    }
}
