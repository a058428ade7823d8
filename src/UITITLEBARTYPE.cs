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
    // The main map and the level list show these two together, with the rule and back buttons
    // both views carry.
    NEED_LIFE = LIFECOUNT | RULE | BACK,
    NEED_COIN = COIN | RULE | BACK,
    SETTING = 1 << 7,//128
}
