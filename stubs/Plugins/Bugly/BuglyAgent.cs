// Stand-in for the Bugly crash-report SDK (BuglyAgent): nothing is reported; each call is logged.
using UnityEngine;

public static class BuglyAgent
{
    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Debug.Log("[Bugly] ConfigDefault " + channel + " " + version);
    }

    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("[Bugly] ConfigDebugMode " + enable);
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("[Bugly] EnableExceptionHandler");
    }

    public static void ReportException(string name, string message, string stackTrace)
    {
        Debug.Log("[Bugly] ReportException " + name);
    }
}
