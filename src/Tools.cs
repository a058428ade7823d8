/// <summary>
/// The name the host shell uses; it hands on to ToolsFunctions so there is one answer.
/// </summary>
public static class Tools
{
    public static string GetPlatformDefines()
    {
        return ToolsFunctions.GetPlatformDefines();
    }
}
