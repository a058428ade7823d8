/// <summary>
/// COIN, LIFE, LEARNCARD and TUTORIAL are numbered 1 to 4; zero matches no member.
/// </summary>
public enum REWARDITEMTYPE
{
    COIN = 1,
    LIFE= 2,
    LEARNCARD= 3,
    TUTORIAL= 4
}
