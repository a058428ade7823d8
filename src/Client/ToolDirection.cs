namespace Client
{
    /// <summary>
    /// Direction values of the direction pickers' buttons; the numbers are those of DirectionType.
    /// </summary>
    public enum ToolDirection
    {
        Up = 1,
        Right = 2,
        Down = 3,
        Left = 4
    }
}
