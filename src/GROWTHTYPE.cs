/// <summary>
/// ABILITY is 0, so an unset GROWTHTYPE reads as ABILITY.
/// </summary>
public enum GROWTHTYPE
{
    //能力
    ABILITY = 0,
    //金币
    GOLDCOINS = 1,
    //心数
    LIFECOUNT = 2,
    //学习卡
    LEARNINGCARD = 3
}
