/// <summary>
/// Lists position, world and local per-axis coordinates, scale and color properties.
/// </summary>
public enum LeanProp
{
    position,
    localPosition,

    x,
    y,
    z,

    localX,
    localY,
    localZ,

    scale,
    color
}
