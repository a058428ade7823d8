/*
 * Builds the map editor's window from a prefab and wires its buttons, lists and inputs to
 * MEDataMgr, which holds the map data. The window reads that data to fill its fields and calls
 * MEDataMgr to change it. Init must run once, after MEDataMgr.Init, before any other method,
 * because the fields it sets are used without null checks. Each list (palette, import files,
 * actors, commands) is rebuilt every time its panel opens, by cloning a hidden template item. The
 * shortcut menu edits the picked piece through the piece's own setters and reloads its fields from
 * the piece after each edit.
 */
using Client;
using Client.Game.Map;
using Client.Messaging;
using Client.Messaging.Extensions;
using Client.Resource;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Client.ActorConfig;

namespace MapEditor
{
    /// <summary>
    /// The editor's UI: one main window under the scene's Canvas whose menu, element palette and
    /// panels call MEDataMgr's operations. MEDataMgr calls back for its message box, the save-as
    /// dialog and the shortcut menu of a picked piece.
    /// </summary>
    public class MEUIController : TSingleton<MEUIController>
    {
        /// <summary>
        /// Loaded through RPrefab. The prefab must contain every child path Init looks up, because
        /// a missing one makes Find return null and the following GetComponent throw.
        /// </summary>
        public const string MAIN_WINDOW_PATH = "Prefabs/MapEditor/MEMainWindow";
        /// <summary>
        /// Appended to the name typed in the save-as dialog.
        /// </summary>
        public const string FILE_EXTENSION = ".Json";
        /// <summary>
        /// 元素类别数，与MEDataMgr的分类一致（1~10）
        /// </summary>
        public const int CATEGORY_COUNT = 10;

        #region 成员变量
        private GameObject m_MainWindow;
        private Text m_FileNameText;
        private GameObject m_CodeMask;
        // 元素面板
        private Transform m_ElementList;
        /// <summary>
        /// Hidden template cloned for each palette entry; ClearList keeps it and removes only the
        /// clones.
        /// </summary>
        private GameObject m_ElementItem;
        // 新建地图
        private GameObject m_NewMapPanel;
        private InputField m_MapIdInput;
        private InputField m_WidthInput;
        private InputField m_HeightInput;
        private InputField m_BackgroundInput;
        private InputField m_AudioInput;
        // 另存为
        private GameObject m_SaveFilePanel;
        private InputField m_SaveNameInput;
        // 导入
        private GameObject m_ImportPanel;
        private Transform m_FileList;
        private GameObject m_FileItem;
        /// <summary>
        /// Files shown by the last opening of the import panel. Their isChosen flags mark the pick,
        /// and OnImportOk takes the first one set.
        /// </summary>
        private List<FileData> m_FileDatas;
        // 角色参数
        private GameObject m_ParamsPanel;
        private Transform m_PlayerList;
        private GameObject m_PlayerItem;
        private Transform m_NpcList;
        private GameObject m_NpcItem;
        // 指令与变量
        private GameObject m_CommandsPanel;
        private Transform m_CmdList;
        private GameObject m_CmdItem;
        private InputField m_VarInput;
        private Text m_VarListText;
        // 快捷菜单
        private GameObject m_ShortCut;
        /// <summary>
        /// The piece the shortcut menu edits. It is null while the menu is hidden, and every input
        /// handler checks it before applying a value.
        /// </summary>
        private MapElement m_ShortCutElement;
        /// <summary>
        /// Time.frameCount when the menu was last shown. The starting value -1 matches no frame, so
        /// the first TryHideShortCut always hides.
        /// </summary>
        private int m_ShortCutFrame;
        private Text m_ShortCutTitle;
        private Text m_TargetsText;
        private InputField m_DirectInput;
        private InputField m_StatusInput;
        private InputField m_FriendInput;
        private InputField m_TargetInput;
        private InputField m_WidthEdit;
        private InputField m_HeightEdit;
        private InputField m_ZInput;
        private InputField m_OrderLayerInput;
        /// <summary>
        /// Switches the piece between plain and extended data; only extended data enables the
        /// offset inputs.
        /// </summary>
        private Toggle m_ExToggle;
        private InputField m_OffsetXInput;
        private InputField m_OffsetYInput;
        private InputField m_OffsetWInput;
        private InputField m_OffsetHInput;
        // 消息框
        private GameObject m_MsgBox;
        private Text m_MsgText;
        #endregion

        #region 基础方法
        /// <summary>
        /// Only sets up plain state; the UI objects are found later by Init.
        /// </summary>
        MEUIController()
            : base()
        {
            m_FileDatas = new List<FileData>();
            m_ShortCutFrame = -1;
        }

        /// <summary>
        /// Folder of the saved maps, the one MEDataMgr lists for import.
        /// </summary>
        public static string OutputDir
        {
            // Application.dataPath is the Assets folder when run in the editor, so maps are saved
            // inside the project.
            get { return Application.dataPath + "/_MapEditor/OutPut/"; }
        }

        /// <summary>
        /// Builds the main window under the Canvas and opens the new-map panel. MEDataMgr.Init must
        /// have run, since the panel shows its default map data.
        /// </summary>
        public void Init()
        {
            // Throws if the scene has no object named Canvas.
            Transform canvas = GameObject.Find("Canvas").transform;
            m_MainWindow = RPrefab.Singleton.Instantiate(MAIN_WINDOW_PATH, canvas);
            Transform root = m_MainWindow.transform;

            m_FileNameText = root.Find("Menu/FileName").GetComponent<Text>();
            m_CodeMask = root.Find("Coding/CodeMask").gameObject;
            // Menu buttons are bound once here, while the lists behind them are rebuilt each time
            // a panel opens.
            AddClick(root, "Menu/BtnImport", ShowImport);
            AddClick(root, "Menu/BtnSave", OnSaveClick);
            AddClick(root, "Menu/BtnSaveAs", ShowSaveFile);
            AddClick(root, "Menu/BtnParams", ShowParams);
            AddClick(root, "Menu/BtnCommands", ShowCommands);

            InitPalette(root.Find("Palette"));
            InitNewMapPanel(root.Find("NewMapPanel"));
            InitSaveFilePanel(root.Find("SaveFilePanel"));
            InitImportPanel(root.Find("ImportPanel"));
            InitParamsPanel(root.Find("ParamsPanel"));
            InitCommandsPanel(root.Find("CommandsPanel"));
            InitShortCut(root.Find("ShortCut"));

            m_MsgBox = root.Find("MsgBox").gameObject;
            m_MsgText = m_MsgBox.transform.Find("Content").GetComponent<Text>();
            // Hiding needs no reordering, so SetActive is used directly rather than ShowPanel.
            AddClick(m_MsgBox.transform, "BtnOk", () => m_MsgBox.SetActive(false));

            // MEDataMgr reports the saved or imported file name and whether the code mask is
            // needed; both arrive on the next frame, when the window's subscriber runs.
            MessageBusSubscriber subscriber = m_MainWindow.CreateSubscriber();
            subscriber.Subcribe<string>("me_show_filename_main");
            subscriber.GetSubscriberItem<string>().OnMessagesReceived += (string messageKey, string fileName) =>
            {
                m_FileNameText.text = fileName;
            };
            subscriber.Subcribe<bool>("me_show_codemask");
            subscriber.GetSubscriberItem<bool>().OnMessagesReceived += (string messageKey, bool show) =>
            {
                // When shown, ShowPanel also raises the mask above the panels opened before it.
                ShowPanel(m_CodeMask, show);
            };

            // Opened last, after every panel's fields are set up; its fields are filled from
            // MEDataMgr's current map data.
            ShowNewMap();
        }
        #endregion

        #region MEDataMgr调用
        /// <summary>
        /// 显示消息框
        /// </summary>
        public void ShowMsgBox(string msg)
        {
            // Logged as well, so each message also reaches the console.
            Debug.Log("MsgBox >>> " + msg);
            m_MsgText.text = msg;
            ShowPanel(m_MsgBox, true);
        }

        /// <summary>
        /// 显示另存为对话框，文件名默认为当前文件名
        /// </summary>
        public void ShowSaveFile()
        {
            // Folder and extension are dropped, e.g. ".../OutPut/map1.Json" shows "map1";
            // OnSaveFileOk puts back OutputDir and FILE_EXTENSION.
            m_SaveNameInput.text = Path.GetFileNameWithoutExtension(TSingleton<MEDataMgr>.Singleton.FilePath);
            ShowPanel(m_SaveFilePanel, true);
        }

        /// <summary>
        /// 显示物体的快捷菜单
        /// </summary>
        public void ShowShortCut(MapElement mapElement)
        {
            m_ShortCutElement = mapElement;
            // MapContainer asks to hide the menu on the same right press that opened it, so that
            // frame is remembered.
            m_ShortCutFrame = Time.frameCount;
            // The fields are filled before the menu appears, so it never shows the previous
            // piece's values.
            RefreshShortCut();
            ShowPanel(m_ShortCut, true);
        }

        /// <summary>
        /// 隐藏快捷菜单，打开它的那一帧除外
        /// </summary>
        public void TryHideShortCut()
        {
            // Same frame as ShowShortCut: the request that comes with the opening press is
            // ignored.
            if (m_ShortCutFrame == Time.frameCount)
            {
                return;
            }
            HideShortCut();
        }
        #endregion

        #region 菜单
        private void OnSaveClick()
        {
            // Saves to MEDataMgr's current file path.
            TSingleton<MEDataMgr>.Singleton.File_Save();
        }

        private void InitSaveFilePanel(Transform panel)
        {
            m_SaveFilePanel = panel.gameObject;
            m_SaveNameInput = panel.Find("FileNameInput").GetComponent<InputField>();
            AddClick(panel, "BtnOk", OnSaveFileOk);
            AddClick(panel, "BtnCancel", () => m_SaveFilePanel.SetActive(false));
        }

        private void OnSaveFileOk()
        {
            // Trimmed, so a name of only spaces counts as empty and the dialog stays open.
            string fileName = m_SaveNameInput.text.Trim();
            if (fileName == string.Empty)
            {
                return;
            }
            m_SaveFilePanel.SetActive(false);
            // MEDataMgr writes the file straight into this folder, so it has to exist.
            Directory.CreateDirectory(OutputDir);
            // E.g. the name "level1" is saved as OutputDir + "level1.Json".
            TSingleton<MEDataMgr>.Singleton.File_SaveAs(OutputDir + fileName + FILE_EXTENSION);
        }

        private void InitImportPanel(Transform panel)
        {
            m_ImportPanel = panel.gameObject;
            m_FileList = panel.Find("Files");
            m_FileItem = m_FileList.Find("Item").gameObject;
            AddClick(panel, "BtnOk", OnImportOk);
            AddClick(panel, "BtnCancel", () => m_ImportPanel.SetActive(false));
        }

        /// <summary>
        /// 显示导入文件列表，点选一个文件后确定
        /// </summary>
        private void ShowImport()
        {
            // Removes the entries from the last opening and keeps the template.
            ClearList(m_FileList, m_FileItem);
            // The list is replaced each time the panel opens.
            m_FileDatas = TSingleton<MEDataMgr>.Singleton.GetFileDataList();
            foreach (FileData data in m_FileDatas)
            {
                // This is the value captured by the toggle's handler below.
                FileData fileData = data;
                // Each item is named "File_" plus the file name, which OnFileChosen uses to tell
                // the picked toggle from the rest. Every toggle starts off.
                Toggle toggle = AddToggle(m_FileList, m_FileItem, "File_" + fileData.fileName, fileData.fileName, false);
                toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    OnFileChosen(fileData, isOn);
                });
            }
            ShowPanel(m_ImportPanel, true);
        }

        private void OnFileChosen(FileData fileData, bool isOn)
        {
            // Only one file is chosen at a time.
            for (int i = 0; i < m_FileDatas.Count; i++)
            {
                // All flags are cleared first, so at most one file stays chosen.
                m_FileDatas[i].isChosen = false;
            }
            // Turning the picked toggle off leaves no file chosen, and OnImportOk then does
            // nothing.
            fileData.isChosen = isOn;
            foreach (Transform child in m_FileList)
            {
                // The other toggles are switched off without notify, so their handlers do not run
                // OnFileChosen again.
                if (child.gameObject != m_FileItem && child.name != "File_" + fileData.fileName)
                {
                    child.GetComponent<Toggle>().SetIsOnWithoutNotify(false);
                }
            }
        }

        private void OnImportOk()
        {
            // Find returns null when no flag is set, e.g. when the list is empty or nothing was
            // picked.
            FileData chosen = m_FileDatas.Find((FileData data) => data.isChosen);
            if (chosen == null)
            {
                return;
            }
            m_ImportPanel.SetActive(false);
            // The new-map panel closes too, since the imported file supplies the map.
            m_NewMapPanel.SetActive(false);
            // The pieces are destroyed by the import, so a menu left open on one goes first.
            HideShortCut();
            // The listed file name is joined to OutputDir as it stands.
            TSingleton<MEDataMgr>.Singleton.File_Import(OutputDir + chosen.fileName);
        }
        #endregion

        #region 新建地图
        private void InitNewMapPanel(Transform panel)
        {
            m_NewMapPanel = panel.gameObject;
            m_MapIdInput = panel.Find("MapId").GetComponent<InputField>();
            m_WidthInput = panel.Find("Width").GetComponent<InputField>();
            m_HeightInput = panel.Find("Height").GetComponent<InputField>();
            m_BackgroundInput = panel.Find("Background").GetComponent<InputField>();
            m_AudioInput = panel.Find("Audio").GetComponent<InputField>();
            // The panel has no cancel button; only a successful Create closes it.
            AddClick(panel, "BtnCreate", OnCreateMapClick);
        }

        /// <summary>
        /// 显示新建地图面板，填入默认地图数据
        /// </summary>
        private void ShowNewMap()
        {
            MapData mapData = TSingleton<MEDataMgr>.Singleton.mapData;
            // Filled from MEDataMgr's mapData, which holds its defaults when the editor starts.
            m_MapIdInput.text = mapData.mapId.ToString();
            m_WidthInput.text = mapData.width.ToString();
            m_HeightInput.text = mapData.height.ToString();
            m_BackgroundInput.text = mapData.backgroud.ToString();
            m_AudioInput.text = mapData.audio.ToString();
            ShowPanel(m_NewMapPanel, true);
        }

        private void OnCreateMapClick()
        {
            int mapId, width, height, background, audio;
            // All five fields must parse as integers, and width and height must be above zero.
            // E.g. a width of "0" or "abc" shows the message and keeps the panel open with the map
            // data unchanged.
            if (!int.TryParse(m_MapIdInput.text, out mapId) || !int.TryParse(m_WidthInput.text, out width) ||
                !int.TryParse(m_HeightInput.text, out height) || !int.TryParse(m_BackgroundInput.text, out background) ||
                !int.TryParse(m_AudioInput.text, out audio) || width <= 0 || height <= 0)
            {
                ShowMsgBox(MEConfig.MSG_MAP_INFO_NOT_ENOUGH);
                return;
            }
            // Written into MEDataMgr's own mapData object, which InitMap then builds the map from.
            MapData mapData = TSingleton<MEDataMgr>.Singleton.mapData;
            mapData.mapId = mapId;
            mapData.width = width;
            mapData.height = height;
            mapData.backgroud = background;
            mapData.audio = audio;
            m_NewMapPanel.SetActive(false);
            TSingleton<MEDataMgr>.Singleton.InitMap();
        }
        #endregion

        #region 元素面板
        private void InitPalette(Transform palette)
        {
            m_ElementList = palette.Find("Elements");
            m_ElementItem = m_ElementList.Find("Item").gameObject;
            // Binds the buttons Categories/Category1 to Categories/Category10.
            for (int i = 1; i <= CATEGORY_COUNT; i++)
            {
                // Each closure needs its own copy; with the loop variable itself, every button
                // would call ShowCategory(11), the value left after the loop.
                int category = i;
                AddClick(palette, "Categories/Category" + category, () => ShowCategory(category));
            }
        }

        /// <summary>
        /// 显示一个类别的元素，点击元素即放到地图上
        /// </summary>
        private void ShowCategory(int category)
        {
            ClearList(m_ElementList, m_ElementItem);
            // The actors that MEDataMgr files under this category number.
            List<ActorInfo> infos = TSingleton<MEDataMgr>.Singleton.GetActorInfoList(category);
            foreach (ActorInfo item in infos)
            {
                ActorInfo info = item;
                // Named "Element_" plus the id. The label comes from GetActorLabel.
                GameObject go = AddItem(m_ElementList, m_ElementItem, "Element_" + info.id, GetActorLabel(info));
                go.GetComponent<Button>().onClick.AddListener(() => OnElementClick(info));
            }
        }

        private void OnElementClick(ActorInfo info)
        {
            // Pieces can only be placed once a map is open, since they are checked against its
            // grid.
            if (TSingleton<MEDataMgr>.Singleton.mapGrids == null)
            {
                ShowMsgBox(MEConfig.MSG_MAP_INFO_NOT_ENOUGH);
                return;
            }
            // MEDataMgr makes and places the piece.
            TSingleton<MEDataMgr>.Singleton.CreateMapElement(info);
        }
        #endregion

        #region 角色参数
        private void InitParamsPanel(Transform panel)
        {
            m_ParamsPanel = panel.gameObject;
            m_PlayerList = panel.Find("Players");
            m_PlayerItem = m_PlayerList.Find("Item").gameObject;
            m_NpcList = panel.Find("Npcs");
            m_NpcItem = m_NpcList.Find("Item").gameObject;
            AddClick(panel, "BtnClose", () => m_ParamsPanel.SetActive(false));
        }

        /// <summary>
        /// 显示地图上的主角与NPC，勾选的可在指令中选用
        /// </summary>
        private void ShowParams()
        {
            MEDataMgr dataMgr = TSingleton<MEDataMgr>.Singleton;
            ClearList(m_PlayerList, m_PlayerItem);
            ClearList(m_NpcList, m_NpcItem);
            // Shared by both lists. An actor already listed as a player is not listed again as an
            // NPC, and a repeated id shows only once.
            HashSet<int> ids = new HashSet<int>();
            // Only actors of type Player are taken from CurTargets(-1).
            foreach (ActorInfo info in dataMgr.CurTargets(-1))
            {
                if (info.type != (int)ObjectType.Player || !ids.Add(info.id))
                {
                    continue;
                }
                int playerId = info.id;
                // Checked when the player is already in the init params; the handler is added only
                // after this state is set.
                Toggle toggle = AddToggle(m_PlayerList, m_PlayerItem, "Player_" + playerId, GetActorLabel(info), dataMgr.IsContainPlayerInitParm(playerId));
                // Each click adds or removes the player in MEDataMgr at once, and closing the
                // panel undoes nothing.
                toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        dataMgr.AddPlayerInitParam(playerId);
                    }
                    else
                    {
                        dataMgr.RemovePlayerInitParam(playerId);
                    }
                });
            }
            foreach (ActorInfo info in dataMgr.CurrentNpcs())
            {
                // NPCs are filtered by id alone, with no type check.
                if (!ids.Add(info.id))
                {
                    continue;
                }
                int npcId = info.id;
                Toggle toggle = AddToggle(m_NpcList, m_NpcItem, "Npc_" + npcId, GetActorLabel(info), dataMgr.IsContainNpcInitParm(npcId));
                toggle.onValueChanged.AddListener((bool isOn) =>
                {
                    if (isOn)
                    {
                        dataMgr.AddNpcInitParam(npcId);
                    }
                    else
                    {
                        dataMgr.RemoveNpcInitParam(npcId);
                    }
                });
            }
            ShowPanel(m_ParamsPanel, true);
        }
        #endregion

        #region 指令与变量
        private void InitCommandsPanel(Transform panel)
        {
            m_CommandsPanel = panel.gameObject;
            m_CmdList = panel.Find("Cmds");
            m_CmdItem = m_CmdList.Find("Item").gameObject;
            m_VarInput = panel.Find("VarInput").GetComponent<InputField>();
            m_VarListText = panel.Find("VarList").GetComponent<Text>();
            AddClick(panel, "BtnAddVar", OnAddVarClick);
            AddClick(panel, "BtnRemoveVar", OnRemoveVarClick);
            AddClick(panel, "BtnClose", OnCommandsClose);
        }

        /// <summary>
        /// 显示可用指令（按指令类型）与变量
        /// </summary>
        private void ShowCommands()
        {
            MEDataMgr dataMgr = TSingleton<MEDataMgr>.Singleton;
            ClearList(m_CmdList, m_CmdItem);
            // Each command type from CmdTypeConfig is checked in turn.
            foreach (CmdTypeData typeData in TSingleton<CmdTypeConfig>.Singleton.GetDatas())
            {
                // Only the types whose commands are listed by id are chosen here; variables have
                // their own field below.
                if (typeData.serializeFullName != typeof(CmdTypeInitData).FullName)
                {
                    continue;
                }
                int type = typeData.type;
                string typeName = TextConfig.GetString(typeData.typeName);
                foreach (CmdData cmdData in TSingleton<CmdConfig>.Singleton.GetDatasByType(type))
                {
                    int cmdId = cmdData.id;
                    // E.g. the type's text, the id 3 and the file name of cmdPath, separated by
                    // spaces.
                    string label = typeName + " " + cmdId + " " + Path.GetFileName(cmdData.cmdPath);
                    // Init params are keyed by type and id together, while the item name carries
                    // only the id.
                    Toggle toggle = AddToggle(m_CmdList, m_CmdItem, "Cmd_" + cmdId, label, dataMgr.IsContainCmdInitParm(type, cmdId));
                    toggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        if (isOn)
                        {
                            dataMgr.AddCmdInitParam(type, cmdId);
                        }
                        else
                        {
                            dataMgr.RemoveCmdInitParam(type, cmdId);
                        }
                    });
                }
            }
            // Cleared on each opening, so a name typed earlier is not added or removed by mistake.
            m_VarInput.text = string.Empty;
            RefreshVarList();
            ShowPanel(m_CommandsPanel, true);
        }

        private void OnAddVarClick()
        {
            string varName = m_VarInput.text.Trim();
            // An empty name, or false from AddCmdVar, shows the message and leaves the typed text
            // in the field.
            if (varName == string.Empty || !TSingleton<MEDataMgr>.Singleton.AddCmdVar(varName))
            {
                ShowMsgBox(MEConfig.MSG_ADD_VAR_INVALID);
                return;
            }
            m_VarInput.text = string.Empty;
            RefreshVarList();
        }

        private void OnRemoveVarClick()
        {
            string varName = m_VarInput.text.Trim();
            // There is no empty check here; an empty name goes to RemoveCmdVar, and a false result
            // from it shows the message.
            if (!TSingleton<MEDataMgr>.Singleton.RemoveCmdVar(varName))
            {
                ShowMsgBox(MEConfig.MSG_DEL_VAR_INVALID);
                return;
            }
            m_VarInput.text = string.Empty;
            RefreshVarList();
        }

        private void RefreshVarList()
        {
            // Shown as one line, e.g. "a, b, c"; an empty list gives an empty text.
            m_VarListText.text = string.Join(", ", TSingleton<MEDataMgr>.Singleton.GetVarList().ToArray());
        }

        /// <summary>
        /// 关闭时把指令与变量交给编程窗口，已写的预设程序保留
        /// </summary>
        private void OnCommandsClose()
        {
            m_CommandsPanel.SetActive(false);
            // Runs after the panel hides and hands the chosen commands and variables to the coding
            // window.
            TSingleton<MEDataMgr>.Singleton.InitComdingUI();
        }
        #endregion

        #region 快捷菜单
        private void InitShortCut(Transform panel)
        {
            m_ShortCut = panel.gameObject;
            m_ShortCutTitle = panel.Find("Title").GetComponent<Text>();
            m_TargetsText = panel.Find("Targets").GetComponent<Text>();
            // Each input applies its value to the piece when editing ends. Direct, status, friend,
            // target, size, z and order layer take integers.
            m_DirectInput = AddIntInput(panel, "Direct", (MapElement element, int value) => element.SetDirect(value));
            m_StatusInput = AddIntInput(panel, "Status", (MapElement element, int value) => element.SetStatus(value));
            m_FriendInput = AddIntInput(panel, "Friend", (MapElement element, int value) => element.SetFriend(value));
            m_TargetInput = AddIntInput(panel, "Target", (MapElement element, int value) => element.SetTarget(value));
            m_WidthEdit = AddIntInput(panel, "Width", (MapElement element, int value) => element.SetWidth(value));
            m_HeightEdit = AddIntInput(panel, "Height", (MapElement element, int value) => element.SetHeight(value));
            m_ZInput = AddIntInput(panel, "Z", (MapElement element, int value) => element.SetZ(value));
            m_OrderLayerInput = AddIntInput(panel, "OrderLayer", (MapElement element, int value) => element.SetOrderLayer(value));
            // The offsets take decimals and only take effect while the piece uses extended data.
            m_OffsetXInput = AddDoubleInput(panel, "OffsetX", (MapElement element, double value) => element.SetOffsetX(value));
            m_OffsetYInput = AddDoubleInput(panel, "OffsetY", (MapElement element, double value) => element.SetOffsetY(value));
            m_OffsetWInput = AddDoubleInput(panel, "OffsetW", (MapElement element, double value) => element.SetOffsetW(value));
            m_OffsetHInput = AddDoubleInput(panel, "OffsetH", (MapElement element, double value) => element.SetOffsetH(value));
            m_ExToggle = panel.Find("Ex").GetComponent<Toggle>();
            // Refreshing after the switch enables or disables the offset inputs and shows the
            // offsets of the new state.
            m_ExToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (m_ShortCutElement != null)
                {
                    m_ShortCutElement.SetEx(isOn);
                    RefreshShortCut();
                }
            });
            // The delete button removes the piece the menu is open on.
            AddClick(panel, "BtnDelete", OnDeleteClick);
        }

        /// <summary>
        /// 用物体的当前数据刷新快捷菜单；设值后也刷新，显示实际保存的值
        /// </summary>
        private void RefreshShortCut()
        {
            MapElement element = m_ShortCutElement;
            if (element == null)
            {
                return;
            }
            MapGridData data = element.mapGridData;
            // E.g. "12 terminal (3,5)" for a piece in column 3, row 5 of the grid.
            m_ShortCutTitle.text = GetActorLabel(element.actorInfo) + " (" + data.x + "," + data.y + ")";
            List<string> targets = new List<string>();
            // Ids of the current targets of this piece's actor, as MEDataMgr reports them.
            foreach (ActorInfo info in TSingleton<MEDataMgr>.Singleton.CurTargets(element.actorInfo.id))
            {
                targets.Add(info.id.ToString());
            }
            m_TargetsText.text = string.Join(", ", targets.ToArray());
            // Set without notify, so filling the fields runs none of their handlers.
            m_DirectInput.SetTextWithoutNotify(data.direct.ToString());
            m_StatusInput.SetTextWithoutNotify(data.status.ToString());
            m_FriendInput.SetTextWithoutNotify(data.friend.ToString());
            m_TargetInput.SetTextWithoutNotify(data.target.ToString());
            m_WidthEdit.SetTextWithoutNotify(data.width.ToString());
            m_HeightEdit.SetTextWithoutNotify(data.height.ToString());
            m_ZInput.SetTextWithoutNotify(data.z.ToString());
            m_OrderLayerInput.SetTextWithoutNotify(data.orderLayer.ToString());
            bool isEx = element.IsEx();
            m_ExToggle.SetIsOnWithoutNotify(isEx);
            // Offsets only exist on extended data.
            m_OffsetXInput.interactable = isEx;
            m_OffsetYInput.interactable = isEx;
            m_OffsetWInput.interactable = isEx;
            m_OffsetHInput.interactable = isEx;
            // The offsets are shown even when the inputs are disabled, as read-only values.
            m_OffsetXInput.SetTextWithoutNotify(element.GetOffsetX().ToString());
            m_OffsetYInput.SetTextWithoutNotify(element.GetOffsetY().ToString());
            m_OffsetWInput.SetTextWithoutNotify(element.GetOffsetW().ToString());
            m_OffsetHInput.SetTextWithoutNotify(element.GetOffsetH().ToString());
        }

        private void OnDeleteClick()
        {
            MapElement element = m_ShortCutElement;
            // The piece is saved in a local first, because HideShortCut clears the field.
            HideShortCut();
            TSingleton<MEDataMgr>.Singleton.DeleteMapElement(element);
        }

        private void HideShortCut()
        {
            m_ShortCutElement = null;
            // The menu's fields keep their old text until the next ShowShortCut refreshes them.
            m_ShortCut.SetActive(false);
        }

        private InputField AddIntInput(Transform panel, string path, Action<MapElement, int> setter)
        {
            InputField input = panel.Find(path).GetComponent<InputField>();
            input.onEndEdit.AddListener((string text) =>
            {
                int value;
                // Text that doesn't parse, or an edit with no piece, changes nothing. The refresh
                // then restores the stored value, e.g. typing "x" into Z brings back the old Z,
                // and a value the setter changes is shown as stored.
                if (m_ShortCutElement != null && int.TryParse(text, out value))
                {
                    setter(m_ShortCutElement, value);
                }
                RefreshShortCut();
            });
            return input;
        }

        private InputField AddDoubleInput(Transform panel, string path, Action<MapElement, double> setter)
        {
            InputField input = panel.Find(path).GetComponent<InputField>();
            input.onEndEdit.AddListener((string text) =>
            {
                double value;
                // double.TryParse reads the text in the current culture, so the decimal separator
                // it accepts follows the system's locale.
                if (m_ShortCutElement != null && double.TryParse(text, out value))
                {
                    setter(m_ShortCutElement, value);
                }
                RefreshShortCut();
            });
            return input;
        }
        #endregion

        #region 工具方法
        private static void AddClick(Transform parent, string path, UnityAction action)
        {
            // Throws if the path is missing or carries no Button.
            parent.Find(path).GetComponent<Button>().onClick.AddListener(action);
        }

        /// <summary>
        /// Shows a panel above the rest of the window.
        /// </summary>
        private static void ShowPanel(GameObject panel, bool show)
        {
            if (show)
            {
                // The last sibling is drawn last, so the panel appears above the others under the
                // same parent.
                panel.transform.SetAsLastSibling();
            }
            panel.SetActive(show);
        }

        /// <summary>
        /// 名称取预制体名，如 Prefabs/LevelMap/Actor/terminal 为 terminal
        /// </summary>
        private static string GetActorLabel(ActorInfo info)
        {
            // The id comes first, so actors that share a prefab can still be told apart.
            return info.id + " " + Path.GetFileName(info.resLink);
        }

        /// <summary>
        /// Removes a list's items, keeping its hidden template. They are hidden at once, as Destroy
        /// waits for the end of the frame.
        /// </summary>
        private static void ClearList(Transform list, GameObject template)
        {
            // Destroying while iterating works here, because Destroy only takes effect at the end
            // of the frame.
            foreach (Transform child in list)
            {
                if (child.gameObject != template)
                {
                    child.gameObject.SetActive(false);
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        private static GameObject AddItem(Transform list, GameObject template, string name, string label)
        {
            // The clone copies the template's inactive state until it is shown below. The template
            // needs a child named Label.
            GameObject go = GameObject.Instantiate(template, list);
            go.name = name;
            go.transform.Find("Label").GetComponent<Text>().text = label;
            go.SetActive(true);
            return go;
        }

        private static Toggle AddToggle(Transform list, GameObject template, string name, string label, bool isOn)
        {
            Toggle toggle = AddItem(list, template, name, label).GetComponent<Toggle>();
            // The starting state is set without notify; callers add their handlers only after this
            // returns.
            toggle.SetIsOnWithoutNotify(isOn);
            return toggle;
        }
        #endregion
    }
}
