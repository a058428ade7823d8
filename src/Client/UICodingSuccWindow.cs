/*
 * Runs the result screen shown after a coding level is passed. Show sends an AddThroughReq
 * carrying the serialized program, its line count and the time spent. On success the callback
 * updates the star, life and coin data and fills the panels through UpdateUI. It then starts
 * SyncShowStar, which reveals the stars, slides the two panels in, and chains the ability level-up
 * and coin reward windows. m_rspData, set in that callback, is read later by UpdateUI,
 * ShowRewardCoin and OnShareClick. ISUpLevel is set by UpdateUI and used up by ShowAbilityUpLevel;
 * the buttons leave through ToBack plus an AddMessage to the level scene.
 */
using Client.Framework;
using Client.Game;
using Client.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using Umeng.GA;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// A WWindow whose Init, Show and Hide overrides capture, run and reset the result sequence.
    /// </summary>
    public class UICodingSuccWindow : WWindow
    {
        public GameObject viewGameObject;

        public GameObject nextBtn;
        public GameObject nextFinishBtn;
        public GameObject tutorialBtn;
        public GameObject returnIndex;
        public GameObject reStartBtn;
        public GameObject shareBtn;

        public GameObject star1;
        public GameObject star2;
        public GameObject star3;

        /// <summary>
        /// 刺点 上下排列
        /// </summary>
        public GameObject bestPanel;

        /// <summary>
        /// 勾股定理 左右排列
        /// </summary>
        public GameObject poorPanel;

        public Transform attributeData; //左移动
        public GameObject coinPanel;
        public GameObject gradeGo;

        public Image codeGrade;

        public Image timeGrade;

        public Image sourceGrade;
        public Text coinText;

        public JumpingNumberTextComponent rowText;

        public Text rrowText;

        public Text timeText;

        public JumpingNumberTextComponent scoreText;//能力

        public Text sscoreText;

        public Text rewardText;

        public Text AddText; //x能力

        public Text tipsText;

        public Transform animTransform; //动画相关

        public Transform windTransform;

        [SerializeField]
        private Image abilityImages; //能力等级icon

        [SerializeField]
        private Slider abilitySlider; //能力条

        [SerializeField]
        private Text abilityText; //x/

        [SerializeField]
        private Text abilityDesText; //总共能力

        [SerializeField]
        private Text abilityLevelTex;//levelName

        /// <summary>
        /// Defaults to 1 and is replaced in Show by the level's Mapid, or 1 again if the level data
        /// is missing; it keys the best-result lookup and the analytics calls.
        /// </summary>
        private int m_mapId = 1;

        /// <summary>
        /// Start positions captured once in Init and restored in Hide, so the tweens in MoveAmin
        /// and MoveWind start from the same place on every showing.
        /// </summary>
        Vector3 animPos;
        Vector3 windPos;

        /// <summary>
        /// currenStar takes the star count from the response; currenAnimStar is reset to 0 in both
        /// Show and Hide.
        /// </summary>
        int currenStar = 0;
        int currenAnimStar = 0;

        /// <summary>
        /// Best stored result for m_mapId, fetched in UpdateUI; null when the map has no stored
        /// result.
        /// </summary>
        BestThroughResultRsp m_bestThroughResult;

        MapListData m_mapListData;

        /// <summary>
        /// Last successful response. It must be assigned before UpdateUI runs, because UpdateUI
        /// reads codeRows, spendTime and currAbilityValue from this field rather than from its
        /// parameter.
        /// </summary>
        AddThroughRsp m_rspData;

        /// <summary>
        /// Set by UpdateUI when this pass reaches the next ability threshold, then read and cleared
        /// by ShowAbilityUpLevel at the end of the star sequence.
        /// </summary>
        bool ISUpLevel = false;
        /// <summary>
        /// Positions are captured before base.Init so they hold the layout values from before any
        /// tween has moved the transforms.
        /// </summary>
        protected override void Init()
        {
            windPos = windTransform.localPosition;
            animPos = animTransform.localPosition;
            base.Init();
        }

        public override void Show()
        {
            base.Show();
            // Looks up the level by the current section and level; the result may be null, which
            // the next line handles.
            m_mapListData = GameData.mapData.GetLevelData(MapMgr.Singleton.section, MapMgr.Singleton.level);

            m_mapId = m_mapListData == null ? 1 : m_mapListData.Mapid;
            // The content stays hidden until ShowSucc runs on a successful response, while the
            // canvas fades from 0 to 1 over 0.3 seconds.
            viewGameObject.SetActive(false);

            CanvasGroup canvas = GetComponent<CanvasGroup>();
            canvas.alpha = 0;
            canvas.DOFade(1, 0.3f);

            currenAnimStar = 0;

            // Sends section, level, the serialized program, the line count and the spend time,
            // with the constants 1 and 0 passed as they stand.
            AddThroughReq req = new AddThroughReq(MapMgr.Singleton.section, MapMgr.Singleton.level, ExecutionMgr.Singleton.Serialize(), 1, ExecutionMgr.Singleton.lineCount, 0, ExecutionMgr.Singleton.spendTime);
            // Errors are not shown by the request itself. Code -1 gets a retry dialog here; any
            // other failure (its message toasted) goes back to the level list.
            req.onErrorShowMessageBox = false;
            // On success ShowSucc runs first so the view is active before it is filled. The
            // coroutine is started before m_rspData is assigned, but its first yield defers all
            // its work until after this callback returns.
            req.callback = delegate (NHSender sender)
            {
                if (sender.recevieSuccess)
                {
                    ShowSucc();
                    // Stars are stored under the scene and map numbers held by the request, not
                    // re-read from MapMgr.
                    GameData.mapData.UpdateStar(req.mScenesId, req.mMapNo, req.receiver.star);
                    GameData.growthNumData.LifeCount = req.receiver.lifeCount; //更新生命次数  
                    GameData.lifeData.MylifeResData.lifeCountDown = req.receiver.lifeCountDown;//更新生命倒计时时间
                    GameData.lifeData.StartLifeCountDown();
                    StartCoroutine(SyncShowStar(req.receiver.star));
                    currenStar = req.receiver.star;
                    m_rspData = req.receiver;

                    UpdateUI(req.receiver);

                    // Coins are added locally after UpdateUI has already shown addCoin in
                    // coinText.
                    GameData.growthNumData.GoldCoins += req.receiver.addCoin;

                    #region 上传友盟数据
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_STARS, MapMgr.Singleton.section.ToString(), MapMgr.Singleton.level.ToString(), req.receiver.star);
                    DataRecord.FinishLevel(m_mapId.ToString());
                    DataRecord.SetUserLevel(m_mapId);
                    #endregion
                }
                else
                {
                    // On confirm, the same request object is sent again with this same callback,
                    // so a later success runs the full success path. Any other choice leaves for
                    // the level scene.
                    if (sender.receiver.code == -1)//CodeError
                    {
                        DialogBox.ShowWith(DIALOG_TYPE.ADDTHROUGH_ERROR, (type, param) =>
                        {
                            if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                            {
                                NLoader.Send(req);
                            }
                            else
                            {
                                ToBack();
                                AddMessage<bool>("coding_levelscene", false);
                            }
                        });
                    }
                    else
                    {
                        ReturnIndex();
                    }
                }
            };

            NLoader.Send(req);
        }

        /// <summary>
        /// Resets the panels UpdateUI turned on and returns both sliding transforms to their
        /// captured positions, so the next Show starts from the initial layout.
        /// </summary>
        public override void Hide()
        {
            currenAnimStar = 0;

            ToolsFunctions.SetActive(bestPanel, false);
            ToolsFunctions.SetActive(poorPanel, false);

            windTransform.localPosition = windPos;
            animTransform.localPosition = animPos;
            base.Hide();
        }

        /// <summary>
        /// Returns without touching any widget if the response, the level pass data or the player's
        /// rank data is null. A negative ability gain shows poorPanel and moves attributeData to
        /// (44, 46) and gradeGo to the origin. A zero or positive gain shows bestPanel.
        /// </summary>
        private void UpdateUI(AddThroughRsp rspData)
        {
            if (rspData == null)
            {
                return;
            }

            if (GameData.LevelPassData == null)
            {
                return;
            }
            
            if (GameData.playerInfoData.myAlibityRankRsp == null)
            {
                return;
            }

            if (rspData.addAbilityValue < 0)
            {
                ToolsFunctions.SetActive(poorPanel, true);
                attributeData.localPosition = new Vector3(44, 46, 0);
				gradeGo.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (rspData.addAbilityValue >= 0)
            {
                ToolsFunctions.SetActive(bestPanel, true);
            }
            else
            {
                ToolsFunctions.SetActive(bestPanel, false);
                ToolsFunctions.SetActive(coinPanel, false);
                ToolsFunctions.SetActive(poorPanel, true);
                attributeData.localPosition = new Vector3(44, 46, 0);
                gradeGo.transform.localPosition = new Vector3(0, 0, 0);
            }

            // For example, addCoin 20 is linked after "x" into the coin label.
            coinText.text = StringUtils.LinkText("x", rspData.addCoin.ToString());

            m_bestThroughResult = GameData.LevelPassData.GetBestThroughResult(m_mapId);

            rrowText.text = m_rspData.codeRows.ToString();

            timeText.text = ToolsFunctions.SecondToHour(m_rspData.spendTime);

            sscoreText.text = m_rspData.currAbilityValue.ToString();

            rewardText.text = string.Format(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_CODE_SUCC_RATE), rspData.beatRate);

            // The label is filled even for a zero or negative gain, but its parent is shown only
            // when the gain is above 0, so a gain of 0 shows nothing.
            AddText.text = StringUtils.AddText("+", rspData.addAbilityValue.ToString());

            ToolsFunctions.SetActive(AddText.transform.parent.gameObject, rspData.addAbilityValue > 0 && rspData.addAbilityValue != 0);

            tipsText.text = string.Format(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_CODE_SUCC_FAIR), rspData.abilityValue);

            codeGrade.sprite = UITools.GetGraDeImageByType(rspData.starScore);

            timeGrade.sprite = UITools.GetGraDeImageByType(rspData.timeScore);

            sourceGrade.sprite = UITools.GetGraDeImageByType(rspData.abilityScore);

            // The check uses the rank value from before UpdateMyAlibityData adds the gain. For
            // example, 80 + 30 against a threshold of 100 counts as a level-up, and the icon for
            // abilityLevel + 1 is shown at once.
            if (GameData.playerInfoData.myAlibityRankRsp.abilityValue + rspData.addAbilityValue >= GameData.playerInfoData.myAlibityRankRsp.nextAbilityValue)
            {

                ISUpLevel = true;
                GameData.playerInfoData.UpdateMyAlibityData(rspData.addAbilityValue);
                abilityLevelTex.text = GameData.playerInfoData.myAlibityRankRsp.nextAbilityName;
                abilityImages.sprite = UITools.GetAbilityIconSpriteByLevel(GameData.playerInfoData.myAlibityRankRsp.abilityLevel + 1);
            }
            else
            {
                ISUpLevel = false;
                abilityImages.sprite = UITools.GetAbilityIconSpriteByLevel(GameData.playerInfoData.myAlibityRankRsp.abilityLevel);
                abilityLevelTex.text = GameData.playerInfoData.myAlibityRankRsp.abilityName;
                GameData.playerInfoData.UpdateMyAlibityData(rspData.addAbilityValue);
            }

            // Both texts are read after UpdateMyAlibityData, so they show the updated value and
            // the threshold as held after that call.
            abilityText.text = StringUtils.AddText(GameData.playerInfoData.myAlibityRankRsp.abilityValue.ToString(), "/");

            abilityDesText.text = GameData.playerInfoData.myAlibityRankRsp.nextAbilityValue.ToString();

            // The slider runs after UpdateMyAlibityData, so abilityValue here already includes
            // the gain. A ratio of 0.165 or below is floored to 0.165 so some fill is always
            // visible; zero ability shows empty.
            if (GameData.playerInfoData.myAlibityRankRsp.abilityValue > 0)
            {
                // Worked example: ability 10 with a threshold of 100 gives 0.1, which is floored
                // to 0.165; ability 50 gives 0.5, which is used as is.
                if ((float)GameData.playerInfoData.myAlibityRankRsp.abilityValue / (float)GameData.playerInfoData.myAlibityRankRsp.nextAbilityValue > 0.165f)
                {
                    abilitySlider.normalizedValue = (float)GameData.playerInfoData.myAlibityRankRsp.abilityValue / (float)GameData.playerInfoData.myAlibityRankRsp.nextAbilityValue;
                }
                else
                {
                    abilitySlider.normalizedValue = 0.165f;
                }
            }
            else
            {
                abilitySlider.normalizedValue = 0;
            }
        }

        /// <summary>
        /// Stops all audio before the win music starts. It hides the three star animation nodes,
        /// found by path under this window, and the next, restart and share buttons; MoveWind later
        /// turns on the buttons it needs.
        /// </summary>
        public void ShowSucc()
        {

            viewGameObject.SetActive(true);
            SingletonMono<AudioManager>.Singleton.StopAll(false);
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_SUCC_BG);

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_WIN_LOAD, MapMgr.Singleton.section.ToString(), MapMgr.Singleton.level.ToString());

            gameObject.transform.Find("Success/animation/a_xingxing1").gameObject.SetActive(false);
            gameObject.transform.Find("Success/animation/a_xingxing2").gameObject.SetActive(false);
            gameObject.transform.Find("Success/animation/a_xingxing3").gameObject.SetActive(false);

            ToolsFunctions.SetActive(nextBtn, false);
            ToolsFunctions.SetActive(reStartBtn, false);
            ToolsFunctions.SetActive(shareBtn, false);
        }

        /// <summary>
        /// The timeline for three stars runs as follows. Star 1 appears after one frame, star 2 at
        /// about 0.8 s and star 3 at 1.6 s. The result panel slides at 2.2 s, the button panel at
        /// 2.8 s, and the ability step at 3.2 s. Star 1 is shown whatever starCount is; fewer stars
        /// only shorten the wait.
        /// </summary>
        IEnumerator SyncShowStar(int starCount)
        {
            yield return 1;
            ShowStar1();
            if (starCount >= 2)
            {
                yield return new WaitForSeconds(0.8f);
                ShowStar2();
            }

            if (starCount >= 3)
            {
                yield return new WaitForSeconds(0.8f);
                ShowStar3();
            }

            yield return new WaitForSeconds(0.6f);
            MoveAmin();

            yield return new WaitForSeconds(0.6f);
            MoveWind();

            yield return new WaitForSeconds(0.4f);
            ShowAbilityUpLevel();

        }

        /// <summary>
        /// Each star method activates its object, plays its named Spine animation once on track 0,
        /// and plays the star sound.
        /// </summary>
        void ShowStar1()
        {

            star1.SetActive(true);
            star1.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "xingxing1", false);

            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_GEN_STAR);
        }

        void ShowStar2()
        {

            star2.SetActive(true);
            star2.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "xingxing2", false);

            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_GEN_STAR);
        }

        void ShowStar3()
        {

            star3.SetActive(true);
            star3.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "xingxing3", false);
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_GEN_STAR);
        }

        void MoveAmin()
        {

            // Slides the result panel to x = -325.68 over 0.4 seconds; Hide puts it back at
            // animPos.
            animTransform.DOLocalMoveX(-325.68f, 0.4f, false);
        }

        void JumpNumText()
        {

            if (m_bestThroughResult == null)
            {
                rowText.Change(0, m_rspData.codeRows);
                timeText.text = ToolsFunctions.SecondToHour(m_rspData.spendTime);
                scoreText.Change(0, m_rspData.addAbilityValue);

                GameData.LevelPassData.UpdateDataByCodeRow(m_mapId, m_rspData.codeRows);
                GameData.LevelPassData.UpdateDataByTime(m_mapId, m_rspData.spendTime);
                GameData.LevelPassData.UpdateDataByAbility(m_mapId, m_rspData.abilityValue);

                return;
            }
            rowText.Change(m_bestThroughResult.codeRows, m_rspData.codeRows);
            timeText.text = ToolsFunctions.SecondToHour(m_rspData.spendTime);
            scoreText.Change(m_bestThroughResult.abilityValue, m_rspData.addAbilityValue + m_bestThroughResult.abilityValue);

            if (m_rspData.addAbilityValue > 0)
            {
                GameData.LevelPassData.UpdateDataByCodeRow(m_mapId, m_rspData.codeRows);
                GameData.LevelPassData.UpdateDataByTime(m_mapId, m_rspData.spendTime);
                GameData.LevelPassData.UpdateDataByAbility(m_mapId, m_rspData.abilityValue);
            }

        }
        /// <summary>
        /// On the last level of a scene the finish button replaces the next button; restart is
        /// shown either way. shareBtn ends up hidden on every branch.
        /// </summary>
        void MoveWind()
        {
            if (GameData.mapData.IsSceneLastLevel(MapMgr.Singleton.section, MapMgr.Singleton.level))
            {
                nextFinishBtn.SetActive(true);
                ToolsFunctions.SetActive(reStartBtn, true);
                nextBtn.SetActive(false);
            }
            else
            {
                ToolsFunctions.SetActive(reStartBtn, true);
                nextFinishBtn.SetActive(false);
                nextBtn.SetActive(true);
            }

            if (Global.IsDeliverIOS)
            {
                if (!ShareManeger.HasInstalled_WX() && !ShareManeger.HasInstalled_QQ())
                {
                    ToolsFunctions.SetActive(shareBtn, false);
                }
                else
                {
                    ToolsFunctions.SetActive(shareBtn, false);
                }
                ToolsFunctions.SetActive(shareBtn, false);
            }
            else
            {
                ToolsFunctions.SetActive(shareBtn, false);
            }




            // Slides the button panel to x = 0 over 0.2 seconds; Hide restores windPos.
            windTransform.DOLocalMoveX(0f, 0.2f, false);
        }
        /// <summary>
        /// 能力升级显示  boss升级
        /// </summary>
        void ShowAbilityUpLevel()
        {
            // Clearing the flag first means a second call falls through to the coin reward. The
            // level-up panel's callback refreshes the rank data and then calls ShowRewardCoin, so
            // the coin reward comes after that panel rather than alongside it.
            if (ISUpLevel)
            {
                ISUpLevel = false;
                GameData.playerInfoData.UpdateMyAlibityLevel();
                abilityImages.sprite = UITools.GetAbilityIconSpriteByLevel(GameData.playerInfoData.myAlibityRankRsp.abilityLevel);
                abilityLevelTex.text = GameData.playerInfoData.myAlibityRankRsp.nextAbilityName;
                RewardItemParam param = new RewardItemParam(REWARDTYPE.ABILITYUPLEVEL,delegate {

                    CommonNetRequest.Singleton.REQMyAlibityRank(false);
                    ShowRewardCoin();
                });
                UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
            }
            else
            {
                ShowRewardCoin();
            }
        }

        /// <summary>
        /// 显示奖励金币
        /// </summary>
        void ShowRewardCoin()
        {
            // A reward panel is opened and a bonus recorded only when addCoin is non-zero; with 0
            // coins the sequence simply ends.
            if (!m_rspData.addCoin.Equals(0))
            {
                RewardItemParam cparam = new RewardItemParam(REWARDITEMTYPE.COIN, m_rspData.addCoin, delegate
                {
                }, REWARDTYPE.DROP);

                DataRecord.Bonus(REWARDITEMTYPE.COIN, m_rspData.addCoin, 0, BonusSource.系统赠送);

                UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", cparam);
            }
        }
        /// <summary>
        /// Moves the saved selection on before telling the level scene to open with false; Finish
        /// does the same with true.
        /// </summary>
        public void NextMap()
        {
            ToBack();
            AutoNextLevel();
            AddMessage<bool>("coding_levelscene", false);

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_WIN_NEXT_CLICK);
        }

        public void Finish()
        {
            ToBack();
            AutoNextLevel();

            AddMessage<bool>("coding_levelscene", true);

        }

        /// <summary>
        /// Returns without saving if there is no player data. Example: level 5 is the last of
        /// section 2, section 2 is not the last scene, and section 3 can be unlocked, so the
        /// selection becomes section 3, level 1. If section 3 cannot be unlocked, it stays at
        /// section 2, level 5. A non-last level 5 becomes level 6, with selectedSection left
        /// untouched. The selection is then saved as PlayerSetting.
        /// </summary>
        void AutoNextLevel()
        {
            var playerData = DataManager.Singleton.playerData;

            if (playerData == null)
            {
                return;
            }

            if (GameData.mapData.IsSceneLastLevel(MapMgr.Singleton.section, MapMgr.Singleton.level))
            {
                if (GameData.mapData.IsLastScene(MapMgr.Singleton.section) == false && GameData.mapData.CanUnlockNextSection(MapMgr.Singleton.section))
                {
                    playerData.selectedSection = MapMgr.Singleton.section + 1;
                    playerData.selectedLevel = 1;
                }
                else
                {
                    playerData.selectedSection = MapMgr.Singleton.section;
                    playerData.selectedLevel = MapMgr.Singleton.level;
                }
            }
            else
            {
                playerData.selectedLevel = MapMgr.Singleton.level + 1;
            }

            DataManager.Singleton.SaveData<PlayerSetting>();
        }

        /// <summary>
        /// Passes this window's prefab path along with the current section and level.
        /// </summary>
        public void OnTutorialClick()
        {
            CommonNetRequest.Singleton.REQWebTutorial(MapMgr.Singleton.section, MapMgr.Singleton.level,
              "Prefabs/UI/Game/UICodingSuccWindow");
        }

        /// <summary>
        /// Sends coding_restart with 1 after ToBack, then records both restart events.
        /// </summary>
        public void ResetTry()
        {
            ToBack();
            AddMessage<int>("coding_restart", 1);

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_RESTART_LOAD, MapMgr.Singleton.section.ToString(), MapMgr.Singleton.level.ToString());
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_WIN_RESTART_CLICK);
        }
        /// <summary>
        /// The same exit the request callback uses for non-retry failures.
        /// </summary>
        public void ReturnIndex()
        {
            ToBack();
            AddMessage<bool>("coding_levelscene", false);
        }

        /// <summary>
        /// Stops all audio after the base hide so the win music started in ShowSucc does not carry
        /// on.
        /// </summary>
        protected override void OnHide()
        {
            base.OnHide();

            SingletonMono<AudioManager>.Singleton.StopAll(false);
        }

        public override bool OnEscPress()
        {
            return false;
        }

        /// <summary>
        /// Reads the beat rate and ability score from m_rspData, so it depends on a successful
        /// response having been received.
        /// </summary>
        public void OnShareClick()
        {
            UITools.ShareByType(SHARETYPE.LEVEL, m_rspData.beatRate.ToString(), m_rspData.abilityScore);
        }
    }
}
