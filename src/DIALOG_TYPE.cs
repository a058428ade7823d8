/// <summary>
/// Numbers are explicit, so order in the list does not matter. A new dialog needs an unused number
/// in this enum.
/// </summary>
public enum DIALOG_TYPE
{
    //同意协议
    AGREE_PROTOCOL = 1001,
    
    //设置协议
    SETTING_PROTOCOL = 1002,
    
    //退出游戏
    QUIT_GAME = 1003,
    
    //弹充值提示框
    BUYTIPS = 1004,
    
    //剧情复原二次确认
    GUIDE_RESTORE = 1005,
    
    //加分误差超范围提示
    ADDTHROUGH_ERROR = 1006,
    
    //修改姓名字符超出
    CHANGE_NAME_ERROR = 1007,
    
    //还有问题吧吗?老师
    LIVE_ASK = 1008,
    
    //xx请求直播间权限
    LIVE_AUTH = 1009,
    
    //你还想进入课堂吗?
    LIVE_LEAVE = 1010,
    
    //想要问老师什么问题?
    LIVE_ASK_STU = 1011,
    
    //大量下落确认
    LOWER_CONFIRM = 1012,

    //删除方块
    DELETE_CONFIRM = 1013,
    
    //摄像头权限
    WEBCAM_AUTH = 1014,
    
    //麦克风权限
    MICROPHONE_AUTH = 1015,
}
