/// <summary>
/// Starts at 1, so default(EXCHANGTUTORIALTYPE), which is 0, names no member.
/// </summary>
public enum EXCHANGTUTORIALTYPE
{
    //学习卡
    LEARDCARD = 1,
    //金币
    COIN = 2
}
