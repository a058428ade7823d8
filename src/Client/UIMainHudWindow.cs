/*
 * Drives the main home screen: a header with the player's head image, name, ability, card, life
 * and coin counters, side buttons, and a horizontally snapping carousel of four spine entries that
 * open works, courses, the map game or the DIY works collection. Init finds child widgets by path,
 * moves groups on tablets, subscribes to update messages whose handler rewrites the matching
 * counter, and queues the carousel prefab paths. Show then reads the player data, fills the header
 * and builds the carousel, so Init must run before Show. While enabled, repeating invokes poll
 * unread messages and refresh the course end time until Hide or OnDisable cancels them. LateUpdate
 * scales visible entries by their distance from the snap center, and OnEndDrag picks the snap
 * target from release speed and position.
 */
using Client.Framework;
using Client.UI;
using DG.Tweening;
using Spine.Unity;
using SuperScrollView;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Client.Framework.BuyCourseRsp;
using static CommonNetRequest;

namespace Client
{
    public class UIMainHudWindow : WWindow
    {
        [SerializeField]
        Image rawImage;
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text abilityText;
        [SerializeField]
        Text cardCountText;
        [SerializeField]
        Text lifeCountText;
        [SerializeField]
        Text lifeCountDown;
        [SerializeField]
        Text goldCoinText;
        [SerializeField]
        Image abilityImages;
        [SerializeField]
        UITitleBarPanel UITitleBar;
        /// <summary>
        /// Set while the quit dialog is open so more Esc presses do not open another; the dialog
        /// callback clears it on any button.
        /// </summary>
        bool m_PressedEsc;

        [SerializeField]
        LoopListView2 mLoopListView;
        private GameObject m_home;
        private GameObject m_homeCamera;
        private PlayerData m_playerData;
        /// <summary>
        /// Index of the carousel entry last reported by the snap callback.
        /// </summary>
        private int mCurSelected = 0;

        /// <summary>
        /// Top-left, top-right and bottom-right button groups; Init gives them fixed positions on
        /// tablets.
        /// </summary>
        RectTransform mLTRect;
        RectTransform mRTRect;
        RectTransform mRBRect;

        UIButtonExtension mMessageBtn;
        UIButtonExtension mActivityBtn;
        UIButtonExtension mInvitationBtn;

        /// <summary>
        /// Badge on the message button showing unread comments plus praises; hidden until a poll
        /// returns a positive total.
        /// </summary>
        GameObject mNumImageGo;
        Text mNumImageText;

        /// <summary>
        /// End time of the bought course and the time left until it, refreshed every second by
        /// UpdateCoureState.
        /// </summary>
        private DateTime m_dateTime;
        private TimeSpan m_timeSpan;

        protected override void Init()
        {
            base.Init();
            // The main camera sits at depth -1 while the HUD is up; PlayStartAnim raises it to 3
            // and its completion handler sets it back.
            Camera.main.depth = -1;
            // The serialized head image is replaced by the child found at this path.
            rawImage = transform.Find("LTopGroup/ImageTemp").GetComponent<Image>();
            mLTRect = transform.Find("LTopGroup").GetComponent<RectTransform>();
            mRTRect = transform.Find("RTopGroup").GetComponent<RectTransform>();
            mRBRect = transform.Find("RBottGroup").GetComponent<RectTransform>();

            //消息
            mMessageBtn = transform.Find("RTopGroup/MsgBtn").GetComponent<UIButtonExtension>();
            mMessageBtn.onClick.AddListener(OnMessageClick);

            //活动
            mActivityBtn = transform.Find("RBottGroup/HGroup/ActivityBtn").GetComponent<UIButtonExtension>();
            //邀请推荐
            mInvitationBtn = transform.Find("RBottGroup/HGroup/InvitationBtn").GetComponent<UIButtonExtension>();

            mActivityBtn.onClick.AddListener(OnActivityClick);
            mInvitationBtn.onClick.AddListener(OnInvitationClick);

            // The badge starts hidden; REQGetNewMsgNum shows it when something is unread.
            mNumImageGo = mMessageBtn.transform.Find("NumImage").gameObject;
            mNumImageText = mNumImageGo.transform.Find("Text").GetComponent<Text>();
            mNumImageGo.SetActive(false);

            // On tablets the groups are placed at fixed anchored positions: both top groups at (0,
            // -12), the bottom-right group at (-52, 86).
            if (Platform.IsPad())
            {
                mLTRect.anchoredPosition = new Vector2(0, -12);
                mRTRect.anchoredPosition = new Vector2(0, -12);

                mRBRect.anchoredPosition = new Vector2(-52, 86);
            }

            mInvitationBtn.gameObject.SetActive(false);
            if (Global.IsDeliverIOS)
            {
                mInvitationBtn.gameObject.SetActive(false);
            }

            //是否开启活动
            if (GameData.ConfigData != null && GameData.ConfigData.SwitchInfoData != null)
            {
                // The activity button follows codeMatchSwitch; when the config or its switch info
                // is missing it keeps its prefab state.
                mActivityBtn.gameObject.SetActive(GameData.ConfigData.SwitchInfoData.codeMatchSwitch);
            }

            // The bottom-right group is shown only if one of its buttons is active.
            // The buttons' own active flags are read: during Init their isActiveAndEnabled is still
            // false (they are not enabled yet), which always hid the group.
            if (mInvitationBtn.gameObject.activeSelf || mActivityBtn.gameObject.activeSelf)
            {
                mRBRect.gameObject.SetActive(true);
            }
            else
            {
                mRBRect.gameObject.SetActive(false);
            }

            // The handler attached below switches on the message key and covers each int key
            // subscribed here; the int payload is used as the new count or ability level.
            Subcribe<int>("update_learningCard");
            Subcribe<int>("update_lifeCountDown");
            Subcribe<int>("update_Ability");
            Subcribe<int>("update_AbilityNext");
            Subcribe<int>("update_goldCoin");
            Subcribe<int>("update_userName");
            Subcribe<int>("update_abilityIcon");
            Subcribe<int>("course_update_ui");
            Subcribe<int>("update_lifeCount").OnMessagesReceived += (string key, int count) =>
            {
                switch (key)
                {
                    case "update_learningCard":
                        cardCountText.text = count.ToString();
                        break;
                    case "update_Ability":
                    case "update_AbilityNext":
                        UpdateAbilityText();
                        break;
                    case "update_goldCoin":
                        goldCoinText.text = count.ToString();
                        break;
                    case "update_userName":
                        // The payload is ignored here; the name is rebuilt from m_playerData.
                        ToolsFunctions.SetUserName(m_playerData.UserName, nameText, 6);
                        nameText.text = StringUtils.AddText(nameText.text, "    ");
                        break;
                    case "update_lifeCount":
                        lifeCountText.text = count.ToString();
                        break;
                    case "update_abilityIcon":
                        UpdateAbilityIcon(count);
                        break;
                    case "update_lifeCountDown":
                        if (lifeCountDown == null)
                            return;
                        // The countdown group shows only while lifeCountDown is non-negative and
                        // the life info panel is closed, so a value of -1 hides it.
                        ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown >= 0 && !UIManager.Singleton.GetWindowActive("Prefabs/UI/Main/LifeInfoPanel"));
                        lifeCountDown.text = ToolsFunctions.SecondToHour(GameData.lifeData.MylifeResData.lifeCountDown, true);
                        break;
                    case "course_update_ui":
                        break;
                }
            };

            Subcribe<string>("update_userIcon").OnMessagesReceived += (string key, string url) =>
                {
                    if (key == "update_userIcon")
                    {
                        // The url payload is not used; the coroutine yields WaitForSeconds(0) and
                        // then reloads the image from m_playerData.HeadPhoto on a later frame.
                        StartCoroutine(UpdateIcon());
                    }
                };

            if (mPrefabsStr == null)
            {
                mPrefabsStr = new List<string>();
            }

            // The order fixes each entry's index, which OnObjBtnClick maps to its action, so
            // reordering these lines changes what each entry opens.
            mPrefabsStr.Add("Prefabs/Animation/HomeAnim/spine_results");
            mPrefabsStr.Add("Prefabs/Animation/HomeAnim/spine_code");
            mPrefabsStr.Add("Prefabs/Animation/HomeAnim/spine_webide");
            mPrefabsStr.Add("Prefabs/Animation/HomeAnim/spine_works");


            // Kept equal to the number of prefab paths just added.
            ITEMCOUNT = mPrefabsStr.Count;

            var cacheBm = new HashSet<BundleType>();

            // Players who have not entered the game yet (FirstEnterGame <= 0) also get the start
            // bundle section preloaded; otherwise an empty set is passed.
            if (TSingleton<DataManager>.Singleton.gameSetting.FirstEnterGame <= 0)
            {

                cacheBm.Add(BundleType.start);

            }

            SingletonMono<ResourceLoader>.Singleton.LoadDynamicBundlesBySection(cacheBm, -1, null);

            // Config and reminders are requested once per Init; DotDevice then logs the popup
            // event.
            TSingleton<CommonNetRequest>.Singleton.ReqGetConf();
            TSingleton<CommonNetRequest>.Singleton.ReqRemind();

            DotDevice();
        }

        public override void Show(object param)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LOAD);

            // The title bar is asked for the setting entry, with this HUD given as its origin.
            TitleBarParam titleBarParam = new TitleBarParam()
            {
                NeedType = UITITLEBARTYPE.NONE | UITITLEBARTYPE.SETTING,
                FromUI = UIBACKTYPE.MAINHUD,
            };
            UITitleBar.Show(titleBarParam);
            // The home object is found by tag once and cached; its homeCamera child is re-enabled
            // on every Show.
            if (m_home == null)
                m_home = GameObject.FindWithTag("homeCamera");

            m_homeCamera = m_home.transform.Find("homeCamera").gameObject;
            ToolsFunctions.SetActive(m_homeCamera, true);
            base.Show(param);
            SingletonMono<AudioManager>.Singleton.StopAllBgm();
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
            // Without player data Show stops here, so the header, guide download, carousel and log
            // below are all skipped.
            m_playerData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>().playerData;
            if (m_playerData == null)
                return;
            InitPlayerUI();
            //下载指引资源

            if (!Global.IsDeliverIOS)
            {
                SingletonMono<DownloadManager>.Singleton.DownloadGuide();
            }

        // ListViewInit builds the carousel only once, so later Show calls leave the existing list
        // and its scroll position as they are.
        ListViewInit();

            SingletonMono<DotDataLogManger>.Singleton.SendNetLog(DotDataConfig.ActionCodeType.xxbc001);
        } 

        private void ListViewInit()
        {
            if (!mLoopListView.mListViewInited)
            {
                // A copy of the default parameters with only the snap velocity threshold and
                // smooth damp rate changed.
                LoopListViewInitParam initParam = LoopListViewInitParam.CopyDefaultInitParam();

                initParam.mSnapVecThreshold = 99999;
                initParam.mSmoothDumpRate = 0.2f;

                mLoopListView.mOnSnapNearestChanged = OnSnapTargetChanged;
                mLoopListView.mOnEndDragAction = OnEndDrag;
                mLoopListView.mOnBeginDragAction = OnBeginDrag;
                mLoopListView.InitListView(mPrefabsStr.Count, OnGetItemByIndex, initParam);
                // The list opens centered on index 1, the course entry, with zero offset.
                mLoopListView.MovePanelToItemIndex(1, 0);
            }
        }


        void OnSnapTargetChanged(LoopListView2 listView, LoopListViewItem2 item)
        {
            // Items not in the shown list give a negative index and are ignored.
            int curIndex = listView.GetIndexInShownItemList(item);
            if (curIndex < 0)
            {
                return;
            }

            // mCurSelected takes the entry's own Index, not its shown position.
            var button = WObject.Create<MainSpineItem>(item.gameObject);
            mCurSelected = button.Index;
            OnListViewSnapTargetChanged(listView, curIndex);
        }



        void OnListViewSnapTargetChanged(LoopListView2 listView, int targetIndex)
        {
            int count = listView.ShownItemCount;
            for (int i = 0; i < count; ++i)
            {
                LoopListViewItem2 item = listView.GetShownItemByIndex(i);
                MainSpineItem toggle = item.GetComponent<MainSpineItem>();

            }
        }

        void OnBeginDrag()
        {

        }

        void OnEndDrag()
        {
            // The release velocity along x sets the direction; a positive value moves the target
            // toward lower indices in the branches below.
            float dir = mLoopListView.ScrollRect.velocity.x;
            int nearestIndex = mLoopListView.CurSnapNearestItemIndex;
            LoopListViewItem2 nearestItem = mLoopListView.GetShownItemByItemIndex(nearestIndex);
            if (nearestItem == null)
            {
                mLoopListView.ClearSnapData();
                return;
            }
            // Releases slower than 50 in either direction snap back to the nearest item.
            if (Mathf.Abs(dir) < 50)
            {
                mLoopListView.SetSnapTargetItemIndex(nearestIndex);
                return;
            }
            // The nearest item's left-top corner in viewport space tells which side of the view
            // origin it lies on.
            Vector3 viewCenterPos = mLoopListView.GetItemCornerPosInViewPort(nearestItem, ItemCornerEnum.LeftTop);

            // E.g. nearest index 2: corner x 30 with dir 120 snaps to 1, with dir -120 stays on 2;
            // corner x -30 with dir 120 stays on 2, with dir -120 goes to 3; at exactly 0 a fast
            // release moves one step either way.
            if (viewCenterPos.x > 0)
            {
                if (dir > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex - 1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex);
                }
            }
            else if (viewCenterPos.x < 0)
            {
                if (dir > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex + 1);
                }
            }
            else
            {
                if (dir > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex - 1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(nearestIndex + 1);
                }
            }

        }

        List<string> mPrefabsStr = new List<string>();
        int ITEMCOUNT = 4;
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // Negative indices or an empty prefab list return null, so no item is created.
            if (index < 0)
            {
                return null;
            }

            if (mPrefabsStr == null || mPrefabsStr.Count <= 0)
            {
                return null;
            }

            // Every entry uses the ItemPrefab1 template; its content comes from the spine path
            // handed to SetInitPrefab with the index and click handler.
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab1");
            item.name = "Item" + index;
            var btn = WObject.Create<MainSpineItem>(item.gameObject);
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
            }
            // The index stays below mPrefabsStr.Count because that count was passed to
            // InitListView.
            btn.SetInitPrefab(mPrefabsStr[index], index, OnObjBtnClick);
            return item;
        }


        void OnObjBtnClick(MainSpineItem item)
        {
            // A tap on an entry that is not selected only scrolls it to the center; a tap on the
            // selected entry runs the action for its Index.
            if (!item.IsSelected)
            {
                var currentItemData = item.gameObject.GetComponent<LoopListViewItem2>();
                if (item == null)
                {
                    return;
                }
                mLoopListView.SetSnapTargetItemIndex(currentItemData.ItemIndex);

                return;
            }
            switch (item.Index)
            {
                case 0:
                    MyWorkBtn();
                    break;
                case 1:
                    OnCourseClick();
                    break;
                case 2:
                    OnPlayeGameClick();
                    break;
                case 3:
                    UIManager.Singleton.ShowWindow<DIYWorksCollectionWindow>("Prefabs/UI/Main/DIYClass/DIYWorksCollectionWindow");
                    break;
                default:
                    break;
            }

        }

        public void LateUpdate()
        {
        // Snap distances are refreshed first so the scale below uses this frame's positions.
        mLoopListView.UpdateAllShownItemSnapData();

            int count = mLoopListView.ShownItemCount;
            for (int i = 0; i < count; ++i)
            {
                LoopListViewItem2 item = mLoopListView.GetShownItemByIndex(i);
                MainSpineItem toggle = WObject.Create<MainSpineItem>(item.gameObject);


                // E.g. 0 px from center gives 1, 150 px gives 0.85, and anything past 220 px is
                // clamped to 0.78.
                float theScale = 1 - Mathf.Abs(item.DistanceWithViewPortSnapCenter) / 1000;
                theScale = Mathf.Clamp(theScale, 0.78f, 1f);
                toggle.SetAnimation(theScale);
            }
        }

        public void OnDisable()
        {
            // Stops the polling, course timer and pending prompt started in OnEnable.
            CancelInvoke();
        }

        public void OnEnable()
        {
            // Polls unread messages at once and then every 60 s, refreshes the course time every
            // second after 1 s, and shows the next prompt once after 1 s; the names are strings,
            // so renaming those methods stops the calls without a compile error.
            InvokeRepeating("REQGetNewMsgNum", 0f, 60f);

            InvokeRepeating("UpdateCoureState", 1f, 1f);

            Invoke("ShowPrompt", 1f);
        }

        private void ShowPrompt()
        {
            TSingleton<PromptManager>.Singleton.DoNext();
        }

        public override void Hide()
        {
            // Hide cancels the invokes as well, so the timers stop even if the object stays
            // enabled.
            CancelInvoke();
            base.Hide();
        }

        public override bool OnEscPress()
        {
            // The method returns false in both paths; a second Esc while the quit dialog is
            // pending does nothing.
            if (m_PressedEsc == true)
            {
                return false;
            }

            //点击ESC弹框提示是否退出
            DialogBoxNew.ShowWith(DIALOG_TYPE.QUIT_GAME, delegate (DIALOG_BOTTON_TYPE buttonType, object[] param)
            {
                // Only CONFIRM quits; any button resets the flag so Esc can open the dialog again.
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    Application.Quit();
                }
                m_PressedEsc = false;
            });

            m_PressedEsc = true;
            return false;
        }

        public void InitPlayerUI()
        {
            // A default text from TextConfig is shown first and replaced by the player name when
            // one exists.
            nameText.text = StringUtils.AddText(TextConfig.GetString(TEXT_TYPE.BRATEBEX_CODE), "    ");
            if (!string.IsNullOrEmpty(m_playerData.UserName))
            {

                ToolsFunctions.SetUserName(m_playerData.UserName, nameText, 6);

            }
            UITools.SetHeadImgByURL(m_playerData.HeadPhoto, rawImage, this, null, "ui_head_icon");
            // Counters start from the cached growth data; the subscribed messages keep them
            // current afterwards.
            cardCountText.text = GameData.growthNumData.LearningCard.ToString();
            lifeCountText.text = GameData.growthNumData.LifeCount.ToString();
            goldCoinText.text = GameData.growthNumData.GoldCoins.ToString();
            UpdateAbilityText();
            TSingleton<CommonNetRequest>.Singleton.REQMyAlibityRank(false);//拉取排行榜信息，主要用于更新自身能力值信息
        }

        private void UpdateAbilityText()
        {
            abilityText.text = StringUtils.GetDivideText(GameData.growthNumData.Ability.ToString(), GameData.growthNumData.AbilityNext.ToString());
        }

        private void UpdateAbilityIcon(int abilityLevel)
        {
            abilityImages.sprite = UITools.GetAbilityIconSpriteByLevel(abilityLevel);
            // SetNativeSize makes the image take the new sprite's own pixel size.
            abilityImages.SetNativeSize();
        }

        IEnumerator UpdateIcon()
        {
            yield return new WaitForSeconds(0);
            UITools.SetHeadImgByURL(m_playerData.HeadPhoto, rawImage, this, null, "ui_head_icon");
        }

        #region 按钮回调方法

        public void UpdateCoureState()
        {
            // Returns quietly until a purchase response with data exists; an empty EndTime leaves
            // the last computed values unchanged.
            if (GameData.playerInfoData.buyCourseRsp == null)
                return;

            if (GameData.playerInfoData.buyCourseRsp.data == null)
            {
                return;
                
            }
               

            if (!string.IsNullOrEmpty(GameData.playerInfoData.buyCourseRsp.data.EndTime))
            {
                // DateTime.Parse reads with the current culture and throws on text it cannot
                // parse; m_timeSpan turns negative once the end time has passed.
                m_dateTime = DateTime.Parse(GameData.playerInfoData.buyCourseRsp.data.EndTime);
                m_timeSpan = m_dateTime - DateTime.Now;                
            }
        }

        /// <summary>
        /// 个人信息按钮点击
        /// </summary>

        public void OnPlayerInfoClick()
        {
            // The self view is opened with IsSelf set and UserId "0"; name and photo come from the
            // cached player data.
            PlayerInfoParam param = new PlayerInfoParam() { IsSelf = true, UserId = "0", UserName = m_playerData.UserName, HeadPhoto = m_playerData.HeadPhoto, AbilityValue = 1001 };
            UIManager.ShowWindow("Prefabs/UI/Main/PlayerInfo/UIPlayerInfoPanel", param);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_CLICK);
        }

        /// <summary>
        /// 能力值按钮点击
        /// </summary>
        public void OnAbilityClick()
        {
            TSingleton<CommonNetRequest>.Singleton.REQMyAlibityRank(true);//拉取排行榜信息，主要用于更新自身能力值信息
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ABILITY_CLICK);
        }

        /// <summary>
        /// 金币按钮点击
        /// </summary>
        public void OnGoldCoinClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_GOLD_CLICK);
        }

        /// <summary>
        /// 生命力按钮点击
        /// </summary>
        public void OnAddLifeClick()
        {
            TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(false);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_CLICK);

        }

        /// <summary>
        /// 购买学习卡按钮
        /// </summary>
        public void OnBuyCardClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_CLICK);
        }

        /// <summary>
        /// 设置按钮点击
        /// </summary>
        public void OnSettingClick()
        {
            // The settings panel is opened only when not already active; the click is recorded
            // either way.
            if (!UIManager.Singleton.GetWindowActive("Prefabs/UI/Main/UISettingPanel"))
            {

                UIManager.ShowWindow("Prefabs/UI/Main/UISettingPanel");
            }

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_CLICK);
        }

        /// <summary>
        /// 排行榜按钮点击
        /// </summary>
        public void OnRankClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/UIRankLevelPanel");
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RANKING_CLICK);
        }

        /// <summary>
        /// 邀请伙伴按钮
        /// </summary>
        public void OnInvitationClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/UIInviteFriendPanel");
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INVITATION_CLICK);
        }

        #endregion 按钮回调方法

        public void MyWorkBtn()
        {
            UIManager.Singleton.ShowWindow<DIYClassinCreateWorksWindow>("Prefabs/UI/Main/DIYClass/DIYClassinCreateWorksWindow");
        }

        public void OnPlayeGameClick()
        {
            PlayStartAnim(TSingleton<DataManager>.Singleton.gameSetting.FirstEnterGame <= 0);
        }

        public void PlayStartAnim(bool firstEnterGame)
        {
            // Returning players go straight to the map; first entry plays the start animation
            // before that.
            if (!firstEnterGame)
            {
                StartShowMap();
                return;
            }

            Transform aniRoot = Camera.main.transform.Find("aniRoot");
            // While the animation plays the camera is raised to depth 3, fitted and given a fixed
            // background color; the Complete handler restores depth -1.
            Camera.main.depth = 3;
            UIStoryAnimWindow.FitCamera(Camera.main);
            Camera.main.backgroundColor = new Color(0.48235294f, 0.9529412f, 0.9647059f, 1f);
            GameObject startAnim = TSingleton<Client.Resource.RPrefab>.Singleton.Instantiate("Prefabs/Animation/", "StartAnim/StartAnim", aniRoot);
            // Without the prefab or its SkeletonAnimation the method returns here; the map request
            // only happens through the Start handler below.
            if (startAnim == null)
            {
                return;
            }

            SkeletonAnimation skeletonAnimation = startAnim.GetComponent<SkeletonAnimation>();
            if (skeletonAnimation == null)
            {
                return;
            }

            SingletonMono<AudioManager>.Singleton.StopAllBgm();
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_PLOT_BG);
            skeletonAnimation.state.ClearTrack(0);
            // The map request is sent when the track starts, so the map loads while the animation
            // plays.
            skeletonAnimation.state.Start += (track) =>
            {
                StartShowMap();
            };
            skeletonAnimation.state.AddAnimation(0, Global.AnimationName, false, 0).Complete += (track) =>
            {
                Destroy(startAnim);
                Camera.main.depth = -1;
                // Setting FirstEnterGame to 2 and saving it makes later plays fail the <= 0 check
                // and skip the animation.
                TSingleton<DataManager>.Singleton.gameSetting.FirstEnterGame = 2;
                TSingleton<DataManager>.Singleton.SaveData<GameSetting>(false);
                SingletonMono<AudioManager>.Singleton.StopAllBgm();
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_SCENES_INDEX_BG);
            };
        }

        private void StartShowMap()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_CLICK);
            // When the map request completes, the app-open request is sent and the HUD hides
            // itself.
            TSingleton<CommonNetRequest>.Singleton.RequestToMainMap(() =>
            {
                TSingleton<CommonNetRequest>.Singleton.REQOpenApp(null);
                Hide();
            }, true);
        }

        public void OnCourseClick()
        {
            string OptionType = "";

                // The option type logged with this click is always "3".
                OptionType = "3";

            SingletonMono<DotDataLogManger>.Singleton.SendNetLog(DotDataConfig.ActionCodeType.xxbc002, OptionType);

            SingletonMono<AudioManager>.Singleton.StopAllBgm();
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.WELCOM_TRAIN);
            UIManager.Singleton.ShowWindow<UICodeEntrancePanel>("Prefabs/UI/Main/UICodeEntrancePanel");
            // Hide also cancels the repeating invokes.
            Hide();
        }

        /// <summary>
        /// H5 代码试剂场
        /// </summary>
        public void OnActivityClick()
        {
            string url = "";

            url = GameData.ConfigData.BianChengApiH5CodeMatchUrl;

            PlayerSetting setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
           
            // The H5 page gets the code-match URL, a "token" key and the player's token, with
            // isCombinParams set and isProtrait false.
            WebUrlParam webUrlParam = new WebUrlParam() { m_params = new string[] { url, "token",setting.playerData.UserToken}, isProtrait = false, isCombinParams = true };

            OpenH5Page(webUrlParam);
        }

        #region Override methods
        protected override void OnDestroy()
        {
            // Keys mirror those subscribed in Init; base.OnDestroy runs last.
            Unsubscribe<int>("update_learningCard");
            Unsubscribe<int>("update_lifeCountDown");
            Unsubscribe<int>("update_Ability");
            Unsubscribe<int>("update_AbilityNext");
            Unsubscribe<int>("update_goldCoin");
            Unsubscribe<int>("update_userName");
            Unsubscribe<int>("update_lifeCount");
            Unsubscribe<int>("update_userIcon");
            Unsubscribe<int>("update_abilityIcon");
            Unsubscribe<int>("course_update_ui");

            base.OnDestroy();

          
        }
        #endregion

        #region 消息接口
        public void REQGetNewMsgNum()
        {
            var requestData = new GetNewMsgNumReq();
            requestData.callback = (sender) =>
            {
                // Failed responses or a destroyed badge leave the badge as it was.
                if (!requestData.recevieSuccess)
                    return;

                if (mNumImageGo == null || mNumImageText == null)
                    return;

                // The badge shows comments plus praises, e.g. 2 and 3 gives 5; a total of 0 hides
                // it.
                if (requestData.receiver.data.commentNum + requestData.receiver.data.praiseNum > 0)
                {
                    mNumImageGo.SetActive(true);

                    mNumImageText.text = (requestData.receiver.data.commentNum + requestData.receiver.data.praiseNum).ToString();
                }
                else
                {
                    mNumImageGo.SetActive(false);
                }

            };
            NLoader.Send(requestData);
        }

        /// <summary>
        /// 弹窗 亮点采集
        /// </summary>
        void DotDevice() {
            int openPopupType = 0;

            // The popup type sent with this log is always 5.
            openPopupType = 5;


            SingletonMono<DotDataLogManger>.Singleton.SendNetLog(DotDataConfig.ActionCodeType.xxbc013, openPopupType.ToString());
        }

        public void OnMessageClick()
        {
            // The badge is hidden when the panel opens; the next poll shows it again if the server
            // still reports unread items.
            mNumImageGo.SetActive(false);
            UIManager.Singleton.ShowWindow<UIMessageNoticePanel>("Prefabs/UI/Main/UIMessageNoticePanel");
        }
        #endregion

    }
}
