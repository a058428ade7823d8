/// <summary>
/// Each code's number comes from its position. CODE_REGISTER_CLICK is 0 and every later member is
/// one higher. Nested indentation is only layout and has no effect on the numbers. Inserting,
/// removing or reordering a member renumbers everything after it, so any stored or sent record that
/// holds the number would change meaning. Add new codes at the end. Members with the same Chinese
/// comment are still separate codes with separate numbers.
/// </summary>
public enum DATA_RECORD_TYPE
{ 
    //注册
    CODE_REGISTER_CLICK,
    
    //进入登录页面
    CODE_SIGNIN_CLICK,
    
    //选择电子科技章节
    CODE_CHAPTER1_CLICK,
    //选择潜艇章节
    CODE_CHAPTER2_CLICK,
    //选择越狱章节
    CODE_CHAPTER3_CLICK,
    //选择披萨章节
    CODE_CHAPTER4_CLICK,
    //选择火箭章节
    CODE_CHAPTER5_CLICK,
    //选择未来城章节
    CODE_CHAPTER6_CLICK,
    
    //选择关卡
    CODE_LEVEL_CLICK,
    
    //获得星级
    CODE_LEVEL_STARS,
    
    //通关页面 true
    CODE_LEVEL_WIN_LOAD,
    
    //失败页面 false
    CODE_LEVEL_LOSE_LOAD,
    
    //失败页面 重新挑战的次数
    CODE_LEVEL_LOSE_RESTART_LOAD,
    
    //失败页面 纠错次数
    CODE_LEVEL_LOSE_RECTIFY_LOAD,
    
    //主页体力增加
    CODE_LIFE_ADD_CLICK,
    /// <summary>
    /// Sixteenth member, so its value is 15 (CODE_REGISTER_CLICK 0 through CODE_LIFE_ADD_CLICK 14,
    /// then this one).
    /// </summary>
    CODE_LIFE_CONNECT_CLICK,
    
    //支付点击
    CODE_PAY_CLICK,
    //二次确认页面 确认点击
    CODE_PAYSURE_OK_CLICK,
    //二次确认页面 取消点击
    CODE_PAYSURE_CANCEL_CLICK,
    //h5支付 取消点击
    CODE_PAY_H5_CANCEL_CLICK,
    //支付回调
    CODE_PAY_SUCC_CALLBACK,
    
    //第一次启动游戏
    CODE_APP_STAR,
    //启动游戏进入启动页
    CODE_APP_SPLASH,
    //app 地址重发
    CODE_APP_ADDRESEND,
    
    //进入登录页面
    CODE_SIGNIN_LOAD,
    //登录页面 点击账户密码登录按钮
    CODE_SIGNIN_ACCOUNT_CLICK,
    //登录页面 点击微信登录按钮
    CODE_SIGNIN_WECHAT_CLICK,
    
    //进入开始页面
    CODE_START_LOAD,
    //开始页面 点击开始
    CODE_START_CLICK,
    //开始页面 点击设置
    CODE_START_SETTING_CLICK,
    
    //进入主页
    CODE_LOAD,
    //主页 点击用户信息
    CODE_INFO_CLICK,
    //主页 点击能力图标
    CODE_ABILITY_CLICK,
    //主页 点击充值
    CODE_RECHARGE_CLICK,
    //主页 点击学习卡
    CODE_LIFE_CLICK,
    //主页 点击邀请记录
    CODE_INVITATION_CLICK,
    //主页 点击排行榜
    CODE_RANKING_CLICK,
    //主页 点击设置
    CODE_SETTING_CLICK,
    //主页 点击金币
    CODE_GOLD_CLICK,
        //主页 点击进入冒险模式
        CODE_ADVENTURE_CLICK,
    //进入个人信息页面
    CODE_INFO_LOAD,
    //个人信息页面 点击编辑
    CODE_INFO_EDIT_CLICK,
        //个人信息页面 点击用户能力
        CODE_INFO_ABILITY_CLICK,
        //个人信息页面编辑状态 修改
        CODE_INFO_EDIT_MODIFY_CLICK,
        //个人信息页面编辑状态 修改成功
        CODE_INFO_EDIT_MODIFY_SUCCESS_CALLBACK,
        //个人信息页面编辑状态 修改失败
        CODE_INFO_EDIT_MODIFY_FAIL_CALLBACK,
            
    //进入能力页面
    CODE_ABILITY_LOAD,
    //能力页面 点击排行榜
    CODE_ABILITY_RANKING_CLICK,
    
    //进入充值
    CODE_RECHARGE_LOAD,
    //充值页面 点击购买
    CODE_RECHARGE_BUY_CLICK,
        //充值页面点击二次确认页面 确认
        CODE_RECHARGE_AFFIRM_OK_CLICK,
        //充值页面点击二次确认页面 取消
        CODE_RECHARGE_AFFIRM_CANCEL_CLICK,
        //充值页面点击购买成功
        CODE_RECHARGE_SUCCESS_LOAD,
        
    //进入学习卡
    CODE_LIFE_LOAD,
    //学习卡页面 点击完成任务
    CODE_LIFE_REVIEW_CLICK,
    //学习卡页面 点击领取
    CODE_LIFE_REVIEW_GET_CLICK,
    //学习卡页面 点击获得学习卡
    CODE_LIFE_BUY_CLICK,
    //学习卡页面 点击分享好友
    CODE_LIFE_SHARE_CLICK,
    //学习卡页面 点击每日一分享
    CODE_LIFE_EVERYDAYSHARE_CLICK,
    //学习卡页面 点击每日一分享分享并领取
    CODE_LIFE_EVERYDAYSHARE_GET_CLICK,
        //学习卡页面分享 分享页面
        CODE_SHARE_LOAD,
        //学习卡页面分享 微信
        CODE_SHARE_WECHAT_CLICK,
        //学习卡页面分享 朋友圈
        CODE_SHARE_MOMENTS_CLICK,
        //学习卡页面分享 QQ
        CODE_SHARE_QQ_CLICK,
        //学习卡页面分享 QQ空间
        CODE_SHARE_QQZONE_CLICK,
        //学习卡页面分享 成功
        CODE_SHARE_SUCCESS_CALLBACK,
        //学习卡页面分享 失败
        CODE_SHARE_FAIL_CALLBACK,
        
        //学习卡页面 购买页面
        CODE_LIFE_BUY_LOAD,
            //购买页面 购买体力
            CODE_LIFE_BUY_LIFE_CLICK,
            //学习卡页面 购买成功
            CODE_LIFE_BUY_LIFE_SUCCESS_CALLBACK,
            //学习卡页面 购买失败
            CODE_LIFE_BUY_LIFE_FAIL_CALLBACK,
        //学习卡页面 充值
        CODE_LIFE_BUY_RECHARGE_CLICK,
        
    //进入邀请记录页面
    CODE_INVITATION_LOAD,
    //邀请页面 邀请好友
    CODE_INVITATION_INVITE_CLICK,
    //邀请页面 已邀请好友
    CODE_INVITATION_INVITED_CLICK,
        //好友列表 好友列表
        CODE_INVITATION_INVITED_LOAD,
            //好友列表 \"我知道了\"
            CODE_INVITATION_INVITED_OK_CLICK,
            //邀请页面 操作成功
            CODE_INVITATION_INVITED_SUCCESS_CALLBACK,
            //邀请页面 操作失败
            CODE_INVITATION_INVITED_FAIL_CALLBACK,
    
    //进入排行榜
    CODE_RANKING_LOAD,
    //排行榜 进度榜
    CODE_RANKING_PROGRESS_CLICK,
    //排行榜 点击头像
    CODE_RANKING_HEADPHOTO_CLICK,
    //排行榜 查看自己排名
    CODE_RANKING_MYSELF_CLICK,
        //进度榜界面
        CODE_RANKING_PROGRESS_LOAD,
            //进度榜界面 查看前三名
            CODE_RANKING_PROGRESS_TOP_CLICK,
            //进度榜界面 点击头像
            CODE_RANKING_PROGRESS_HEADPHOTO_CLICK,
            //进度榜界面 查看自己排名
            CODE_RANKING_PROGRESS_MYSELF_CLICK,
            
    //进入设置页面
    CODE_SETTING_LOAD,
    //设置页面 开关 背景音乐
    CODE_SETTING_MUSIC_CLICK,    
    //设置页面 开关 声音
    CODE_SETTING_SOUND_CLICK,
    //设置页面 退出登录
    CODE_SETTING_QUIT_CLICK,
    //设置页面 拨打电话
    CODE_SETTING_PHONE_CLICK,
    
    //进入冒险
    CODE_ADVENTURE_LOAD,
    //冒险页面 充值
    CODE_ADVENTURE_RECHARGE_CLICK,
    //冒险页面 学习卡
    CODE_ADVENTURE_LIFE_CLICK,
    //冒险页面 金币
    CODE_ADVENTURE_GOLD_CLICK,
    //冒险页面 星星
    CODE_ADVENTURE_STAR_CLICK,
    //冒险页面 切换章节
    CODE_ADVENTURE_CHAPTER_CLICK,
    //冒险页面 选择关卡
    CODE_ADVENTURE_LEVEL_CLICK,
    //冒险页面 进入关卡
    CODE_ADVENTURE_LEVEL_ENTER_CLICK,
    
    //关卡页面
    CODE_LEVEL_LOAD,
    //暂停
    CODE_LEVEL_PAUSE_CLICK,
    //暂停 继续
    CODE_LEVEL_PAUSE_CONTINUE_CLICK,
    //暂停 重新开始
    CODE_LEVEL_PAUSE_RESTART_CLICK,
    //暂停 退出
    CODE_LEVEL_PAUSE_QUIT_CLICK,
    
    //教程
    CODE_LEVEL_LEARN_CLICK,
        /// <summary>
        /// Indented under CODE_LEVEL_LEARN_CLICK only for reading. Its value is simply the previous
        /// member plus one.
        /// </summary>
        CODE_LEVEL_LEARN_BUY_LOAD,
        //使用金币兑换
        CODE_LEVEL_LEARN_BUY_GOLD_CLICK,
        //使用学习卡兑换
        CODE_LEVEL_LEARN_BUY_CARD_CLICK,
        //完成兑换
        CODE_LEVEL_LEARN_BUY_SUCCESS_CALLBACK,
        //兑换失败
        CODE_LEVEL_LEARN_BUY_FAIL_CALLBACK,
    
    //失败页面 重新挑战的次数
    CODE_LEVEL_LOSE_CHOSELEVEL_CLICK,
    //失败页面 纠错次数
    CODE_LEVEL_LOSE_RECTIFY_CLICK,
        //失败页面纠错页面 确认兑换
        CODE_LEVEL_LOSE_RECTIFY_SUCCESS_CALLBACK,
        //失败页面纠错页面 取消兑换
        CODE_LEVEL_LOSE_RECTIFY_FAIL_CALLBACK,
    
    //教程
    CODE_LEVEL_LOSE_LEARN_CLICK,
        /// <summary>
        /// Mirrors the learn-buy codes above but has its own numbers. The LOSE_ prefix keeps
        /// records from the failure page apart from those in the level.
        /// </summary>
        CODE_LEVEL_LOSE_LEARN_BUY_LOAD,
        //使用金币兑换
        CODE_LEVEL_LOSE_LEARN_BUY_GOLD_CLICK,
        //使用学习卡兑换
        CODE_LEVEL_LOSE_LEARN_BUY_CARD_CLICK,
        //完成兑换
        CODE_LEVEL_LOSE_LEARN_BUY_SUCCESS_CALLBACK,
        //兑换失败
        CODE_LEVEL_LOSE_LEARN_BUY_FAIL_CALLBACK,
    
    //通关页面 重新开始
    CODE_LEVEL_WIN_RESTART_CLICK,
    //通关页面 下一关
    CODE_LEVEL_WIN_NEXT_CLICK,
    
    /// <summary>
    /// Last member. Codes appended after it leave every existing number unchanged, while anything
    /// placed before it shifts this one.
    /// </summary>
    CODE_GUIDE_ID
}
