/*
 * Enums for actor kinds, grid directions, level plot stages and obstacle kinds.
 */
namespace Client.Game
{
    public enum ActorType
    {
        Player = 1,
        Npc = 2,
        Normal = 3
    }

    /// <summary>
    /// None is 0, then Up, Right, Down and Left take 1 to 4 in clockwise order; Top aliases Up.
    /// </summary>
    public enum DirectionType
    {
        None,
        Up,
        Right,
        Down,
        Left,
        Top = Up
    }

    public enum LevelPlotType
    {
        WillStart = 1,
        Start = 2,
        End = 3
    }

    /// <summary>
    /// Each member is a distinct power of two, so values combine bitwise, e.g. Npc | Player = 12;
    /// All is its own bit, 131072, rather than the OR of the others.
    /// </summary>
    public enum ObstaclesType
    {
        None = 0,
        Target = 1,
        Normal = 2,
        Npc = 4,
        Player = 8,
        Flyer = 16,
        Moster = 32,
        Trigger = 64,
        Push = 128,
        Drop = 256,
        DropSpider = 512,
        BeTrigger = 1024,
        TempTarget = 2048,
        Driver = 4096,
        DropSnowMonster = 8192,
        DropDeck = 16384,
        DropSnowball = 32768,
        GuideRoute = 65536,
        All = 131072
    }
}
