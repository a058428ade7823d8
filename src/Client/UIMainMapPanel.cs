/*
 * Main map of sections. Each section has a button, a star count, a lock and a cloud. A bouncing
 * marker shows the selected section. Show plays music, hides the loading window, requests life
 * info and refreshes from cached map data, then refreshes again after a server request when that
 * data is marked dirty. Refresh sets lock visuals and click handlers for each section, sums the
 * total stars, and positions the marker. Clicking an unlocked section asks the server for its
 * levels and hides this window. Clicking a locked one shows a tip and shakes its cloud.
 */
using Client;
using Client.Game;
using Client.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;

namespace Client
{
    public class UIMainMapPanel : WWindow
    {
        public UIButtonExtension[] levelBtn;
        public UIButtonExtension[] levelUnLock;
        public Text[] starCount;
        public Image[] player;
        public GameObject[] levelLock;
        public GameObject[] yunImage;
        public Text tottleCount;
        public Text lifeCount;
        public Text lifeCountDown;
        public Text[] UnLockTips;
        [SerializeField] private UITitleBarPanel UITitleBar;

        private PlayerSetting m_setting;
        /// <summary>
        /// Stores each marker's starting local position from Init, so every new bounce tween starts
        /// from the same point.
        /// </summary>
        private List<Vector3> localPosPlayList = new List<Vector3>();

        private Tweener m_CurTweener;
        public UIButtonExtension mRanBtn;

        protected override void Init()
        {
            base.Init();
            mRanBtn = this.transform.Find("RBottGroup/HGroup/RankBtn").GetComponent<UIButtonExtension>();
            mRanBtn.onClick.AddListener(OnRankClick);
            Subcribe<int>("update_learningCard");
            Subcribe<int>("update_lifeCountDown");
            // One handler serves all three subscriptions and branches on the message key.
            Subcribe<int>("update_lifeCount").OnMessagesReceived += delegate (string key, int count) {
                if (key == "update_learningCard")
                {
                    
                }
                else if (key == "update_lifeCount")
                {
                    lifeCount.text = count.ToString();
                }
                else if (key == "update_lifeCountDown")
                {
                    if (lifeCountDown == null)
                    {
                        return;
                    }
                    ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown >= 0 && (!TSingleton<UIManager>.Singleton.GetWindowActive("Prefabs/UI/Main/LifeInfoPanel")));
                    lifeCountDown.text = ToolsFunctions.SecondToHour(GameData.lifeData.MylifeResData.lifeCountDown, true);
                }
            };

            for (int i = 0; i < player.Length; i++)
            {
                localPosPlayList.Add(player[i].gameObject.transform.localPosition);
            }

        }

        public override void Show()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_LOAD);

            // The index background music is restarted only when FirstEnterGame is 2.
            if (DataManager.Singleton.gameSetting.FirstEnterGame == 2)
            {
                //播放特定的音乐
                SingletonMono<AudioManager>.Singleton.StopAllBgm(false);
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_SCENES_INDEX_BG, null);
            }


            TitleBarParam param = new TitleBarParam();
            param.NeedType = UITITLEBARTYPE.NEED_COIN | UITITLEBARTYPE.NEED_LIFE;
            param.FromUI = UIBACKTYPE.MAINMAP;
            UITitleBar.Show(param);
            base.Show();
            UIManager.HideWindow("Prefabs/UI/Common/UILoadingWindow");

            // Called with its defaults, this hides every unlock tip.
            ShowHideUnlockTips();

            CommonNetRequest.Singleton.REQLifeTaskInfo(true);
            Refresh(GameData.mapData.myScenesRspData);
            ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown > 0);
            if(GameData.mapData.dirtySceneData)
            {
                CommonNetRequest.Singleton.RequestToMainMap(() =>
                {
                    Refresh(GameData.mapData.myScenesRspData);
                }, false);
            }
        }

        private void Refresh(MyScenesRsp data)
        {
            if (data == null || data.data == null)
            {
                return;
            }
            int tottleStart = 0;
            // Loops over the sections the server reports, capped by the number of star labels.
            for (int i = 0; i < data.data.Count && i < starCount.Length; i++)
            {
                // The index is copied for each iteration so that each click lambda keeps its own
                // section index.
                int index = i;
                bool isLock = data.data[i].IsLock;
                tottleStart += data.data[i].Stars;
                // Clouds and lock icons start at the second section, so section i uses element
                // i-1. The first section never shows a lock.
                if (i > 0)
                {
                    yunImage[i - 1].SetActive(isLock);
                    levelLock[i - 1].SetActive(isLock);
                }
                
                levelUnLock[i].gameObject.SetActive(!isLock);
                // Old listeners are removed because Refresh can run twice in one Show.
                levelBtn[i].onClick.RemoveAllListeners();
                if (!isLock)
                {
                    levelBtn[i].onClick.AddListener(() => { OnMapClick(index); });
                }
                else
                {
                    // A locked section's main button shakes its cloud. The unlock button below
                    // still opens the map.
                    levelBtn[i].onClick.AddListener(() => { OnLockCloudClick(index); });
                }
                levelUnLock[i].onClick.RemoveAllListeners();
                levelUnLock[i].onClick.AddListener(() => { OnMapClick(index); });

                // The maximum is three stars per map. For example, 10 maps give a maximum of 30.
                starCount[i].text = StringUtils.GetDivideText(data.data[i].Stars, data.data[i].ScenesInfo.Mapcount * 3);
            }
            tottleCount.text = tottleStart.ToString();

            UpdatePlayHead();
        }

        private void UpdatePlayHead()
        {
            m_setting = DataManager.Singleton.GetData<PlayerSetting>();
            if (player.Length < 0)
            {
                return;
            }
            if (m_setting == null)
            {
                return;
            }

            int playerPosCount = player.Length;
            if(m_setting.playerData.selectedSection < 0)
            {
                // A negative selection is treated as section 1.
                m_setting.playerData.selectedSection = 1;
            }
            // Sections are one-based and markers are zero-based, so section 1 maps to player[0].
            int curPos = m_setting.playerData.selectedSection - 1;

            for (int i = 0; i < playerPosCount; i++)
            {
                if (curPos.Equals(i))
                {
                    ToolsFunctions.SetActive(player[i].gameObject, true);

                    if (m_CurTweener != null)
                    {
                        // The old tween is killed and the position reset before the new tween
                        // starts, so bounces do not stack offsets.
                        m_CurTweener.Kill();
                    }
                    player[i].transform.localPosition = localPosPlayList[i];
                    // The marker bobs 13 units up and back every 0.5 s, and keeps looping until
                    // OnHide.
                    m_CurTweener = player[i].transform.DOBlendableLocalMoveBy(new Vector3(0, 13, 0), 0.5f).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    ToolsFunctions.SetActive(player[i].gameObject, false);
                }
            }
            // The marker at index 3 is hidden whatever the selection, so player must have at least
            // four entries.
            ToolsFunctions.SetActive(player[3].gameObject, false);
        }

        public void OnMapClick(int index)
        {
            // Tourists may open only section 1, which is index 0.
            if (Global.IsTourist && index + 1 != 1)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_TOURIST));
                return;
            }
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_CHAPTER_CLICK, (index + 1));

            // Section numbers sent to the server are one-based. The window hides only when the
            // callback runs.
            CommonNetRequest.Singleton.RequestToLevel(index + 1, () =>
            {
                CommonNetRequest.Singleton.REQOpenApp(null);
                Hide();
            }, true);
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (m_CurTweener != null)
            {
                m_CurTweener.Kill();
                m_CurTweener = null;
            }
        }

        public override void ToBack()
        {
            base.ToBack();
            UIManager.ShowWindow("Prefabs/UI/Main/UIMainHudWindow");
        }
        public void OnRankClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/UIRankLevelPanel");
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RANKING_CLICK);
        }

        public void OnLifeClick()
        {
            if (Global.IsTourist)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_TOURIST));
                return;
            }
            CommonNetRequest.Singleton.REQLifeTaskInfo(false);
        }
        public void OnRuleClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/RuleTipsPanel");
        }

        public void OnStarsClick()
        {
            if (Global.IsTourist)
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_TOURIST));
                return;
            }
            // The server's beat-all rate is shown as text in the star tips panel. Nothing is shown
            // on failure.
            var req = new BeatAllRateReq();
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                    return;
                UIManager.ShowWindow("Prefabs/UI/Main/StarTipsPanel", req.receiver.rate.ToString());
            };
            NLoader.Send(req);
        }

        public void OnCardClick()
        {
        }

        private bool tipShowing;
        public void OnTipsLockClick(int index)
        {
            if (index < 0)
            {
                return;
            }
            if (tipShowing)
            {
                return;
            }
            tipShowing = true;
            // After the first tip, further taps are ignored for 1.5 s, until ChangeTouch clears
            // the flag.
            Invoke("ChangeTouch", 1.5f);

            // An empty section shows an under-construction toast. A section that needs a newer
            // client shows an update toast. Either toast replaces the lock tip.
            if (GameData.mapData!=null && GameData.mapData.GetSceneData(index).ScenesInfo.Mapcount == 0)
            {
                Toast.Show("关卡正在建设中,敬请期待!");
                return;
            }
            if (GameData.mapData != null && Global.Version < GameData.mapData.GetSceneData(index).Version)
            {
                Toast.Show("功能已更新，请去商店下载最新版本!");
                return;
            }

            Toast.ShowWith(TEXT_TYPE.TEXT_INFO_CHAP_LOCK_TIPS);
        }

        private void ChangeTouch()
        {
            tipShowing = false;
        }
        bool IsCloudMoveIng = false;
        public void OnLockCloudClick(int index)
        {
            // Index 0 is the first section, which has no cloud.
            if (index <= 0)
            {
                return;
            }
            if (IsCloudMoveIng)
            {
                return;
            }
            // The scene data is looked up with index+1 because this index is zero-based.
            if (GameData.mapData.GetSceneData(index+1).ScenesInfo.Mapcount == 0)
            {
                Toast.Show("关卡正在建设中,敬请期待!");
                return;
            }
            if (Global.Version < GameData.mapData.GetSceneData(index + 1).Version)
            {
                Toast.Show("功能已更新，请去商店下载最新版本!");
                return;
            }

            Toast.ShowWith(TEXT_TYPE.TEXT_INFO_CHAP_LOCK_TIPS);

            IsCloudMoveIng = true;
            // Six yoyo loops of 0.3 s give about 1.8 s of shaking. Clicks are ignored until
            // OnComplete clears the flag.
            yunImage[index - 1].transform.DOBlendableLocalMoveBy(new Vector3(0, 15, 0), .3f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
            {
                IsCloudMoveIng = false;
            });
        }

        /// <summary>
        /// Only the tip at index is shown, with its star count. The default -1 matches no tip, so
        /// every tip is hidden.
        /// </summary>
        private void ShowHideUnlockTips(int index =-1, int needStarCount = 0)
        {
            if (UnLockTips != null && UnLockTips.Length > 0)
            {
                for (int i = 0; i < UnLockTips.Length; i++)
                {
                    if (i.Equals(index))
                    {
                        UnLockTips[i].text = needStarCount.ToString();
                        ToolsFunctions.SetActive(UnLockTips[i].transform.parent.gameObject, true);
                    }
                    else
                    {
                        ToolsFunctions.SetActive(UnLockTips[i].transform.parent.gameObject, false);
                    }
                }

            }
        }
        private void ShowUnlockTips()
        {
            // Each match hides every other tip, so only the last matching section's tip stays
            // visible.
            for (int i = 1; i <= GameData.mapData.sectionCount; i++)
            {
                //是否解锁状态
                if (!GameData.mapData.GetMapIsLock(i) && GameData.mapData.AllLevelUnLock(i) && !GameData.mapData.CanUnlockNextSection(i))
                {
                    ShowHideUnlockTips(i - 1, GameData.mapData.GetSectionNeedStars(i));
                }
            }
        }

        protected override void OnDestroy()
        {
            Unsubscribe<int>("update_learningCard");
            Unsubscribe<int>("update_lifeCount");
            Unsubscribe<int>("update_lifeCountDown");
            base.OnDestroy();
        }
    }
}
