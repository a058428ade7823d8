/// <summary>
/// Numbering starts at 1, so a zero value is no named prize.
/// </summary>
public enum PRIZETYPE
{
    /// <summary>
    /// 系统赠送
    /// </summary>
    SYSTEM = 1,
    /// <summary>
    /// 邀请赠送
    /// </summary>
    INVITE = 2,
    /// <summary>
    /// 绑定赠送
    /// </summary>
    BIND = 3,
    /// <summary>
    /// 分享送
    /// </summary>
    SHARE = 4,
    /// <summary>
    /// IOS 评价送体力
    /// </summary>
    IOSEVAL = 5,
    WEEKSIGN = 6
    
}
