using Client.Messaging.Bus;

namespace Client {
    /// <summary>
    /// 玩家数据
    /// </summary>
    [System.Serializable] 
    public class PlayerData {
        /// <summary>
        /// 玩家保持登录服务器的sessionId
        /// </summary>
        public string UserToken;
        /// <summary>
        /// 玩家Id
        /// </summary>
        public string UserId;
        /// <summary>
        /// 玩家名字
        /// </summary>
        public string UserName;
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile;
        /// <summary>
        /// 玩家头像
        /// </summary>
        public string HeadPhoto;
        /// <summary>
        /// 邀请码
        /// </summary>
        public string InviteCode;
        /// <summary>
        /// 玩家性别
        /// </summary>
        public int Sex;
        /// <summary>
        /// 邀请人
        /// </summary>
        public string FromUserName;
        /// <summary>
        /// 游戏速度
        /// </summary>
        public int GameSpeed;
        /// <summary>
        /// 登录方式
        /// </summary>
        public PLAYERLOGINTYPE LoginType;
        /// <summary>
        /// 家长手机
        /// </summary>
        public string ParentMobile;
        /// <summary>
        /// 老师微信
        /// </summary>
        public string MasterWeixin;
        /// <summary>
        /// 学号
        /// </summary>
        public string StudentNo;
        /// <summary>
        /// 学生Id
        /// </summary>
        public int StudentId;
        /// <summary>
        /// 买过没有 
        /// </summary>
        public bool IsBuy;
        /// <summary>
        /// 老师二维码
        /// </summary>
        public string TeacherQrCode;
        /// <summary>
        /// 分班用的
        /// </summary>
        public int GroupId;

        /// <summary>
        /// 选中的学段
        /// </summary>
        public int selectedSection;
        /// <summary>
        /// 选中的等级
        /// </summary>
        public int selectedLevel;

        public PlayerData() 
        {
            // Runs Clear so a new instance starts with the same values as a reset. Fields Clear
            // does not touch keep their C# defaults here: null strings, zero and false.
            Clear();
        }

        /// <summary>
        /// 初始化一些数据
        /// </summary>
        public void Clear() {
            // Strings are reset to empty rather than null. InviteCode, StudentNo, StudentId,
            // IsBuy, TeacherQrCode and GroupId are not reset, so they keep their previous values
            // across a Clear.
            UserToken = string.Empty;
            UserId = string.Empty;
            UserName = string.Empty;
            Mobile = string.Empty;
            HeadPhoto = string.Empty;
            // -1 lies outside any zero-based index, so an unset choice cannot be mistaken for the
            // first section or level.
            selectedSection = -1;
            selectedLevel = -1;
            Sex = 0;
            FromUserName = string.Empty;
            GameSpeed = 1;
            LoginType = PLAYERLOGINTYPE.NONE;
            ParentMobile = string.Empty;
            MasterWeixin = string.Empty;

        }

        private void AddMessage<T>(string messageKey, T message) {
            MessageBusManager.AddMessage<T>(messageKey, message);
        }
    }
}
