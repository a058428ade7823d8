/// <summary>
/// Two implicit values: Portrait is 0 and the default, LandScape is 1.
/// </summary>
public enum UniWebViewOrientation212
{
    Portrait,

    LandScape
}
