/*
 * Wraps the game's server calls in one singleton: each method builds a request object, attaches a
 * callback closure that reads req.receiver, and hands it to NLoader.Send, so every result arrives
 * asynchronously. On success the callbacks copy server values into shared static state under
 * GameData, DataManager and PlayerPrefsSystem, broadcast UI updates with AddMessage, and open
 * windows either directly through UIManager or queued through PromptManager.AddGameAction. The
 * login path starts at REQStudentAndGameInfo, which stores player data and calls REQLoginGame.
 * REQLoginGame fans out to prize, sign-in, token and open-app requests, and enters the Begin scene
 * only when REQOpenApp succeeds. Several callbacks chain further requests, such as prize
 * collection refreshing life tasks and binding refreshing the user profile. Two public flags make
 * the remind and conf requests run once, and one field carries a bind callback across an
 * asynchronous login.
 */
using System;
using System.Collections.Generic;
using Client;
using Client.Framework;
using Client.UI;

public class CommonNetRequest : TSingleton<CommonNetRequest>
{
	/// <summary>
	/// Holds the callback passed to REQBindCourse until OnBindCallBack's request answers, and is
	/// cleared once it runs. A second REQBindCourse call before the first bind answers replaces it,
	/// so only the latest callback runs, and only once.
	/// </summary>
	private System.Action m_callBack;

	/// <summary>
	/// Set by the first ReqRemind call before its request answers, so later calls return at once
	/// even if that request failed. Setting it back to false allows another fetch.
	/// </summary>
	public bool IsInitRemind;

	/// <summary>
	/// Same one-shot guard as IsInitRemind, but for ReqGetConf.
	/// </summary>
	public bool IsInitConfShow;

	/// <summary>
	/// Private, so outside code cannot construct a second instance with new.
	/// </summary>
	private CommonNetRequest()
	{
	}

	/// <summary>
	/// 刷新玩家数据
	/// </summary>
	/// <param name="token"></param>
	/// <param name="action"></param>
	public void REQStudentAndGameInfo(string token, System.Action action)
	{
		var req = new GetStudentAndGameInfoReq(token);
		// The callback is attached before Send and captures req, so it reads the parsed response
		// from req.receiver rather than from sender.
		req.callback = delegate(NHSender sender)
		{
			// A failed receive ends silently, and neither action nor the login chain runs.
			if (!sender.recevieSuccess)
			{
				return;
			}
			// A success with no data shows an error toast and stops before action, so the caller
			// is not told to continue.
			if (req.receiver.data == null)
			{
				Toast.Show("账号数据有误，请联系客服人员");
				return;
			}

			// action runs before SetPlayerData, so it still sees the player data from before this
			// response is stored.
			if (action != null)
			{
				action();
			}

			TSingleton<DataManager>.Singleton.SetPlayerData(req.receiver.data, PLAYERLOGINTYPE.WX_LOGIN);

            // REQLoginGame follows the store, so its failure path can clear the data that was just
            // set.
            REQLoginGame();
		};
		NLoader.Send(req);
	}
	/// <summary>
	/// 登录游戏
	/// </summary>
	public void REQLoginGame()
	{
        // These requests are sent without waiting on each other or on REQOpenApp. The prize and
        // sign-in panels are queued through PromptManager rather than shown directly.
        RequestUserPrize();
        REQWeekSgin();
		// The token request is skipped when Global.IsDeliverIOS is true, so this path leaves
		// BuyCourseTokenRsp unset.
		if (!Global.IsDeliverIOS)
		{
			REQGenerateToken();
		}
		// Only this request decides the outcome: success enters the Begin scene, and failure
		// clears player data and returns to the begin window.
		REQOpenApp(delegate(bool succ)
		{
			if (succ)
			{
				// Life tasks, config data and the main HUD are loaded in the scene-enter callback,
				// after the Begin scene is in place.
				TSingleton<Scene>.Singleton.EnterScene(SceneType.Begin, delegate
				{
					// true selects the init branch of REQLifeTaskInfo, which stores data and
					// starts the countdown without opening the life panel.
					REQLifeTaskInfo(true);
					ReqConfigData(null);
					UIManager.ShowWindow("Prefabs/UI/Main/UIMainHudWindow");
				});
				// REQGeTuiPushClientId itself skips an empty id, so no check is needed here.
				REQGeTuiPushClientId(Global.GetuiPushClientId);
				DataRecord.ProfileSignIn();
			}
			else
			{
				// Clearing player data on failure means the begin window starts with no logged-in
				// player.
				TSingleton<DataManager>.Singleton.playerData.Clear();
				UIManager.ShowWindow("Prefabs/UI/Login/UIBeginGameWindow");
			}
		});
	}

	/// <summary>
	/// 进入游戏
	/// </summary>
	/// <param name="callback"></param>
	public void REQOpenApp(System.Action<bool> callback = null)
	{
		var req = new OpenAppReq();
		req.callback = delegate (NHSender sender)
		{
			// Growth numbers, map unlock cost, pay type and the share and update lists are copied
			// only on success. On failure the local values stay as they were.
			if (sender.recevieSuccess)
			{
				GameData.growthNumData.LifeCount = req.receiver.lifeCount;
				GameData.growthNumData.LearningCard = req.receiver.learningCard;
				GameData.growthNumData.GoldCoins = req.receiver.coin;
				GameData.growthNumData.Ability = req.receiver.abilityValue;
				GameData.growthNumData.AbilityNext = req.receiver.nextAbilityValue;
				GameData.mapData.openMapLearningCardNum = req.receiver.openMapLearningCardNum;
				GameData.playerInfoData.applePayType = req.receiver.applePayType;
				GameData.playerInfoData.PauseJsonShareImageDataList(req.receiver.shareImageList);
                GameData.playerInfoData.PauseJsonUpdateFileDataList(req.receiver.updateFileList);
                
				// guideProgress arrives as a string. A non-numeric, empty or null value becomes 0,
				// so "7" gives 7 and "" gives 0.
				int progress = 0;
				if (!int.TryParse(req.receiver.guideProgress, out progress))
				{
					progress = 0;
				}
				TSingleton<GuideConfig>.Singleton.Progress = progress;
			}
			// callback gets the success flag on both paths, which lets REQLoginGame branch on
			// failure too.
			if (callback != null)
			{
				callback(sender.recevieSuccess);
			}
		};
		NLoader.Send(req);
	}
    /// <summary>
    /// 新版生命任务
    /// </summary>
    public void REQLifeTaskInfo(bool isInitData = false)
    {
        LifeReq req = new LifeReq();
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // Here the response is read through sender.GetReceiver rather than req.receiver.
            LifeRsp receiver = sender.GetReceiver<LifeRsp>();

            LogManager.Log(receiver.msg);

            // The init branch is the quiet refresh used after login, share and prize collection:
            // it stores the data, restarts the countdown and tells listeners to redraw.
            if (isInitData)
            {
                GameData.lifeData.MylifeResData = receiver;
                GameData.lifeData.StartLifeCountDown();

                this.AddMessage<LifeRsp>("update_life_ui", receiver);
            }
            else
            {
                GameData.lifeData.MylifeResData = receiver;

                // The other branch also overwrites the reward heart counts of four task types from
                // the server's prize strings. int.Parse throws on a non-numeric string, which
                // would stop this branch before the panel opens.
                LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.EVALUATE).rewardHeart = int.Parse(receiver.prize.appReviewPrizeLife);
                LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.SHARE).rewardHeart = int.Parse(receiver.prize.sharePrizeLife);
                LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.BINDING).rewardHeart = int.Parse(receiver.prize.bindPrizeLife);
                LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.INVITE).rewardHeart = int.Parse(receiver.prize.invitePrizeLife);

                GameData.lifeData.StartLifeCountDown();

                UIManager.ShowWindow("Prefabs/UI/Main/LifeInfoPanel");

                // Both messages are sent, so listeners get the current life count from
                // growthNumData as well as the new life data.
                this.AddMessage<int>("update_lifeCount", GameData.growthNumData.LifeCount);
                this.AddMessage<LifeRsp>("update_life_ui", receiver);
            }
        };
        NLoader.Send(req);
    }

    public void REQShare()
    {
        ShareReq req = new ShareReq();
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // A successful share only refreshes life task data in init mode, with no panel.
            REQLifeTaskInfo(true);
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 请求进入主地图
    /// </summary>
    /// <param name="action"></param>
    /// <param name="showUI"></param>
    public void RequestToMainMap(Action action, bool showUI = true)
    {
        var req = new MyScenesReq();
        req.callback = delegate (NHSender sender)
        {
            if (sender.recevieSuccess)
            {
                MyScenesRsp receiver = sender.GetReceiver<MyScenesRsp>();

                // A null receiver returns before the window line, so neither action nor the map
                // window appears in that case.
                if (receiver == null)
                    return;

                GameData.mapData.myScenesRspData = receiver;

                if (action != null)
                    action();
            }
            // The map window opens whenever showUI is true, even after a failed receive, and then
            // uses whatever myScenesRspData was stored earlier.
            if (showUI)
                UIManager.ShowWindow("Prefabs/UI/Main/UIMainMapWindow");
        };

        NLoader.Send(req);
    }

    /// <summary>
    /// 请求进入关卡界面
    /// </summary>
    /// <param name="section"></param>
    /// <param name="action"></param>
    /// <param name="showUI"></param>
    public void RequestToLevel(int section, Action action, bool showUI = true)
    {
        // The section number is sent as a string.
        var req = new MyMapListReq(section.ToString());
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;
            // The same level data goes into both the live map table and the cache for this
            // section.
            GameData.mapData.AddMapLevel(section, req.receiver.data);
            GameData.mapData.AddCacheMapLevel(section, req.receiver.data);

            if (showUI)
            {
                // selectedSection is set here and is later read by REQUnLockMap to update and look
                // up the unlocked level.
                TSingleton<DataManager>.Singleton.playerData.selectedSection = section;

                HashSet<BundleType> bundleTypes = new HashSet<BundleType>();

                if (GameData.mapData == null)
                    bundleTypes.Add(BundleType.levelscene1);
                else
                    bundleTypes.Add((BundleType)(BundleType.levelscene1 + section));

                // The level list window and action wait for the bundle load callback. action is
                // cleared after it runs, so it fires at most once even if the loader calls back
                // again.
                SingletonMono<ResourceLoader>.Singleton.LoadStaticLevelBundles(bundleTypes, delegate
                {
                    UIManager.ShowWindow("Prefabs/UI/Main/UILevelListWindow", section);

                    if (action != null)
                    {
                        action();
                        action = null;
                    }
                });
            }
            else
            {
                // Without UI, action runs straight after the data is stored.
                if (action != null)
                {
                    action();
                    action = null;
                }

            }
        };
        NLoader.Send(req);
    }

    public void RequestUserPrize()
    {
        var req = new UserPrizeReq();
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // The panel is queued only when at least one prize entry exists, and it receives the
            // whole response.
            if(req.receiver != null && req.receiver.data.Count > 0)
            {
                TSingleton<PromptManager>.Singleton.AddGameAction(()=> {
                    UIManager.ShowWindow("Prefabs/UI/Main/UIUserPrizePanel", req.receiver);
                });
            }
        };
        NLoader.Send(req);
    }

    public void REQMyAlibityRank(bool IsShowPanel = true)
    {
        var req = new MyAlibityRankReq();
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // The rank response is stored before the message and the panel, so both read the new
            // values.
            GameData.playerInfoData.myAlibityRankRsp = req.receiver;

            this.AddMessage<int>("update_abilityIcon", req.receiver.abilityLevel);

            if(IsShowPanel)
                UIManager.ShowWindow("Prefabs/UI/Main/PlayerInfo/UIAbilityPanel");
        };
        NLoader.Send(req);
    }
    /// <summary>
    /// 领取生命奖励
    /// </summary>
    /// <param name="pRIZETYPE"></param>
    public void REQGetPrizeByType(PRIZETYPE pRIZETYPE, int itemId = 0,int inviteId = 0, Action completeEvent = null)
    {
        // The prize type is sent as an int; itemId and inviteId default to 0 and are sent as
        // given.
        var req = new GetPrizeReq((int)pRIZETYPE, itemId,inviteId);
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // Each total is updated only when the server value is above 0, and the logged bonus is
            // the difference taken before overwriting. For example, local coins 100 and server
            // coins 130 record 30, then set 130. A zero server total leaves the local value and
            // logs nothing.
            if(req.receiver.coin > 0)
            {
                DataRecord.Bonus(REWARDITEMTYPE.COIN, req.receiver.coin - GameData.growthNumData.GoldCoins, 0, Umeng.GA.BonusSource.系统赠送);
                GameData.growthNumData.GoldCoins = req.receiver.coin;
            }

            if(req.receiver.lifeCount > 0)
            {
                DataRecord.Bonus(REWARDITEMTYPE.LIFE, req.receiver.lifeCount - GameData.growthNumData.LifeCount, 0, Umeng.GA.BonusSource.系统赠送);
                GameData.growthNumData.LifeCount = req.receiver.lifeCount;
            }

            if(req.receiver.learningCard > 0)
            {
                // Learning cards pass 1 as the third argument, where coins and lives pass 0.
                DataRecord.Bonus(REWARDITEMTYPE.LEARNCARD, req.receiver.learningCard - GameData.growthNumData.LearningCard, 1, Umeng.GA.BonusSource.系统赠送);
                GameData.growthNumData.LearningCard = req.receiver.learningCard;
            }

            // The reward panel shows the configured reward heart count for the task type, not the
            // change in life count computed above.
            RewardItemParam param = null;
            switch (pRIZETYPE)
            {
                case PRIZETYPE.SHARE:
                    // Only SHARE checks that its task config exists before showing the panel; its
                    // messages and life refresh run either way.
                    if(LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.SHARE) != null)
                    {
                        param = new RewardItemParam(REWARDITEMTYPE.LIFE, LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.SHARE).rewardHeart, null, REWARDTYPE.GETREWARD);
                        UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    }
                    this.AddMessage<int>("update_lifeCount", GameData.growthNumData.LifeCount);
                    REQLifeTaskInfo(true);
                    break;

                case PRIZETYPE.BIND:

                    // BIND sets inviteState to 2 locally and broadcasts 2 on update_inviteFriend,
                    // instead of refreshing life data from the server.
                    GameData.lifeData.MylifeResData.inviteState = 2;
                    param = new RewardItemParam(REWARDITEMTYPE.LIFE, LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.BINDING).rewardHeart, null, REWARDTYPE.GETREWARD);
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel",param);
                    this.AddMessage<int>("update_lifeCount", GameData.growthNumData.LifeCount);
                    this.AddMessage<int>("update_inviteFriend", 2);
                    break;

                case PRIZETYPE.INVITE:
                    // INVITE increments useCount locally and pushes the updated MylifeResData to
                    // listeners.
                    GameData.lifeData.MylifeResData.useCount += 1;
                    param = new RewardItemParam(REWARDITEMTYPE.LIFE, LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.INVITE).rewardHeart, null, REWARDTYPE.GETREWARD);
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    this.AddMessage<int>("update_lifeCount", GameData.growthNumData.LifeCount);
                    this.AddMessage<LifeRsp>("update_life_ui", GameData.lifeData.MylifeResData);
                    break;

                case PRIZETYPE.IOSEVAL:
                    param = new RewardItemParam(REWARDITEMTYPE.LIFE, LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.EVALUATE).rewardHeart, null, REWARDTYPE.GETREWARD);
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    REQLifeTaskInfo(true);
                    break;

                case PRIZETYPE.WEEKSIGN:
                    // WEEKSIGN shows the prize for GameData.WeekSign.CurrenDay as it stands when
                    // the response arrives.
                    param = new RewardItemParam(GameData.WeekSign.GetWeekSignPrizeDataByDay(GameData.WeekSign.CurrenDay), null);
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    break;

                // SYSTEM only applies the totals above.
                case PRIZETYPE.SYSTEM:
                    break;
            }

            // completeEvent runs after the totals and the panel, then is cleared so it cannot run
            // twice.
            if (completeEvent != null)
                completeEvent();
            completeEvent = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 教学视频
    /// </summary>
    /// <param name="section"></param>
    /// <param name="level"></param>
    public bool REQWebTutorial(int section, int level, string from = "", Action<WWindow> onHideAction = null)
    {
        // Returns false with no window when the level has no video url; true means the loading
        // window was opened to play it.
        var mapList = GameData.mapData.GetLevelData(section, level);
        if(mapList == null || string.IsNullOrEmpty(mapList.Videourl))
        {
            Toast.Show("此关卡暂时没有教程");
            return false;
        }

        // A level that needs buying opens the exchange panel, passing the level data and the from
        // tag, and returns false instead of playing.
        if (GameData.mapData.ISNeedBuy(section, level))
        {
            UIManager.ShowWindow(
                "Prefabs/UI/Main/UITutorialExchangePanel",
                new TutorialExchangeParam()
                {
                    mapListData = mapList,
                    From = from,
                });
            return false;
        }

        // The player window is built inside the action handed to the loading window, so it opens
        // only when that window runs the action. onHideAction is attached only if a window came
        // back.
        Action action = () =>
        {
            VideoData param = new VideoData();
            param.Url = mapList.Videourl;
            WWindow video = UIManager.Singleton.ShowWindow<WWindow>("Prefabs/UI/Main/UIPlayVideoPanel", param);
            if (video != null)
            {
                video.OnHideAction = onHideAction;
            }
        };

        UIManager.ShowWindow("Prefabs/UI/Common/UILoadingWindow", action);

        return true;
    }
    /// <summary>
    /// 解锁关卡
    /// </summary>
    /// <param name="TYPE"></param>
    /// <param name="mapId"></param>
    public void REQUnLockMap(UNLOCKMAPTYPE TYPE, int mapId, Action<UnLockMapRsp> CallBack ,string inviteId = "")
    {
        // Type and map id are sent as strings; inviteId defaults to empty.
        var req = new UnLockMapReq(((int)TYPE).ToString(), mapId.ToString(),inviteId);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            // CallBack is invoked before local map state, learning cards and coins change, so it
            // sees the values from before the unlock.
            CallBack.Invoke(req.receiver);
            // The unlocked map is marked in the section stored by RequestToLevel, not in one
            // passed to this method.
            GameData.mapData.UpdateLevelUnLock(TSingleton<DataManager>.Singleton.playerData.selectedSection, req.receiver.mapId, 0);
            Toast.Show("解锁关卡成功!");

            if(TYPE == UNLOCKMAPTYPE.LEARNINGCARD)
            {
                // Learning cards are deducted locally by openMapLearningCardNum, the cost stored
                // by REQOpenApp, rather than read back from the server.
                GameData.growthNumData.LearningCard -= GameData.mapData.openMapLearningCardNum;
            }

            // Coins are replaced only when the response count is above 0.
            if(req.receiver.coinCount > 0)
            {
                GameData.growthNumData.GoldCoins = req.receiver.coinCount;
            }

            UIManager.ShowWindow("Prefabs/UI/Main/UILevelsStartPanel", GameData.mapData.GetLevelDataByID(TSingleton<DataManager>.Singleton.playerData.selectedSection, req.receiver.mapId));
        };
        NLoader.Send(req);
    }

    public void REQGuideProgress(string guideProgress)
    {
        // Only the fourth field carries a value; the others are sent empty.
        ModifyInfoReq req = new ModifyInfoReq("", "", "", guideProgress, "");
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;
        };
        NLoader.Send(req);
    }

    public void REQGeTuiPushClientId(string ClientId)
    {
        // An empty or null client id sends nothing.
        if (string.IsNullOrEmpty(ClientId))
            return;

        var req = new AddDeviceReq(ClientId);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;
        };
        NLoader.Send(req);
    }
    /// <summary>
    /// 签到活动
    /// </summary>
    public void REQWeekSgin()
    {
        var req = new UserSignReq();
        // dealRecevieCode is turned off for this request before sending, as REQCourseInfo also
        // does.
        req.dealRecevieCode = false;
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            // UserSign is stored and the panel queued only when the response carries weekSign
            // data.
            if(req.receiver != null && req.receiver.weekSign != null)
            {
                GameData.WeekSign.UserSign = req.receiver;
                TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                {
                    UIManager.ShowWindow("Prefabs/UI/Main/SignIn/UIWeekSignInPanel");
                });
            }
        };
        NLoader.Send(req);
    }

    public void REQCourseInfoForZero()
    {
        var req = new GetUserInfoReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            if (req.receiver == null)
                return;
            if (req.receiver.data == null)
                return;
            // isPurchase 0 queues the course panel; any other value shows nothing.
            if(req.receiver.data.isPurchase == 0)
            {
                TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                {
                    UIManager.ShowWindow("Prefabs/UI/Main/Course/UIZoreCoursePanel");
                });
            }
        };
        NLoader.Send(req);
    }

    public void REQCourseInfo(bool isShowUI = true, Action action = null)
    {
        var req = new BuyCourseReq();
        req.dealRecevieCode = false;

        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            if (req.receiver == null)
                return;

            // The response is stored and course_update_ui is sent before any UI check, so
            // listeners update even when no panel appears.
            GameData.playerInfoData.buyCourseRsp = req.receiver;

            this.AddMessage<int>("course_update_ui", 1);
            // action runs before the display checks and is cleared afterwards, so it fires once
            // whatever isShowUI is.
            if (action != null)
                action();
            action = null;
            if (isShowUI)
            {
                // No panel is queued when data is missing or when EndTimeLeft is 0 or less.
                if (req.receiver.data == null)
                    return;
                if (req.receiver.data.EndTimeLeft <= 0)
                    return;

                // Status 0 queues the course panel, and 1 queues the prepare prompt only when
                // needPop is 1 and today's flag is not set. Status 2 queues the star prompt, while
                // 3 and any other value show nothing.
                if (req.receiver.status.Equals(0))
                {
                    TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                    {
                        UIManager.ShowWindow("Prefabs/UI/Main/Course/UICoursePanel");
                    });
                    return;
                }
                else if (req.receiver.status.Equals(1))
                {
                    if (req.receiver.needPop == 1)
                    {
                        DateTime date = System.DateTime.Now;

                        // The key joins the user id with today's local date as yyyy-MM-dd. The
                        // prompt is queued unless the stored value is exactly 1, and a missing key
                        // reads as -1, so it shows.
                        if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt(StringUtils.LinkText(TSingleton<DataManager>.Singleton.playerData.UserId, date.ToString("yyyy-MM-dd")), -1) != 1)
                        {
                            TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                            {
                                UIManager.ShowWindow("Prefabs/UI/Main/Course/UICoursePromptPanel", CoursePromptType.PREPARE);
                            });
                            return;
                        }
                    }
                }
                else if (req.receiver.status.Equals(2))
                {
                    TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                    {
                        UIManager.ShowWindow("Prefabs/UI/Main/Course/UICoursePromptPanel", CoursePromptType.STAR);
                    });
                    return;
                }
                else if (req.receiver.status.Equals(3))
                {
                }
            }
        };
        NLoader.Send(req);
    }

    public void REQGenerateToken()
    {
        GenerateTokenReq req = new GenerateTokenReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            GameData.playerInfoData.BuyCourseTokenRsp = req.receiver;
        };
        NLoader.Send(req);
    }

    public void REQUserProfile(string stduID,  System.Action callBack)
    {
        // stduID is parsed with int.Parse, which throws on a non-numeric string; OnBindCallBack
        // passes "0".
        var req = new UserProfile2Req(int.Parse(stduID));
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            GameData.playerInfoData.userProfileRsp = req.receiver;

            // The bind and purchase flags in UserInfoData are copied from the profile just stored.
            GameData.UserInfoData.isBindWeChat = GameData.playerInfoData.userProfileRsp.isBuyBind;
            GameData.UserInfoData.isPurchase = GameData.playerInfoData.userProfileRsp.isPurchase;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }
    /// <summary>
    /// 教师绑定课包
    /// </summary>
    public void REQBindCourse(System.Action callBack = null)
    {
        // The callback goes into m_callBack because it must outlive the login below, which calls
        // OnBindCallBack with no arguments.
        m_callBack = callBack;

        var loginData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
        // A player already logged in with WX_LOGIN binds at once. Otherwise WeiXinUtl is
        // initialised and its login is given OnBindCallBack to call.
        if (loginData.hasLogin() && loginData.playerData.LoginType == PLAYERLOGINTYPE.WX_LOGIN)
        {
            OnBindCallBack();
            return;
        }

        TSingleton<WeiXinUtl>.Singleton.Init();
        TSingleton<WeiXinUtl>.Singleton.WeiXinLogin(OnBindCallBack);
    }

    private void OnBindCallBack()
    {
        var loginData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
        BindWechatReq req;
        // For a WX_LOGIN player the bind request carries empty strings. Otherwise it uses the
        // token, union id and open id in WeiXinUtl's authorize data at this point.
        if (loginData.hasLogin() && loginData.playerData.LoginType == PLAYERLOGINTYPE.WX_LOGIN)
        {
            req = new BindWechatReq("", "", "");
        }
        else
        {
            req = new BindWechatReq(TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.token, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.unionID, TSingleton<WeiXinUtl>.Singleton.wxAuthorizeData.openID);
        }
        req.callback = delegate (NHSender sender)
        {
            // A failed bind opens DIYPayIntroPanel and returns without running or clearing
            // m_callBack.
            if (!req.recevieSuccess)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<DIYPayIntroPanel>("Prefabs/UI/Main/DIYClass/DIYPayIntroPanel",true);
                return;
            }

            var receiver = req.receiver;
            Toast.Show("绑定微信成功");

            // After binding, the profile is refreshed with id "0", and course_update_ui is sent
            // only when that profile arrives. m_callBack runs right away without waiting for it.
            REQUserProfile("0", () => {
                this.AddMessage<int>("course_update_ui", 1);
            });

            if (m_callBack != null)
                m_callBack();
            m_callBack = null;
        };
        NLoader.Send(req);
    }

    #region 站长DIY课程
    /// <summary>
    /// 获取配置表数据
    /// </summary>
    /// <param name="callBack"></param>
    public void ReqConfigData(System.Action callBack)
    {
        var req = new GetConfigReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            // Like the other DIY requests, the data is stored in DIYClassData before callBack
            // runs; callBack runs only on success and is cleared after one call.
            GameData.DIYClassData.configData = req.receiver.data;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 站长推荐数据
    /// </summary>
    /// <param name="callBack"></param>
    public void ReqWCBannerListData(System.Action callBack)
    {
        var req = new GetRecommendListReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            GameData.DIYClassData.BannerData = req.receiver.data;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 最火作品列表数据
    /// </summary>
    /// <param name="num"></param>
    /// <param name="isRandom"></param>
    /// <param name="callBack"></param>
    public void ReqPopularListData(int num, int isRandom, System.Action callBack)
    {
        // num and isRandom go straight into the request, and each response replaces
        // PopularListData.
        var req = new GetPopularReq(num, isRandom);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            GameData.DIYClassData.PopularListData = req.receiver.data;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 最新作品数据
    /// </summary>
    /// <param name="num"></param>
    /// <param name="lastRow"></param>
    /// <param name="callBack"></param>
    public void ReqTopNewListData(int num, int lastRow, System.Action callBack)
    {
        // lastRow is sent for paging, but each response replaces TopNewListData rather than adding
        // to it, so a caller loading more rows must keep earlier pages itself.
        var req = new GetTopNewReq(num, lastRow);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            GameData.DIYClassData.TopNewListData = req.receiver.data;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }


    /// <summary>
    /// 最热榜作品数据
    /// </summary>
    /// <param name="number"></param>
    /// <param name="lastRow"></param>
    /// <param name="callBack"></param>
    public void ReqTopPraiseRankListData(int number, int lastRow, System.Action callBack)
    {
        // Same paging shape as ReqTopNewListData; each response replaces TopPraiseRankListData.
        var req = new GetTopPraiseRankReq(number, lastRow);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            GameData.DIYClassData.TopPraiseRankListData = req.receiver.data;

            if (callBack != null)
                callBack();
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 更多作品数据
    /// </summary>
    /// <param name="workType"></param>
    /// <param name="callBack"></param>
    public void ReqMoreWorksDataByType(Client.WorkType workType, System.Action<List<WorkInfoData>> callBack)
    {
        // Logs the work type both by name and by the int value that the request sends.
        LogManager.Log("workType = " + workType + "   " + (int)workType);
        var req = new GetWorksMoreReq((int)workType);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            // The list goes only to the callback; nothing is stored in GameData.
            if (callBack != null)
                callBack(req.receiver.data);
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 作品点赞
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callBack">返回点赞状态，是否可点赞（1已点赞 0未点赞）</param>
    public void ReqWorkPraise(int id, System.Action<int> callBack)
    {
        var req = new WorkPraiseReq(id);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
                return;

            // Only the isPraised value reaches the callback.
            if (callBack != null)
                callBack(req.receiver.data.isPraised);
            callBack = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 创作列表
    /// </summary>
    /// <param name="action"></param>
    public void ReqCreationList(System.Action action)
    {
        var req = new CreationListReq();
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            // The whole response is stored, not just its data field.
            GameData.DIYClassData.CreationListData = req.receiver;

            if (action != null)
                action();
            action = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 我的作品
    /// </summary>
    /// <param name="action"></param>
    /// <param name="minWorkId"></param>
    public void ReqMyWorks(System.Action action, int minWorkId)
    {
        // minWorkId is sent for paging, and the whole response replaces MyWorksData.
        var req = new MyWorksReq(minWorkId);
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            GameData.DIYClassData.MyWorksData = req.receiver;
            if (action != null)
                action();
            action = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 上下架
    /// </summary>
    /// <param name="action"></param>
    public void ReqWorksStatus(System.Action action, int workId, int status)
    {
        // No local state changes here; on success the caller's action is the only effect.
        var req = new WorksStatusReq(workId, status);
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            if (action != null)
                action();
            action = null;
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 修改作品信息
    /// </summary>
    /// <param name="action"></param>
    public void ReqWorksModify(System.Action action, int worksId, string name, string des)
    {
        var req = new WorksModifyReq(worksId, name, des);
        req.callback = delegate (NHSender sender)
        {
            if (!sender.recevieSuccess)
                return;

            if (action != null)
                action();
            action = null;
        };
        NLoader.Send(req);
    }

    public void GoH5Client(string uri)
    {
    }

    public void ReqFreeStyleWorkID()
    {
        var req = new GetPreHomeWorkReq(2);
        req.callback = delegate (NHSender sender)
        {
            // The work id is stored only when the receive succeeds and the response code equals
            // 99999; any other code leaves the previous value.
            if (!sender.recevieSuccess || req.receiver.code != 99999)
            {
                return;
            }

            Client.Global.FreeStyleWorkID = req.receiver.data.workId;
        };
        NLoader.Send(req);
    }

    #endregion

    #region 下课弹窗数据

    /// <summary>
    /// 下课弹窗数据
    /// </summary>
    public void ReqRemind()
    {
        // The flag is set before the request is sent, so only the first call reaches the server
        // while it stays true.
        if (!IsInitRemind)
            IsInitRemind = true;
        else
            return;

        var req = new GetRemindListReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
            {
                return;
            }

            if (req.receiver.data != null)
            {
                var remindList = req.receiver.data;

                // Each remind entry is checked on its own, so one response can queue several
                // panels.
                for (int i = 0; i < remindList.Count; i++)
                {
                    var remindData = remindList[i];

                    DateTime date = System.DateTime.UtcNow;
                    PlayerSetting loginData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
                    // The key joins the user token, the text Remind, today's UTC date as yyyyMMdd
                    // and the remind id. An entry is queued unless that key holds 1, and a missing
                    // key reads as -1.
                    string key = StringUtils.LinkText(loginData.playerData.UserToken, "Remind", date.ToString("yyyyMMdd"), remindData.id.ToString());

                    if(TSingleton<PlayerPrefsSystem>.Singleton.GetInt(key, -1) != 1)
                    {
                        TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                        {
                            // remindData is declared inside the loop, so each queued action shows
                            // its own entry.
                            TSingleton<UIManager>.Singleton.ShowWindow<UICommonRemindPanel>("Prefabs/UI/Main/UICommonRemindPanel", remindData);
                        });
                    }
                }
            }
        };
        NLoader.Send(req);
    }


    /// <summary>
    /// 下课弹窗数据
    /// </summary>
    public void ReqGetConf()
    {
        // Same one-shot guard as ReqRemind, using IsInitConfShow.
        if (!IsInitConfShow)
            IsInitConfShow = true;
        else
            return;

        var req = new GetConfReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
            {
                return;
            }

            if (req.receiver == null)
            {
                return;
            }

            // GetConfData is replaced even when data is null, which clears any earlier value
            // before the null check returns.
            GameData.GetConfData = req.receiver.data;

            if (req.receiver.data == null)
                return;

            DateTime date = System.DateTime.UtcNow;
            PlayerSetting loginData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            // This key has no Remind part: it joins the user token, today's UTC date as yyyyMMdd
            // and the lessonId.
            string key = StringUtils.LinkText(loginData.playerData.UserToken, date.ToString("yyyyMMdd"), req.receiver.data.lessonId.ToString());

            if (TSingleton<PlayerPrefsSystem>.Singleton.GetInt(key, -1) == 1)
                return;

            TSingleton<PromptManager>.Singleton.AddGameAction(() =>
            {
                // The panel reads GameData.GetConfData when the queued action runs, not a value
                // captured here.
                TSingleton<UIManager>.Singleton.ShowWindow<UICommonHolidayPanel>("Prefabs/UI/Main/UICommonHolidayPanel", GameData.GetConfData);
            });
        };
        NLoader.Send(req);
    }
    /// <summary>
    /// 获取节数列表
    /// </summary>
    /// <param name="lessonId"></param>
    public void ReqGetSectionList(int lessonId,Action<GetSectionListData> action)
    {
        var req = new GetSectionListReq(lessonId);
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
            {
                return;
            }

            // GetSectionListData is replaced even with null, but action runs only for non-null
            // data.
            GameData.GetSectionListData = req.receiver.data;

            if (req.receiver.data == null)
                return;

            action?.Invoke(GameData.GetSectionListData);
        };
        NLoader.Send(req);
    }

    /// <summary>
    /// 微信绑定检查
    /// </summary>
    /// <param name="action"></param>
    public void REQWXBING(Action action)
    {
       var loginData = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
       if (loginData == null)
            return;
        // Only MP_LOGIN players are checked; other login types return without sending a request.
        if (loginData.playerData.LoginType != PLAYERLOGINTYPE.MP_LOGIN)
            return;

        var req = new IsBindWxReq();
        req.callback = delegate (NHSender sender)
        {
            if (!req.recevieSuccess)
            {
                return;
            }

            if (!req.receiver.data.isBind)
            {
                TSingleton<PromptManager>.Singleton.AddGameAction(() =>
                {
                    TSingleton<UIManager>.Singleton.ShowWindow<UIWXBindPanel>("Prefabs/UI/Main/UIWXBindPanel", action);
                });
                // DoNext is called right after the bind panel is queued; the other queued panels
                // in this class are only added.
                TSingleton<PromptManager>.Singleton.DoNext();
            }
        };
        NLoader.Send(req);
    }


    #endregion
}
