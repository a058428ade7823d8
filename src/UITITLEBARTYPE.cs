/// <summary>
/// Bit flags combined with |, e.g. COIN | BACK = 36. Without [Flags], ToString on a combination
/// prints just the number.
/// </summary>
public enum UITITLEBARTYPE
{
    None = 0,
    LEARNINGCARD = 1 << 0,//1
    LIFECOUNT = 1 << 1,//2
    COIN = 1 << 2,//4
    STAR = 1 << 3,//8
    RULE = 1 << 4,//16
    BACK = 1 << 5,//32
    MAX = 1 << 6,//64
    NONE = None,
    NEED_LIFE = LIFECOUNT,
    NEED_COIN = COIN,
    SETTING = 1 << 7,//128
}
