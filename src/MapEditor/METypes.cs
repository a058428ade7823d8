namespace MapEditor
{
    /// <summary>
    /// How a piece came onto the map: Click for one picked from the palette, which takes its size
    /// from its sprite; Load for one read from a map file, which keeps its saved size.
    /// </summary>
    public enum ElementCreateMode
    {
        Click,
        Load
    }

    /// <summary>
    /// How the open map was made: Create for a new map, Load for one imported from a file.
    /// </summary>
    public enum FileCreateModeEnum
    {
        Create,
        Load
    }
}
