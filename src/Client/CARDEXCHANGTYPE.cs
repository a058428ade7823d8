namespace Client
{
    /// <summary>
    /// What a learning card is exchanged for.
    /// </summary>
    public enum CARDEXCHANGTYPE
    {
        //兑换生命
        LIFE,

        //兑换关卡
        LEVEL
    }
}
