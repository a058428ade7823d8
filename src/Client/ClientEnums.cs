/*
 * Plain enums for client commands, course prompts, login, loading tips, native calls, panels,
 * payment, ranks, records, sharing, scenes, tasks and works; they hold no logic.
 */
namespace Client
{
    /// <summary>
    /// Starts at 1, so the default value 0 matches no member.
    /// </summary>
    public enum CmdType
    {
        Activity = 1,
        Control = 2,
        Variable = 3,
        Number = 4,
        Condition = 5,
        Function = 6,
        Operation = 7
    }

    public enum CoursePromptType
    {
        STAR,
        PREPARE,
        /// <summary>
        /// Aliases STAR, so LIVE and STAR are both 0 and compare equal; ToString on 0 may give
        /// either name.
        /// </summary>
        LIVE = STAR
    }

    public enum DIYWCTYPE
    {
        Recommended,
        NewPro,
        Rank
    }

    public enum LOGINTYPE
    {
        USERLOGIN = 1,
        BINGUSERLOGIN = 2,
        WXBINGMOBILE = 3
    }

    public enum LoadingTipStatus
    {
        None,
        WaitContinureDrag,
        WaitRelease,
        WaitLoad,
        Loaded
    }

    /// <summary>
    /// Explicit values 100 to 104; any value stored or sent elsewhere must keep these numbers.
    /// </summary>
    public enum NativeType
    {
        GoShare = 100,
        GoPay = 101,
        GoAutho = 102,
        GoProgramme = 103,
        GoPreviewPrograme = 104
    }

    public enum PANELTYPE
    {
        HPINFO,
        EXCHANGE,
        INVITE,
        REWARD,
        QUESTION
    }

    public enum PLAYERLOGINTYPE
    {
        NONE,
        MP_LOGIN,
        WX_LOGIN,
        AC_LOGIN
    }

    public enum PayStatus
    {
        Fail,
        Success,
        Cancel,
        Error
    }

    public enum RANKTYPE
    {
        ALL,
        PROGRESS
    }

    /// <summary>
    /// Differs from record_type below only in letter case, which C# treats as two distinct types.
    /// </summary>
    public enum Record_Type
    {
        /// <summary>
        /// Set to -1 so that none differs from the default value 0, which is playerSetting.
        /// </summary>
        none = -1,
        playerSetting = 0,
        GameSetting = 1
    }

    public enum SHARETYPE
    {
        LEVEL,
        LIFE,
        INVITE,
        COURESE
    }

    public enum SceneType
    {
        Start,
        Begin,
        Coding,
        Login,
        Splash,
        Live
    }

    public enum ShareType
    {
        WeChat,
        FriendZone,
        QQ,
        QQZone
    }

    public enum StoryAnimType
    {
        start = 1,
        end = 2
    }

    public enum TASKTYPE
    {
        BUY,
        EVALUATE,
        SHARE,
        INVITE,
        BINDING
    }

    public enum WorkType
    {
        POPULAR = 1,
        LATEST = 2,
        PRAISE = 3
    }

    /// <summary>
    /// Members take implicit values 0 to 16 in declaration order, so inserting or reordering
    /// members changes the numbers of all later ones.
    /// </summary>
    public enum record_type
    {
        entrance1,
        entrance2,
        load,
        code1001,
        code1002,
        code1003,
        code1004,
        code1005,
        code1006,
        code2001,
        code2002,
        code2003,
        code3001,
        code3002,
        code3003,
        code3004,
        code3005
    }
}
