/// <summary>
/// Three values numbered 0 to 2, so default(UIBACKTYPE) is MAINMAP.
/// </summary>
public enum UIBACKTYPE
{
    MAINMAP = 0,
    LEVELLIST = 1,
    MAINHUD = 2
}
