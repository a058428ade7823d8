/*
 * Forwards every Unity log message to a console callback. Init subscribes to
 * Application.logMessageReceived and Clear unsubscribes. Each message is packed with its type into
 * a ConsoleLogData for the delegate set through SetAddLogInConsoleDelegate.
 */
using System;
using UnityEngine;
using ConsoleLogData = Client.LogManager.ConsoleLogData;

public class DefaultLogAdapter : ILogAdapter {


    System.Action<ConsoleLogData> mAddLogInConsoleDelegate_;

    public virtual void Clear() {
        Application.logMessageReceived -= AddLogInConsole;
    }

    public virtual void Init() {
        Application.logMessageReceived += AddLogInConsole;
    }

    public void SetAddLogInConsoleDelegate(Action<ConsoleLogData> dele) {
        mAddLogInConsoleDelegate_ = dele;
    }

    /// <summary>
    /// Messages that arrive before a delegate is set are dropped. The logged text is the condition,
    /// a newline, then the stack trace.
    /// </summary>
    protected void AddLogInConsole(string condition, string stackTrace, LogType type) {
        if (mAddLogInConsoleDelegate_ == null) {
            return;
        }
        ConsoleLogData consoleLogData;
        consoleLogData.type = type;
        consoleLogData.log = StringUtils.LinkText(condition, "\n", stackTrace);
        mAddLogInConsoleDelegate_( consoleLogData);
    }
}
