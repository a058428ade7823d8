/*
 * Builds download-event log lines and posts them to a remote log collector. The three LogDownload
 * methods each write a local log line and an "active: ...|url:..." message. LogInfo fixes the
 * level at info. Log puts a comma-separated header in front of the message: fixed user fields plus
 * device and version data that the static constructor caches. SendLogToServer appends the message
 * parts and sends the whole text as a query parameter of a POST request.
 */
using Client;
using LitJson;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class DownloaderManagerLog
{
    public enum LogType
    {
        download = 0,
    }

    public enum LogLevel
    {
        debug = 0,
        info = 1,
        warning = 2,
        error = 3,
    }

    static string mIP;
    static string msystem;
    static string mversion;
    static string mOSVersion;
    static string manufacturer;
    static string model;

    /// <summary>
    /// Runs once, on first use of the class, so the platform, version and device fields are read a
    /// single time and reused by every later log.
    /// </summary>
    static DownloaderManagerLog()
    {
        msystem = Tools.GetPlatformDefines();
        mversion = ClientVersion.Singleton.GetViewVersion();
        mOSVersion = SystemInfo.operatingSystem;
        manufacturer = SystemInfo.deviceModel;
        model = SystemInfo.deviceModel;
    }
    
    public static void LogDownloadComplete(string url)
    {
        StringBuilder log = new StringBuilder();
        log.Append("active: downloadComplete");
        log.Append("|url:" + url);
        LogUtils.Log("LogDownloadComplete: " + url);
        LogInfo(LogType.download, log.ToString());
    }

    public static void LogDownloadStarted(string url)
    {
        StringBuilder log = new StringBuilder();
        log.Append("active: downloadStarted");
        log.Append("|url:" + url);
        LogUtils.Log("LogDownloadStarted: " + url);
        LogInfo(LogType.download, log.ToString());
    }

    public static void LogDownloadFail(string url)
    {
        StringBuilder log = new StringBuilder();
        log.Append("active: downloadFail");
        log.Append("|url:" + url);
        LogUtils.Log("LogDownloadFail: " + url);
        LogInfo(LogType.download, log.ToString());
    }

    public static void LogInfo(LogType type, params string[] log)
    {
        Log(type, LogLevel.info, log);
    }


    /// <summary>
    /// The header ends with "message: " and SendLogToServer adds each string after ", ". A call
    /// with ("a", "b") ends in "message: , a, b".
    /// </summary>
    public static void Log(LogType type, LogLevel level, params string[] log)
    {
        SendLogToServer(
            new StringBuilder()
                .Append("role: student")
                .Append(", userId: 0")
                .Append(", mobile: 0")
                .Append(", classId: 0")
                .Append(", level: " + level.ToString())
                .Append(", type: " + type.ToString())
                .Append(", system: " + msystem)
                .Append(", version: " + mversion)
                .Append(", platform: " + msystem)
                .Append(", OSVersion: " + mOSVersion)
                .Append(", manufacturer: " + manufacturer)
                .Append(", model: " + model)
                .Append(", message: "),
                log
        );
    }

    /// <summary>
    /// The target host depends on whether the CDN URL from GameConfig contains "_online". The
    /// server's reply is only written to the local log.
    /// </summary>
    static void SendLogToServer(StringBuilder log, params string[] logs)
    {
        if (logs != null)
        {
            for (int i = 0; i < logs.Length; i++)
            {
                log.Append(", ").Append(logs[i]);
            }
        }
        string url;
        if (GameConfig.Singleton.DownLoadCDNURL.Contains("_online"))
        {
            url = "https://logs.example/";
        }
        else
        {
            url = "https://qalogs.example/";
        }
        NetWorkManager.CreateMessage(BestHTTP.HTTPMethods.Post, url + "logger-api/collect/fe?clientIp=" + mIP + "&message=" + log.ToString(), (result) =>
        {
            LogUtils.Log(result);
        }).Send();
    }
}
