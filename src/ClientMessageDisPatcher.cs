using System;
using System.Collections.Generic;
using Client;

/// <summary>
/// 客户端消息分发
/// The native host app sends its messages (JSON with "funName", such as ForceInit) to this object's
/// ClientCallBack, which hands each one to every listener in ClientCallBackAction.
/// </summary>
public class ClientMessageDisPatcher : SingletonMono<ClientMessageDisPatcher>
{
    public List<Action<string>> ClientCallBackAction = new List<Action<string>>();

    /// <summary>
    /// A listener may remove itself while the message is handed out.
    /// </summary>
    public void ClientCallBack(string json)
    {
        LogUtils.Log(StringUtils.LinkText("ClientCallBack:", json));
        List<Action<string>> actions = new List<Action<string>>(ClientCallBackAction);
        for (int i = 0; i < actions.Count; i++)
        {
            actions[i](json);
        }
    }
}
