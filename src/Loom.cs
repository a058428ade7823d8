using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from other threads (the socket threads) on the main thread, in the order
/// they were queued, during this object's Update.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom s_Current;

    private static List<Action> s_Actions = new List<Action>();

    private List<Action> m_CurrentActions = new List<Action>();

    /// <summary>
    /// Makes the Loom object once; call it on the main thread before anything is queued.
    /// </summary>
    public static void Initialize()
    {
        if (s_Current != null)
        {
            return;
        }
        GameObject go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        s_Current = go.AddComponent<Loom>();
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (s_Actions)
        {
            s_Actions.Add(action);
        }
    }

    private void Update()
    {
        lock (s_Actions)
        {
            m_CurrentActions.Clear();
            m_CurrentActions.AddRange(s_Actions);
            s_Actions.Clear();
        }
        for (int i = 0; i < m_CurrentActions.Count; i++)
        {
            m_CurrentActions[i]();
        }
    }

    private void OnDestroy()
    {
        if (s_Current == this)
        {
            s_Current = null;
        }
    }
}
