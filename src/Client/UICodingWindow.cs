/*
 * Runs the coding-level screen: it builds the main function panel, reacts to coding_* messages and
 * switches between editing and executing the player's command blocks. Turning the start toggle on
 * saves every function panel into ExecutionMgr, prepares the map and sets m_BeginExecution, so
 * Update steps ExecutionMgr each frame. Turning it off, and the restart and restore handlers, run
 * OnRestore, which undoes all of that and reopens editing. A timeline shows elapsed time; it is
 * paused while code runs and resumed while editing. Game speed switches between 1x and 2x through
 * Time.timeScale and is kept in PlayerData.GameSpeed.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;
using Client.Messaging;
using Client.Messaging.Extensions;
using Client.Resource;
using Client.Game.Code;
using Client.Game.Vision;
using Client.Game;
using Client.Game.Map;
using Client.Framework;
using Client.UI;

namespace Client
{
    /// <summary>
    /// Init puts the main function panel first in m_EditFuncs. Switching functions hides the
    /// current panel before showing the next one.
    /// </summary>
    public class UICodingWindow : WWindow
    {
        public UICmdTypePanel cmdTypePanel;
        // Functions下的Toggle组件（开始/暂停按钮）
        public Toggle startToggle;
        // Functions左边的return按钮
        public UIButtonExtension returnButton;
        // Functions
        public CanvasGroup blockCanvasGroup;
        // Functions右边的时间文本
        public Text timeText;
        // Functions右边的关卡文本
        public Text levelText;
        // 编辑模式时，左上角的编辑按钮根节点
        public GameObject topLeftEdit;
        // 编辑时，左上角执行按钮根节点
        public GameObject topLeftExecute;

        public GameObject button1X;
        public GameObject button2X;

        // 没有完成教程的Functions
        public GameObject nobuyTutorial;
        // 完成教程的Functions
        public GameObject buyTutorial;

        /// <summary>
        /// True from Excute until OnRestore or Clear; while it is false, Update does not advance
        /// ExecutionMgr.
        /// </summary>
        private bool m_BeginExecution = false;

        /// <summary>
        /// Set only inside ResetStartToggleState, so that changing startToggle.isOn from code does
        /// not run OnStartToggleValueChanged, which would otherwise restore the map and resume the
        /// timer.
        /// </summary>
        private bool m_OnlySetToggleValue = false;
        // 游戏是否已经开始
        private bool m_IsGameStart = false;
        // 同步开启代码执行的协程
        private Coroutine m_ExcuteCo;
        // 游戏已过时间的timeline
        private TimeLine m_Timeline;
        // 主函数
        private UIEditFuncPanel m_MainFunc;
        // 当前编辑的函数
        private UIEditFuncPanel m_CurEditFunc;
        /// <summary>
        /// Holds every function panel of the level. The save, restore, clear and UI-update loops
        /// all walk this list, so a panel missing from it is skipped by execution and
        /// serialization.
        /// </summary>
        private List<UIEditFuncPanel> m_EditFuncs;

        /// <summary>
        /// Exposes the panel currently shown. CreateCodeLineNum also targets it, so new line
        /// numbers go to whichever function is being edited.
        /// </summary>
        public UIEditFuncPanel curEditFunc { get { return m_CurEditFunc; } }

        private void Start()
        {
            // Init runs only if IsStart reports it has not happened yet, so subscriptions and the
            // main panel are not created twice.
            if (!IsStart())
            {
                Init();
            }
        }

        private void Update()
        {
            if (!m_BeginExecution)
            {
                return;
            }
            // ExecutionMgr is stepped from this frame loop, so execution stops as soon as
            // OnRestore clears m_BeginExecution.
            TSingleton<ExecutionMgr>.Singleton.UpdateExecute();
        }

        protected override void Init()
        {
            base.Init();
            m_EditFuncs = new List<UIEditFuncPanel>();
            // The callback writes the elapsed time to timeText and copies it into
            // ExecutionMgr.spendTime, so spendTime holds whatever the timeline had counted at its
            // last callback.
            m_Timeline = TimerManager.Register(999999999, (TimeLine timeLine) =>
            {
                timeText.text = SystemTime.GetTimeMinFormat(timeLine.CurrentDate);
                TSingleton<ExecutionMgr>.Singleton.spendTime = timeLine.CurrentDate;
            }, false);
            // CallbackInterval is set to 1 and the timeline starts paused. OnStartGame resumes it,
            // so time counts from the start message rather than from window creation.
            m_Timeline.CallbackInterval = 1;
            m_Timeline.Pause();
            m_IsGameStart = false;
            m_OnlySetToggleValue = false;
            m_ExcuteCo = null;
            // The start toggle stays hidden until OnCmdSizeChanged reports a non-zero count. The
            // return button stays hidden until a non-main function is opened.
            startToggle.gameObject.SetActive(false);
            returnButton.gameObject.SetActive(false);
            blockCanvasGroup.blocksRaycasts = true;

            // The main panel is created under blockCanvasGroup, whose blocksRaycasts flag
            // OnUpdateUI turns off during execution to freeze editing.
            m_CurEditFunc = CreateEditFuncPanel(blockCanvasGroup.transform);
            m_MainFunc = m_CurEditFunc;
            m_EditFuncs.Add(m_CurEditFunc);
            // The main panel's size changes drive the start toggle's visibility.
            m_CurEditFunc.onChildrenChanged += OnCmdSizeChanged;
            m_CurEditFunc.funcName = CodeSerialize.FUNC_MAIN; ;
            returnButton.onClick.AddListener(OnReturnButtonClick);
            startToggle.onValueChanged.AddListener(OnStartToggleValueChanged);
            // Called after the listener is attached; the m_OnlySetToggleValue guard keeps it from
            // triggering OnRestore here.
            ResetStartToggleState();

            this.Subcribe<bool>("coding_levelscene", (string messageKey, bool message) =>
            {
                LevelSence(message);
            });
            this.Subcribe<int>("coding_init_game");
            this.Subcribe<int>("coding_start_game");
            this.Subcribe<int>("coding_restart");
            this.Subcribe<int>("buy_tutorial_succ");

            this.Subcribe<int>("coding_timer_pause");
            this.Subcribe<int>("coding_timer_reusme");

            // The handler branches on the key it is given, so one delegate covers restore,
            // restart, init, start, tutorial purchase and timer pause and resume.
            this.Subcribe<int>("coding_restore", (string messageKey, int message) =>
            {
                if (messageKey == "coding_restore")
                {
                    OnRestoreGame();
                }
                else if (messageKey == "coding_restart")
                {
                    OnRestartGame();
                }
                else if (messageKey == "coding_init_game")
                {
                    OnInitGame();
                }
                else if (messageKey == "coding_start_game")
                {
                    OnStartGame();
                }
                else if (messageKey == "buy_tutorial_succ")
                {
                    ToolsFunctions.SetActive(buyTutorial, true);
                }
                else if (messageKey == "coding_timer_pause")
                {
                    m_Timeline?.Pause();
                }
                else if (messageKey == "coding_timer_reusme")
                {
                    m_Timeline?.Resume();
                }
            });
            this.Subcribe<List<TypeBaseData>>("coding_initcreatecmd", (string messageKey, List<TypeBaseData> message) =>
            {
                InitCreateCmd(message);
            });
            this.Subcribe<List<Client.Game.Code.CmdSerializeData>>("coding_initcmd", (string messageKey, List<Client.Game.Code.CmdSerializeData> message) =>
            {
                InitCmd(message);
            });
            this.Subcribe<Client.Game.Code.ErrorCode>("coding_game_over", (string messageKey, Client.Game.Code.ErrorCode message) =>
            {
                OnGameOver(message);
            });
            this.Subcribe<Vector2>("coding_init_camera", (string messageKey, Vector2 message) =>
            {
                InitMainCamera(message);
            });
        }
        public override void Show()
        {
            base.Show();
            // When ISNeedBuy returns true for the current section and level, nobuyTutorial is
            // shown and buyTutorial hidden; otherwise it is the reverse.
            bool isCodePass = GameData.mapData.ISNeedBuy(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level);
            ToolsFunctions.SetActive(buyTutorial, !isCodePass);
            ToolsFunctions.SetActive(nobuyTutorial, isCodePass);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOAD);
        }
        private void OnInitGame()
        {
            // The label reads section-level; for example, section 2 level 5 gives "2-5".
            levelText.text = StringUtils.LinkText(TSingleton<MapMgr>.Singleton.section.ToString(), "-", TSingleton<MapMgr>.Singleton.level.ToString());
        }
        private void OnStartGame()
        {
            m_Timeline.Resume();
            m_IsGameStart = true;
        }
        private void OnRestartGame()
        {
            // Full restart: resets the toggle without side effects, undoes execution, resets the
            // timeline and calls ResetInitCmd on each panel. Unlike OnRestoreGame, it does not
            // resume the timer here.
            ResetStartToggleState();
            OnRestore();
            m_Timeline.Reset();
            // 重置命令初始化
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].ResetInitCmd();
            }
        }
        private void OnRestoreGame()
        {
            // Restore keeps the player's commands and elapsed time; it only undoes execution and
            // resumes the timer.
            ResetStartToggleState();
            OnRestore();
            m_Timeline.Resume();
        }

        public void OnTutorialClick()
        {
            // REQWebTutorial's return value decides whether the timer is paused. The callback
            // passed to it resumes the timer, so pause and resume pair up only when the request
            // returns true.
            if (TSingleton<CommonNetRequest>.Singleton.REQWebTutorial(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level, "Prefabs/UI/Game/UICodingWindow", (WWindow w) =>
            {
                m_Timeline.Resume();
            }))
            {
                m_Timeline.Pause();
            }
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_CLICK);
        }

        public CodeLineNum CreateCodeLineNum()
        {
            return m_CurEditFunc.CreateCodeLineNum();
        }

        public static UIEditFuncPanel CreateEditFuncPanel(Transform parent)
        {
            // Each call instantiates a new EditFuncPanel prefab under parent and runs Initialize
            // before returning, so callers receive a ready panel.
            string editFuncPath = PathUtils.CombinePath("Prefabs/UI", "Game/EditFuncPanel");
            GameObject go = TSingleton<RPrefab>.Singleton.Instantiate(editFuncPath, parent);
            UIEditFuncPanel funcPanel = go.GetComponentInChildren<UIEditFuncPanel>();
            funcPanel.Initialize();
            return funcPanel;
        }

        private void InitCmd(List<Client.Game.Code.CmdSerializeData> cmds)
        {
            // Deserialize receives m_EditFuncs and the panel parent. Afterwards every panel in the
            // list gets this window's rect as freeTrans, and only the main panel stays visible.
            CodeDeserialize.Deserialize(cmds, m_EditFuncs, blockCanvasGroup.transform);
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].freeTrans = cachedTransform as RectTransform;
                if (m_EditFuncs[i] != m_MainFunc)
                {
                    m_EditFuncs[i].Hide();
                }
                else
                {
                    m_EditFuncs[i].Show();
                }
            }
        }

        private void InitMainCamera(Vector2 mapSize)
        {
            CodingCameraControl cameraControl = TSingleton<MapMgr>.Singleton.mapCameraControl;
            if (cameraControl == null)
            {
                return;
            }
            // Converts the scroll area width from canvas units to screen pixels; Screen.width *
            // 1.0f makes the division floating point. For example, a 1920-pixel screen, a
            // 1280-unit window rect and a 400-unit scroll view give 1920 / 1280 * 400 = 600.
            float width = m_CurEditFunc.GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.width;
            width = (Screen.width * 1.0f) / (cachedTransform as RectTransform).rect.width * width;
            // The primary player's iPlayer is cast to VisionPlayer, so the cast throws for any
            // other player type.
            Transform playerTrans = ((VisionPlayer)TSingleton<PlayerMgr>.Singleton.primary.iPlayer).transform;
            cameraControl.InitCamera(width, playerTrans, mapSize);
            // isBegin stays false until Excute sets it to true.
            cameraControl.isBegin = false;
        }

        private void OnGameOver(Client.Game.Code.ErrorCode errCode)
        {
            // Input to this window stays disabled until OnSyncGameOver re-enables it after its
            // delay.
            WindowRoot.SetEventSystemEnabled(this, false);
            MapHelper.Over();
            if (errCode == Client.Game.Code.ErrorCode.ArriveTarget)
            {
                TSingleton<MapMgr>.Singleton.mapCameraControl.CameraZoom();
            }            
            StartCoroutine(OnSyncGameOver(errCode));
        }

        private IEnumerator OnSyncGameOver(Client.Game.Code.ErrorCode errCode)
        {
            // Time.timeScale is forced to 1 before waiting because WaitForSeconds counts scaled
            // time. At 2x the wait would last one real second, and at 0 it would never end.
            Time.timeScale = 1.0f;
            yield return new WaitForSeconds(2.0f);
            WindowRoot.SetEventSystemEnabled(this, true);
            SingletonMono<AudioManager>.Singleton.StopAll(false);
            if (errCode == Client.Game.Code.ErrorCode.ArriveTarget)
            {
                // The coding window is hidden during the end story animation and shown again in
                // its callback, before the success window opens.
                Display(false);
                UIStoryAnimWindow.StartStoryAnim(StoryAnimType.end, () =>
                {
                    Display(true);
                    UIManager.ShowWindow("Prefabs/UI/Game/UICodingSuccWindow");
                });
            }
            else
            {
                // Every code other than ArriveTarget opens the fail window, with the code as its
                // parameter.
                UIManager.ShowWindow("Prefabs/UI/Game/UICodingFailWindow", errCode);
            }
        }

        /// <summary>
        /// 生成可创建命令列表
        /// </summary>
        /// <param name="strCmds"></param>
        private void InitCreateCmd(List<TypeBaseData> strCmds)
        {
            cmdTypePanel.Show(strCmds);
        }

        /// <summary>
        /// 游戏中弹出菜单
        /// </summary>
        public void OnPauseClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Game/UIGameExitMenuWindow");
        }

        public override bool OnEscPress()
        {
            // Escape opens the pause menu only after coding_start_game; the method returns false
            // in both cases.
            if (!m_IsGameStart)
            {
                return false;
            }
            OnPauseClick();
            return false;
        }

        // 重置开始按钮状态
        private void ResetStartToggleState()
        {
            // Setting isOn raises onValueChanged when the value changes; the flag makes
            // OnStartToggleValueChanged ignore that call.
            m_OnlySetToggleValue = true;
            startToggle.isOn = false;
            m_OnlySetToggleValue = false;
        }

        // 命令数量发生变化
        public void OnCmdSizeChanged(int size)
        {
            // Changes the toggle only when its active state must flip. For example, adding the
            // first command (size 1) shows it, and deleting the last one (size 0) hides it.
            if (size == 0 && startToggle.gameObject.activeSelf)
            {
                startToggle.gameObject.SetActive(false);
                return;
            }
            if (size != 0 && !startToggle.gameObject.activeSelf)
            {
                startToggle.gameObject.SetActive(true);
            }
        }

        // 切换到自定义函数
        public void OnEditFuncClick(string funName)
        {
            // The first panel whose funcName matches is used. An unknown name shows a toast and
            // logs an error without switching.
            UIEditFuncPanel funcPanel = m_EditFuncs.Find((UIEditFuncPanel item) =>
            {
                return item.funcName == funName;
            });
            if (funcPanel == null)
            {
                Toast.Show("funName = " + funName + " is not define!");
                LogManager.LogError("funName = " + funName + " is not define!");
                return;
            }
            m_CurEditFunc.Hide();
            m_CurEditFunc = funcPanel;
            funcPanel.Show();
            // The return button is visible only while a non-main function is open.
            returnButton.gameObject.SetActive(funcPanel != m_MainFunc);
        }

        // 切换到主函数
        public void OnReturnButtonClick()
        {
            if (m_MainFunc != m_CurEditFunc)
            {
                m_CurEditFunc.Hide();
                m_MainFunc.Show();
                m_CurEditFunc = m_MainFunc;
                returnButton.gameObject.SetActive(false);
            }
        }

        // 执行代码
        public void OnStartToggleValueChanged(bool isOn)
        {
            // Changes made from code through ResetStartToggleState are ignored here.
            if (m_OnlySetToggleValue)
            {
                return;
            }
            // Turning the toggle on executes the code and pauses the timer. Turning it off
            // restores and resumes the timer, so elapsed time runs only while editing.
            if (isOn)
            {
                OnExecute();
                // 暂停计时
                m_Timeline.Pause();
            }
            else
            {
                OnRestore();
                // 继续计时
                m_Timeline.Resume();
            }
        }

        private void OnExecute()
        {
            // ExecutionMgr must hold the current code before Execute runs, so SaveToExecuteMgr
            // comes first.
            SaveToExecuteMgr();
            MapHelper.Prepare();
            Excute();
        }

        private void Excute()
        {
            TSingleton<ExecutionMgr>.Singleton.Execute();
            // Setting m_BeginExecution lets Update step ExecutionMgr from the next frame on.
            m_BeginExecution = true;
            TSingleton<MapMgr>.Singleton.mapCameraControl.isBegin = true;
            OnUpdateUI(true);
            // The saved PlayerData speed is applied only while executing; OnRestore puts the scale
            // back to 1x.
            SetTimeScale();
        }

        private IEnumerator SyncExcute()
        {
            // Delays Excute by three seconds of scaled time.
            yield return new WaitForSeconds(3);
            Excute();
        }    

        private void OnRestore()
        {
            // Undoes execution in layers: the map, any stored delayed execution, each panel's
            // state, then ExecutionMgr's code and state, and finally the editing UI at 1x speed,
            // without saving that speed.
            MapHelper.Restore();
            if (m_ExcuteCo != null)
            {
                StopCoroutine(m_ExcuteCo);
                m_ExcuteCo = null;
            }
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].Restore();
            }
            TSingleton<ExecutionMgr>.Singleton.ClearCode();
            TSingleton<ExecutionMgr>.Singleton.Restore();
            m_BeginExecution = false;
            OnUpdateUI(false);
            OneTimeScale();
        }

        private void SaveToExecuteMgr()
        {
            // ExecutionMgr's code is cleared first so functions are not added twice. Each panel
            // then saves and its codeState is added in m_EditFuncs order.
            TSingleton<ExecutionMgr>.Singleton.ClearCode();
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].Save();
                TSingleton<ExecutionMgr>.Singleton.AddFunc(m_EditFuncs[i].codeState);
            }
        }

        public List<CmdSerializeData> Serialize()
        {
            // Each panel is restored and saved before serializing, which also replaces the code
            // held by ExecutionMgr.
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].Restore();
            }
            SaveToExecuteMgr();
            string content = TSingleton<ExecutionMgr>.Singleton.Serialize();
            // A null or empty serialization returns null rather than an empty list.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            JsonData jd = JsonMapper.ToObject(content);
            List<CmdSerializeData> cmds = null;
            // ParseArray fills cmds from the JSON array through the ref parameter.
            MJson.ParseArray(jd, ref cmds);
            return cmds;
        }

        // 清除编辑
        public void Clear()
        {
            // Clears every panel's commands and unchecks the toggle without side effects; it does
            // not restore the map or the timer.
            for (int i = 0; i < m_EditFuncs.Count; ++i)
            {
                m_EditFuncs[i].Clear();
            }
            ResetStartToggleState();
            m_BeginExecution = false;
        }

        protected override void OnDestroy()
        {
            // Each subscription made in Init is removed here, with the same key and type.
            this.Unsubscribe<bool>("coding_levelscene");
            this.Unsubscribe<int>("coding_init_game");
            this.Unsubscribe<int>("coding_start_game");
            this.Unsubscribe<int>("coding_restart");
            this.Unsubscribe<int>("coding_restore");

            this.Unsubscribe<int>("coding_timer_pause");
            this.Unsubscribe<int>("coding_timer_reusme");
            this.Unsubscribe<List<TypeBaseData>>("coding_initcreatecmd");
            this.Unsubscribe<List<CmdSerializeData>>("coding_initcmd");
            this.Unsubscribe<Client.Game.Code.ErrorCode>("coding_game_over");
            this.Unsubscribe<Vector2>("coding_init_camera");
            this.Unsubscribe<int>("buy_tutorial_succ");

            // The timeline is unregistered before Clear empties the panels.
            TimerManager.UnRegister(m_Timeline);
            Clear();
            base.OnDestroy();
        }
        //回到主地图 isFinish是否通关
        void LevelSence(bool isFinish)
        {
            //回到主地图
            if (isFinish)
            {
                // A finished level returns to the main map. loading_wait_net_end is sent as false
                // before the request and as true after REQOpenApp in its callback.
                TSingleton<Scene>.Singleton.EnterScene(SceneType.Begin, () =>
                {
                    this.AddMessage("loading_wait_net_end", false);
                    TSingleton<CommonNetRequest>.Singleton.RequestToMainMap(() =>
                    {
                        //此时依然要进主界面 先请求 open app
                        TSingleton<CommonNetRequest>.Singleton.REQOpenApp();
                        this.AddMessage("loading_wait_net_end", true);
                    }, true);
                });
                return;
            }
            //编程关卡退出
            TSingleton<Scene>.Singleton.EnterScene(SceneType.Begin, () =>
            {
                PlayerData playerData = TSingleton<DataManager>.Singleton.playerData;
                if (playerData == null)
                {
                    return;
                }
                this.AddMessage("loading_wait_net_end", false);
                TSingleton<CommonNetRequest>.Singleton.RequestToLevel(playerData.selectedSection, () =>
                {
                    //需要重新加载sectiondata
                    GameData.mapData.dirtySceneData = true;
                    //会话请求
                    TSingleton<CommonNetRequest>.Singleton.REQOpenApp();
                    this.AddMessage("loading_wait_net_end", true);
                }, true);
            });
        }

        private void OnUpdateUI(bool isExecute)
        {
            // Exceptions from any panel or from cmdTypePanel are logged instead of propagated, so
            // a failure leaves the UI partly updated but does not abort Excute or OnRestore.
            try
            {
                if (isExecute)
                {
                    topLeftEdit.SetActive(false);
                    topLeftExecute.SetActive(true);
                    // With blocksRaycasts off, clicks no longer reach the blocks under
                    // blockCanvasGroup while code runs.
                    blockCanvasGroup.blocksRaycasts = false;
                }
                else
                {
                    topLeftEdit.SetActive(true);
                    topLeftExecute.SetActive(false);
                    blockCanvasGroup.blocksRaycasts = true;
                }
                for (int i = 0; i < m_EditFuncs.Count; ++i)
                {
                    m_EditFuncs[i].OnUpdateUI(isExecute);
                }
                cmdTypePanel.OnUpdateUI(isExecute);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        /// <summary>
        /// button1X is shown at 1x speed, so clicking it switches to 2x and saves the speed;
        /// button2X does the reverse.
        /// </summary>
        public void OnButton1XClick()
        {
            TwoTimeScale();
            SaveTimeScale();
        }

        public void OnButton2XClick()
        {
            OneTimeScale();
            SaveTimeScale();
        }

        private void OneTimeScale()
        {
            button1X.SetActive(true);
            button2X.SetActive(false);
            Time.timeScale = 1.0f;
        }

        private void TwoTimeScale()
        {
            button1X.SetActive(false);
            button2X.SetActive(true);
            Time.timeScale = 2.0f;
        }

        private void SetTimeScale()
        {
            PlayerData playerdata = TSingleton<DataManager>.Singleton.playerData;
            if (playerdata == null)
            {
                return;
            }
            // GameSpeed values other than 1 or 2 leave the time scale unchanged.
            if (playerdata.GameSpeed == 1)
            {
                OneTimeScale();
            }
            else if (playerdata.GameSpeed == 2)
            {
                TwoTimeScale();
            }
        }

        private void SaveTimeScale()
        {
            PlayerData playerdata = TSingleton<DataManager>.Singleton.playerData;
            if (playerdata == null)
            {
                return;
            }
            // The cast truncates the scale: after TwoTimeScale it stores 2, and after OneTimeScale
            // it stores 1.
            playerdata.GameSpeed = (int)Time.timeScale;
            TSingleton<DataManager>.Singleton.SaveData<GameSetting>();
        }
    }
}
