/// <summary>
/// Starts at 1, so zero is no named unlock type.
/// </summary>
public enum UNLOCKMAPTYPE
{
    /// <summary>
    /// 学习卡
    /// </summary>
    LEARNINGCARD = 1,
    /// <summary>
    /// 好友帮助
    /// </summary>
    FRIENDHELP = 2,
    /// <summary>
    /// 金币
    /// </summary>
    COIN = 3
}
