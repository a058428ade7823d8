/*
 * Animation states for NPCs and the player.
 */
namespace Client.Game.Vision
{
    public enum NpcAnimStatus
    {
        Idle,
        Move,
        Beat
    }

    /// <summary>
    /// Values 0 to 12 are contiguous and Count = 13 equals their number; the Home states start at
    /// 101 and skip 103.
    /// </summary>
    public enum PlayerStatus
    {
        Idle = 0,
        Moving = 1,
        Win = 2,
        Lose = 3,
        Crash = 4,
        Push = 5,
        Disable = 6,
        Attack = 7,
        Wait = 8,
        Rotation = 9,
        IdleSad = 10,
        Hurt = 11,
        Press = 12,
        Count = 13,
        HomeIdle = 101,
        HomeHello = 102,
        HomeTouch = 104
    }
}
