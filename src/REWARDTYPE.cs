/// <summary>
/// PAYSUCC is 0. The rest follow implicitly: GETREWARD 1, DROP 2, ABILITYUPLEVEL 3.
/// </summary>
public enum REWARDTYPE
{
    //支付成功
    PAYSUCC = 0, 
    //学习教程
    GETREWARD,
    //关卡掉落
    DROP,
    //能力升级
    ABILITYUPLEVEL
}
