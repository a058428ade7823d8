/*
 * Holds UI prefab paths built by joining string constants. Folder constants start at PREFAB_PATH
 * and nest further folders under it. Each window constant adds a bare asset name, with no file
 * extension, to one folder. The string value decides which asset a path names, not the constant's
 * name. Every member is a compile-time const, so the table is fixed at build time and holds no
 * runtime state.
 */
namespace Client.UI
{
    public static class UIWindowType
    {
        /// <summary>
        /// Root of every path here. Each folder constant ends with a slash, so the next segment can
        /// be added with no separator. Since these are const, C# inlines their values into the code
        /// that uses them, so that code must be rebuilt to see a change.
        /// </summary>
        public const string PREFAB_PATH = "Prefabs/UI/";
        public const string COMMON_PATH = PREFAB_PATH + "Common/";
        public const string LOGIN_PATH = PREFAB_PATH + "Login/";
        public const string GAME_PATH = PREFAB_PATH + "Game/";
        public const string MAIN_PATH = PREFAB_PATH + "Main/";
        /// <summary>
        /// Nested folders hang off MAIN_PATH instead of PREFAB_PATH; PLAY_PATH gives
        /// "Prefabs/UI/Main/PlayerInfo/". Moving a folder means changing only its constant, and
        /// every window built from it follows.
        /// </summary>
        public const string PLAY_PATH = MAIN_PATH + "PlayerInfo/";
        public const string LOADING_PATH = PREFAB_PATH + "Loading/";
        public const string SIGNIN_PATH = MAIN_PATH + "SignIn/";
        public const string LIVE_PATH = PREFAB_PATH + "Live/";
        public const string COURSE_PATH = MAIN_PATH + "Course/";
        public const string SHARE_PATH = MAIN_PATH + "Share/";
        public const string DIYCLASS_PATH = MAIN_PATH + "DIYClass/";

        /// <summary>
        /// A window constant adds one asset name to one folder, so UI_LOADER_PANEL gives
        /// "Prefabs/UI/Common/UILoadingWindow".
        /// </summary>
        public const string UI_LOADER_PANEL = COMMON_PATH + "UILoadingWindow";
        public const string UI_NET_LOADER = COMMON_PATH + "UINetLoaderPanel";
        public const string UI_WEBLOADER_PANEL = COMMON_PATH + "UIWebLoadingWindow";

        /// <summary>
        /// A constant's Window or Panel suffix does not tell how the asset is named;
        /// UI_BEGINGAME_PANEL gives "Prefabs/UI/Login/UIBeginGameWindow".
        /// </summary>
        public const string UI_LOGIN_WINDOW = LOGIN_PATH + "UILoginWindow";
        public const string UI_USER_LOGIN_WINDOW = LOGIN_PATH + "UIUserLoginWindow";
        public const string UI_USER_ACCOUNT_LOGIN_WINDOW = LOGIN_PATH + "UIUserAccountLoginWindow";
        public const string UI_REGISTER_WINDOW = LOGIN_PATH + "UIRegsterWindow";
        public const string UI_FORGOT_WINDOW = LOGIN_PATH + "UIForgetWindow";
        public const string UI_BEGINGAME_PANEL = LOGIN_PATH + "UIBeginGameWindow";
        public const string UI_USERPROTOCOL_PANEL = LOGIN_PATH + "UIUserProtocolWindow";

        /// <summary>
        /// Each game entry sits straight under GAME_PATH, with no deeper subfolder.
        /// </summary>
        public const string UI_CODING_WINDOW = GAME_PATH + "UICodingWindow";
        public const string UI_SELECT_PLAYER = GAME_PATH + "UISelectPlayerWindow";
        public const string UI_SELECT_NPC = GAME_PATH + "UISelectNpcWindow";
        public const string UI_SELECT_COUNT = GAME_PATH + "UISelectCountWindow";
        public const string UI_SELECT_COUNTICON = GAME_PATH + "UISelectCountIconWindow";
        public const string UI_SELECT_OPERATOR = GAME_PATH + "UISelectOperatorWindow";
        public const string UI_SELECT_DIRECT = GAME_PATH + "UISelectDirectWindow";
        public const string UI_CODING_FAIL = GAME_PATH + "UICodingFailWindow";
        public const string UI_CODING_SUCC = GAME_PATH + "UICodingSuccWindow";
        public const string UI_GAME_EXIT_MENU = GAME_PATH + "UIGameExitMenuWindow";
        public const string UI_GAME_STORE_ANIM = GAME_PATH + "UIStoryAnimWindow";
        public const string UI_GAME_MAP_TIP = GAME_PATH + "UIMapTipWindow";
        public const string UI_GAME_GUIDE = GAME_PATH + "UIGuideWindow";

        /// <summary>
        /// The only entry built on LOADING_PATH.
        /// </summary>
        public const string UI_RESOURCELOAD_PANEL = LOADING_PATH + "UIResourceLoadWindow";

        public const string UI_MAIN_MAP_PANEL = MAIN_PATH + "UIMainMapWindow";
        public const string UI_LEVELLIST_WINDOW = MAIN_PATH + "UILevelListWindow";
        public const string UI_LIFE_PANEL = MAIN_PATH + "LifeInfoPanel";
        /// <summary>
        /// The asset name need not echo the constant. UI_SHARE_PANEL gives
        /// "Prefabs/UI/Main/CaptureScreenshotView", apart from UI_SHARE_WINDOW in the Share
        /// subfolder.
        /// </summary>
        public const string UI_SHARE_PANEL = MAIN_PATH + "CaptureScreenshotView";
        public const string UI_VESION_UPDATE_PANEL = MAIN_PATH + "VersionUpdateView";
        public const string UI_STAR_TIPS_PANEL = MAIN_PATH + "StarTipsPanel";
        public const string UI_RULE_TIPS_PANEL = MAIN_PATH + "RuleTipsPanel";
        public const string UI_PAY_SURE_PANEL = MAIN_PATH + "PaySurePanel";
        public const string UI_INVITE_PANEL = MAIN_PATH + "InvitePanel";
        public const string UI_REWARD_PANEL = MAIN_PATH + "RewardPanel";
        public const string UI_ADDRESS_PANEL = MAIN_PATH + "UIAddAddressPanel";
        public const string UI_PAY_WEB_PANEL = MAIN_PATH + "WebViewPanel";
        public const string UI_WEB_URL_PANEL = MAIN_PATH + "WebUrlPanel";
        public const string UI_WEB_IDE_PANEL = MAIN_PATH + "WebIDEPanel";
        public const string UI_WEB_URL_NO_NAV_PANEL = MAIN_PATH + "WebUrlNoNavPanel";
        public const string UI_WEB_PC_MAC_IDE_PANEL = MAIN_PATH + "WebPCMacUrlPanel";
        public const string UI_WEB_PC_MAC_NO_NAV_PANEL = MAIN_PATH + "WebPCMacNoNavlPanel";
        public const string UI_APP_STORE_PANEL = MAIN_PATH + "UIAppStoreEvaluationWindow";
        public const string UI_SETTING_PANEL = MAIN_PATH + "UISettingPanel";
        public const string UI_DESTROY_PANEL = MAIN_PATH + "UIDestroyPanel";
        public const string UI_BUY_CARD_PANEL = MAIN_PATH + "UIBuyCardPanel";
        public const string UI_CARD_EXCHANGE_PANEL = MAIN_PATH + "UICardExchangePanel";
        public const string UI_INVITE_FRIEND_PANEL = MAIN_PATH + "UIInviteFriendPanel";
        public const string UI_USER_PRIZE_PANEL = MAIN_PATH + "UIUserPrizePanel";
        public const string UI_FRIEND_HELP_PANEL = MAIN_PATH + "UIFriendHelpPanel";
        public const string UI_SHARE_DES_PANEL = MAIN_PATH + "UIShareDesPanel";
        public const string UI_TRAIN_PANEL = MAIN_PATH + "UITrainPanel";
        public const string UI_CODE_ENTRANCE_PANEL = MAIN_PATH + "UICodeEntrancePanel";
        public const string UI_VIDEO_PANEL = MAIN_PATH + "UIVideoPanel";
        public const string UI_SHOW_GIFT_PANEL = MAIN_PATH + "UIShowGiftPanel";
        /// <summary>
        /// These two put extra subfolders in the literal instead of using a folder constant, giving
        /// "Prefabs/UI/Main/Alert/PurchaseCourse/AlertPurchaseCourse". Moving the Alert folder
        /// means editing both literals.
        /// </summary>
        public const string UI_SHOW_PURCHASE_COURSE = MAIN_PATH + "Alert/PurchaseCourse/AlertPurchaseCourse";
        public const string UI_SHOW_COURSE_NOT_START = MAIN_PATH + "Alert/CourseNotStart/CourseNotStart";
        public const string UI_IDE_LOADING_PANEL = MAIN_PATH + "UIIDELoading";
        public const string UI_PLAY_VIDEO_PANEL = MAIN_PATH + "UIPlayVideoPanel";
        public const string UI_MAIN_HUD_WINDOW = MAIN_PATH + "UIMainHudWindow";
        public const string UI_RANK_LEVEL_PANEL = MAIN_PATH + "UIRankLevelPanel";

        /// <summary>
        /// Player-info entries use PLAY_PATH, so they sit one level below Main, as in
        /// "Prefabs/UI/Main/PlayerInfo/UIAbilityPanel".
        /// </summary>
        public const string UI_ABILITY_PANEL = PLAY_PATH + "UIAbilityPanel";
        public const string UI_PLAYER_INFO_PANEL = PLAY_PATH + "UIPlayerInfoPanel";
        public const string UI_INFO_EDITOR_PANEL = PLAY_PATH + "UIInfoEditorPanel";
        public const string UI_TITLE_BAR_PANEL = PLAY_PATH + "UITitleBarPanel";
        public const string UI_TITLE_BAR_TIPS_PANEL = PLAY_PATH + "UITitleBarTipsPanel";

        /// <summary>
        /// After the PlayerInfo group these go back to MAIN_PATH; the grouping in the source does
        /// not show folder depth.
        /// </summary>
        public const string UI_LEVELS_START_PANEL = MAIN_PATH + "UILevelsStartPanel";
        public const string UI_WEB_TUTORIAL_PANEL = MAIN_PATH + "WebTutorialPanel";
        public const string UI_TUTORIAL_EXCHANGE_PANEL = MAIN_PATH + "UITutorialExchangePanel";
        public const string UI_STAR_LACK_OF_TIPS_PANEL = MAIN_PATH + "UIStarLackOfTipsPanel";

        /// <summary>
        /// The only user of SIGNIN_PATH; it gives "Prefabs/UI/Main/SignIn/UIWeekSignInPanel".
        /// </summary>
        public const string UI_WEEK_SIGNIN_PANEL = SIGNIN_PATH + "UIWeekSignInPanel";

        /// <summary>
        /// Course entries resolve under "Prefabs/UI/Main/Course/".
        /// </summary>
        public const string UI_COURSE_PANEL = COURSE_PATH + "UICoursePanel";
        public const string UI_COURSE_PAY_PANEL = COURSE_PATH + "UICoursePayPanel";
        public const string UI_COURSE_PAYSUCC_PANEL = COURSE_PATH + "UICoursePaySuccPanel";
        public const string UI_COURSE_PROMPT_PANEL = COURSE_PATH + "UICoursePromptPanel";
        public const string UI_ZORECOURSE_PROMPT_PANEL = COURSE_PATH + "UIZoreCoursePanel";

        /// <summary>
        /// The only use of SHARE_PATH.
        /// </summary>
        public const string UI_SHARE_WINDOW = SHARE_PATH + "UIShareWindow";

        /// <summary>
        /// LIVE_PATH hangs off PREFAB_PATH, not MAIN_PATH, so this gives
        /// "Prefabs/UI/Live/UILiveWindow".
        /// </summary>
        public const string UI_LIVE_WINDOW = LIVE_PATH + "UILiveWindow";

        /// <summary>
        /// Each DIY entry below sits straight under "Prefabs/UI/Main/DIYClass/". The chain is
        /// PREFAB_PATH, then MAIN_PATH, then DIYCLASS_PATH, then the asset name.
        /// </summary>
        public const string UI_DIYCLAESS_WINDOW = DIYCLASS_PATH + "DIYClassWindow";
        public const string UI_DIYCLAESSIN_CREATEWORK_WINDOW = DIYCLASS_PATH + "DIYClassinCreateWorksWindow";
        public const string UI_DIYRANKPANEL = DIYCLASS_PATH + "DIYRankPanel";
        public const string UI_DIYMYWORKSPANEL = DIYCLASS_PATH + "DIYMyWorksPanel";
        public const string UI_DIYMYWORKSMANAGEPANEL = DIYCLASS_PATH + "DIYMyWorksManagePanel";
        public const string UI_DIYWORKSINFOPANEl = DIYCLASS_PATH + "DIYWorksInfoPanel";
        public const string UI_DIY_INPUT_DES_PANEl = DIYCLASS_PATH + "DIYDesInputPanel";
        public const string UI_DIY_INPUT_NAME_PANEl = DIYCLASS_PATH + "DIYNameInputPanel";
        public const string UI_DIY_WORKS_COLLECT = DIYCLASS_PATH + "DIYWorksCollectionWindow";
        public const string UI_DIY_WORKS_COLLECT_MORE = DIYCLASS_PATH + "DIYWorksCollectionWindowMore";
        public const string UI_DIYWORKS_PANEL = DIYCLASS_PATH + "DIYWorksPanel";
        public const string UI_DIY_NOTICE_PANEL = DIYCLASS_PATH + "DIYNoticePanel";
        public const string UI_DIY_PAY_INTRO_PANEL = DIYCLASS_PATH + "DIYPayIntroPanel";
        public const string UI_DIY_SHARE_PANEL = DIYCLASS_PATH + "DIYSharePanel";
        public const string UI_DIY_CREATE_PANEL = DIYCLASS_PATH + "DIYCreateWorksPanel";
        public const string UI_DIY_CLASSIN_PANEL = DIYCLASS_PATH + "DIYClassinWorksPanel";
        public const string UI_DIY_WORK_RELESASE_SETTING_PANEL = DIYCLASS_PATH + "DIYWorkReleaseSettingPanel";
        public const string UI_DIY_BOX_PANEL = DIYCLASS_PATH + "DIYDialogBox";

        /// <summary>
        /// After the DIY block these go back to MAIN_PATH directly, one level under the root
        /// folder.
        /// </summary>
        public const string UI_MESSAGENOTICE_PANEL = MAIN_PATH + "UIMessageNoticePanel";
        public const string UI_COMMON_REMIND_PANEL = MAIN_PATH + "UICommonRemindPanel";
        public const string UI_COMMON_HOLIDAY_PANEL = MAIN_PATH + "UICommonHolidayPanel";
        public const string UI_WXBING_PANEL = MAIN_PATH + "UIWXBindPanel";
    }
}
