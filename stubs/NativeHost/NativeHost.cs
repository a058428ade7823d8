// Stand-in for the native host app that the game runs inside (the INative behind NativeInterface): it answers
// CallClientFunc (GetResourceUrl gives ResourceUrl, every other call answers "") and logs and records each call; Send
// hands a message to ClientMessageDisPatcher as the host would (e.g. {"funName":"ForceInit","methodName":"CodeBox"}).
// Compiled into Assembly-CSharp, because INative is a game type.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NativeHost : INative
{
    static NativeHost s_Host;

    /// <summary>The base URL of the method files: the stand-in server (GAME_SERVER_PORT, else 18080, as game.xml).</summary>
    public static string ResourceUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "18080");

    /// <summary>Each call the game made, as "funName methodName arg1 arg2 …", oldest first.</summary>
    public static readonly List<string> Calls = new List<string>();

    /// <summary>Hands the host to NativeInterface (once).</summary>
    public static void Install()
    {
        if (s_Host != null) return;
        s_Host = new NativeHost();
        NativeInterface.Init(s_Host);
    }

    /// <summary>Sends a message from the host to the game.</summary>
    public static void Send(string json)
    {
        Install();
        Debug.Log("[NativeHost] send " + json);
        ClientMessageDisPatcher.Singleton.ClientCallBack(json);
    }

    public string CallClientFunc(string funNmae, string methodName, params object[] args)
    {
        string call = string.Join(" ", new[] { funNmae, methodName }.Concat((args ?? new object[0]).Select(a => Convert.ToString(a))));
        Debug.Log("[NativeHost] " + call);
        lock (Calls) Calls.Add(call);
        return funNmae == "GetResourceUrl" ? ResourceUrl : "";
    }
}
