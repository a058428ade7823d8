/// <summary>
/// 原生接口
/// Calls into the native host app, which Init hands over. Without a host (in the editor) a call
/// is logged and answers an empty string.
/// </summary>
public static class NativeInterface
{
    private static INative s_Native;

    public static void Init(INative native)
    {
        s_Native = native;
    }

    public static string CallClientFunc(string funName, string methodName, params object[] args)
    {
        if (s_Native == null)
        {
            LogUtils.LogWarning(StringUtils.LinkText("No native host for ", funName));
            return string.Empty;
        }
        return s_Native.CallClientFunc(funName, methodName, args);
    }
}
