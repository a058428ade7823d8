/// <summary>
/// Holds integer layer constants, Camera at -10 through SpineAnimation at 9, plus the names of two
/// sorting layers.
/// </summary>
public static class Layer
{
    //-10
    public const int Camera = -10;
    //0
    public const int Default = 0;
    //5
    public const int UI = 5;
    //8
    public const int Game = 8;
    //9
    public const int SpineAnimation = 9;

    public const string sortingLayerDefaultName = "Default";
    public const string sortingLayerUIName = "UI";
}
