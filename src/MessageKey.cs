/// <summary>
/// Collects string constants used as message keys for registration and login, loading, user stat
/// refreshes, the coding area, guides, the live room, the course UI and web loading. A key is
/// identified by its string value, not by the constant's name, so two constants with equal values
/// are the same key. The values mix lower case with camelCase parts and are compared exactly, so
/// code should reference these constants rather than retype the strings.
/// </summary>
public static class MessageKey
{
    /// <summary>
    /// 注册成功
    /// </summary>
    public const string REGSTER_FINISHED = "register_finished";
    /// <summary>
    /// 修改密码成功
    /// </summary>
    public const string FORGOTMM_FINISHED ="gorgotmm_finished";
    /// <summary>
    /// 登陆成功
    /// </summary>
    public const string LOGIN_SUCC = "login_succ";
    /// <summary>
    /// 登陆页面处理忘记密码
    /// </summary>
    public const string LOGIN_ONFORGETCLICK = "login_onfrogetclick";

    /// <summary>
    /// 微信登陆
    /// </summary>
    public const string WX_LOGIN_RESULT = "wx_login_result";

    /// <summary>
    /// 加载界面 加载完成
    /// </summary>
    public const string LOADING_END = "loading_end";

    /// <summary>
    /// Loading-phase keys; each value is its constant name in lower case.
    /// </summary>
    public const string LOADING_WAIT_NET_END = "loading_wait_net_end";
    public const string LOADING_PROGRESS = "loading_progress";
    public const string LOADING_START_PROGRESS = "loading_start_progress";

    /// <summary>
    /// Stat refresh keys; the values keep camelCase parts such as lifeCount and learningCard, so a
    /// hand-typed string in lower case would not match.
    /// </summary>
    public const string UPDATE_LIFECOUNT = "update_lifeCount";
    public const string UPDATE_LIFE_UI = "update_life_ui";
    public const string UPDATE_LEARNINGCARD = "update_learningCard";
    public const string UPDATE_LIFECOUNTDOWN = "update_lifeCountDown";

    /// <summary>
    /// 地图选择关卡按钮 点击
    /// </summary>
    public const string MAP_LEVEL_BTN_CLICK = "map_level_btn_click";
    #region 编程区
    /// <summary>
    /// Coding-area keys, from restore and restart through init, code line updates, start, game over
    /// and the timer pair below.
    /// </summary>
    public const string CODING_RESTORE = "coding_restore";
    public const string CODING_RESTART = "coding_restart";
    public const string CODING_LEVELSCENE = "coding_levelscene";
    public const string CODING_INIT_GAME = "coding_init_game";
    public const string CODING_INITCREATECMD = "coding_initcreatecmd";
    public const string CODING_INITCMD = "coding_initcmd";
    public const string CODING_INIT_CAMERA = "coding_init_camera";

    public const string CODING_UPDATE_CODELINE = "coding_update_codeline";

    public const string CODING_START_GAME = "coding_start_game";
    public const string CODING_GAME_OVER = "coding_game_over";

    public const string CODING_ACTIVE_DES_MASK = "coding_active_des_mask";

    public const string CODING_CAN_DESTROY_CMD = "coding_can_destroy_cmd";

    public const string CODING_TIMER_PAUSE = "coding_timer_pause";
    /// <summary>
    /// Senders and listeners should reference this constant rather than write its string out, since
    /// the key is matched on the exact value.
    /// </summary>
    public const string CODING_TIMER_RESUME = "coding_timer_reusme";

    /// <summary>
    /// Alias with the identical value of CODING_TIMER_PAUSE, so the two names are interchangeable
    /// wherever the key string is compared.
    /// </summary>
    public const string CodingTimerPause = CODING_TIMER_PAUSE;

    /// <summary>
    /// Alias with the identical value of CODING_TIMER_RESUME, interchangeable with it in the same
    /// way.
    /// </summary>
    public const string CodingTimerResume = CODING_TIMER_RESUME;

    #endregion
    /// <summary>
    /// 刷新用户信息 金币
    /// </summary>
    public const string UPDATE_GOLDCOIN = "update_goldCoin";
    /// <summary>
    /// 刷新用户信息 能力
    /// </summary>
    public const string UPDATE_ABILITY = "update_Ability";
    /// <summary>
    /// 刷新用户信息 下一级能力
    /// </summary>
    public const string UPDATE_ABILITYNEXT = "update_AbilityNext";

    /// <summary>
    /// 刷新用户信息 用户名
    /// </summary>
    public const string UPDATE_USERNAME = "update_userName";

    public const string UPDATE_USERICON = "update_userIcon";
    /// <summary>
    /// 刷新用户信息 能力
    /// </summary>
    public const string UPDATE_ABILITYICON = "update_abilityIcon";

    /// <summary>
    /// 更新邀请好友数量
    /// </summary>
    public const string UPDATE_INIVTEFRIEND = "update_inviteFriend";

    /// <summary>
    /// 引导 拖拽方块
    /// </summary>
    public const string GUIDE_DRAGCMD = "guide_dragcmd";

    public const string GUIDE_PRESSCMD = "guide_presscmd";

    /// <summary>
    /// 学习教程 购买成功刷新代码区
    /// </summary>
    public const string BUY_TUTORIAL_SUCC = "buy_tutorial_succ";

    /// <summary>
    /// 直播间 
    /// </summary>
    public const string LIVE_UPDATE_CHAT = "live_update_chat";

    /// <summary>
    /// Live-room keys; each value is its constant name in lower case, sharing the live_ prefix with
    /// LIVE_UPDATE_CHAT above.
    /// </summary>
    public const string LIVE_INIT_MINE = "live_init_mine";

    /// <summary>
    /// Render and dis keys each come as a BIG and OTHER pair.
    /// </summary>
    public const string LIVE_RENDER_BIG = "live_render_big";

    public const string LIVE_RENDER_OTHER = "live_render_other";

    public const string LIVE_DIS_BIG = "live_dis_big";

    public const string LIVE_DIS_OTHER = "live_dis_other";

    public const string LIVE_STU_NUM = "live_stu_num";

    public const string LIVE_USER_MUTED = "live_user_muted";

    public const string LIVE_ASK_CONNECTED = "live_ask_connected";

    public const string LIVE_SELECT_STU = "live_select_stu";

    public const string LIVE_REFRESH_STU = "live_refresh_stu";

    public const string LIVE_CLOSE_WINDOW = "live_close_window";

    /// <summary>
    /// 课堂界面 刷新ui
    /// </summary>
    public const string COURSE_UPDATE_UI = "course_update_ui";

    /// <summary>
    /// 网页Loading 刷新
    /// </summary>
    public const string WEB_LOAIDNG_UPDATE_UI = "web_Loading_update";
}
