using System;
using UnityEngine;

/// <summary>
/// Log calls of the host shell's code. Init hands the log adapter its start, so the adapter can
/// pass Unity's log on to the host's console.
/// </summary>
public static class LogUtils
{
    private static ILogAdapter s_Adapter;

    /// <summary>
    /// A second Init clears the adapter set before.
    /// </summary>
    public static void Init(ILogAdapter adapter)
    {
        if (s_Adapter != null)
        {
            s_Adapter.Clear();
        }
        s_Adapter = adapter;
        if (s_Adapter != null)
        {
            s_Adapter.Init();
        }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception e)
    {
        Debug.LogException(e);
    }

    /// <summary>
    /// The hot-fix code runs through reflection, so no log call of it needs redirecting.
    /// </summary>
    public static void LogCLRRedirection(ILRuntime.Runtime.Enviorment.AppDomain appDomain)
    {
    }
}
