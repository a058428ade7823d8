/// <summary>
/// Sounds by their id in the audio table (audio.xml), read through AudioConfig.GetData. NULL and
/// NULL2 have no row, so a button set to either plays nothing.
/// </summary>
public enum AUDIO_TYPE
{
    NULL = 0,

    //通用点击
    COMMOM_CLICK = 1,
    //返回主页
    HOMNEBACK = 2,
    //解锁
    UNLOCK = 3,
    //打招呼
    SAYHELLO = 4,
    //欢迎训练
    WELCOM_TRAIN = 5,
    //DIY开始按钮
    MAIN_DIY_BEGIN_BUTTON = 6,
    //DIY购买按钮
    MAIN_DIY_BUY_BUTTON = 7,

    //主页背景音乐
    GAME_START_MAIN_BG = 8,
    //剧情背景音乐
    GAME_START_PLOT_BG = 9,
    //章节背景音乐
    GAME_SCENES_INDEX_BG = 10,
    //通关背景音乐
    GAME_SUCC_BG = 11,
    //失败背景音乐
    GAME_FAIL_BG = 12,

    //通关
    GAME_SUCC = 13,
    //失败
    GAME_LOSE = 14,
    //获得星星
    GAME_GEN_STAR = 15,

    //指令完成
    CMD_FINISHE = 16,
    //指令删除
    CMD_DESTORY = 17,

    //角色转身
    PLAYER_ROTATE = 18,
    //推箱子
    PLAYER_PUSH_BOX = 19,
    //书虫行走
    BOOKER_WALK = 20,
    //书虫攻击
    BOOKER_ATTACK = 21,
    //小鸟移动
    BIRD_MOVE = 22,
    //小鸟开关
    BIRD_SWITTCH = 23,
    //蘑菇移动
    MOGU_MOVE = 24,
    //掉进洞里
    DROP_HOLE = 25,
    //掉进水里
    DROP_WATER = 26,
    //陷阱关闭
    TRAP_CLOSE = 27,

    NULL2 = 28
}
