using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client;
using Client.Game;
using Client.Game.Code;
using Client.Game.Map;
using Client.Game.Role;
using Client.Messaging.Bus;
using LitJson;
using MapEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The map editor in its own scene, laid as the Player's --scene MapEditor lays it (camera, Canvas,
    // MapContainer, EventSystem, MainEntrance): its window's buttons and fields, pieces picked on the map with the
    // mouse through MapContainer, files under Assets/_MapEditor/OutPut/ (each test's own, removed after it), and the
    // level a designer makes, read and played by the game.
    public class EditorTests : IDisposable
    {
        const string Window = "Canvas/MEMainWindow(Clone)/";
        const string Palette = Window + "Coding/UICodingWindow/CmdTypePanel/";
        const string Program = Window + "Coding/UICodingWindow/CodingPanel/CanvasGroup/EditFuncPanel(Clone)/ScrollView/ExecuteScrollContentView/";
        const int Booker = 10001, Stone = 41001, Box = 20101, SnowMonster = 20701, Spider = 20801, DeckBuilder = 30013;
        const int PlaySection = 90;

        readonly string m_Name = "editor-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly bool m_OutputExisted = Directory.Exists(MEUIController.OutputDir);
        readonly string m_PlayLevel = Path.Combine(Application.dataPath, "Resources/Prefabs/LevelMap/" + PlaySection);

        public EditorTests()
        {
            TestSetup.ResetGame();
            SceneManager.SceneBuilder = Player.Scenes.Lay;
            SceneManager.LoadNow(Player.Scenes.MapEditor);
            Engine.Step();
        }

        public void Dispose()
        {
            TestSetup.ResetGame();
            File.Delete(OutputFile);
            if (!m_OutputExisted && Directory.Exists(MEUIController.OutputDir) && !Directory.EnumerateFileSystemEntries(MEUIController.OutputDir).Any())
            {
                Directory.Delete(MEUIController.OutputDir);
                string editorDir = Path.GetDirectoryName(MEUIController.OutputDir.TrimEnd('/'));
                if (!Directory.EnumerateFileSystemEntries(editorDir).Any()) Directory.Delete(editorDir);
            }
            if (Directory.Exists(m_PlayLevel)) Directory.Delete(m_PlayLevel, true);
        }

        string OutputFile { get { return MEUIController.OutputDir + m_Name + MEUIController.FILE_EXTENSION; } }

        static MEDataMgr Data { get { return TSingleton<MEDataMgr>.Singleton; } }

        static GameObject Find(string path)
        {
            var go = GameObject.Find(path);
            Assert.True(go != null, "no object at " + path);
            return go;
        }

        static void Click(string path)
        {
            Assert.True(EventSystem.Click(Find(path)), "nothing took the click on " + path);
            Engine.RunFrames(2);
        }

        static void Type(string path, string text)
        {
            Assert.True(EventSystem.Type(Find(path), text), "no input field at " + path);
            Engine.RunFrames(2);
        }

        static string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        static bool Shown(string path)
        {
            var go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>The palette's piece of this category and actor id, clicked onto the map (at cell 5,5).</summary>
        static MapElement Place(int category, int id)
        {
            Click(Window + "Palette/Categories/Category" + category);
            Click(Window + "Palette/Elements/Element_" + id);
            return Pieces(id).Last();
        }

        static List<MapElement> Pieces(int id)
        {
            return Find("MapContainer").GetComponentsInChildren<MapElement>().Where(e => e.actorInfo.id == id).ToList();
        }

        /// <summary>The mouse at the piece's screen point moved by (dx, dy) pixels; the press is seen by the next frame.</summary>
        static Vector3 Point(MapElement piece, float dx = 0, float dy = 0)
        {
            return Camera.main.WorldToScreenPoint(piece.transform.position) + new Vector3(dx, dy);
        }

        /// <summary>Presses the left button on a piece, moves the mouse by (dx, dy) pixels and lets go, a frame each.</summary>
        static void DragPiece(MapElement piece, float dx, float dy)
        {
            Vector3 start = Point(piece);
            Input.SetMousePosition(start);
            Input.PressMouse(0);
            Engine.Step();
            Input.SetMousePosition(start + new Vector3(dx, dy));
            Engine.Step();
            Input.ReleaseMouse(0);
            Engine.RunFrames(2);
        }

        /// <summary>A right click on the map (the shortcut menu of the piece there).</summary>
        static void RightClick(Vector3 screenPoint)
        {
            Input.SetMousePosition(screenPoint);
            Input.PressMouse(1);
            Engine.Step();
            Input.ReleaseMouse(1);
            Engine.RunFrames(2);
        }

        static void NewMap()
        {
            Click(Window + "NewMapPanel/BtnCreate");
        }

        /// <summary>The booker at (5,4) facing up, a stone at (3,5), a spider at (7,5) and the terminal at (5,5), as a designer
        /// lays them.</summary>
        static void LayLevel()
        {
            NewMap();
            DragPiece(Place(1, Booker), 0, -100);
            DragPiece(Place(4, Stone), -200, 0);
            DragPiece(Place(2, Spider), 200, 0);
            Place(3, MEConfig.ID_TERMINAL_POINT);
        }

        /// <summary>The move command allowed in the commands panel, then a move block written in the coding window.</summary>
        static void WriteMove()
        {
            Click(Window + "Menu/BtnCommands");
            Click(Window + "CommandsPanel/Cmds/Cmd_1101");
            Click(Window + "CommandsPanel/BtnClose");
            Click(Palette + "TypeScroll/Viewport/Content/TypeItem_1");
            Click(Palette + "SelectPanel/Scroll/Viewport/Content/CmdMove(Clone)");
        }

        void SaveAs()
        {
            Click(Window + "Menu/BtnSave");
            Assert.True(Shown(Window + "SaveFilePanel"));
            Type(Window + "SaveFilePanel/FileNameInput", m_Name);
            Click(Window + "SaveFilePanel/BtnOk");
        }

        static MapData ReadLevel(string file)
        {
            var map = new MapData();
            map.Parse(JsonMapper.ToObject(File.ReadAllText(file)));
            return map;
        }

        // ---- editing, saving and loading -----------------------------------------------------------------------------

        [Fact]
        public void NewMapTakesThePanelsSizeAndLaysItsGrid()
        {
            Assert.True(Shown(Window + "NewMapPanel"));
            Assert.Equal("11", Find(Window + "NewMapPanel/Width").GetComponent<InputField>().text);
            // A size that is not a number is refused with the editor's message.
            Type(Window + "NewMapPanel/Width", "x");
            Click(Window + "NewMapPanel/BtnCreate");
            Assert.Equal(MEConfig.MSG_MAP_INFO_NOT_ENOUGH, Text(Window + "MsgBox/Content"));
            Assert.Null(Data.mapGrids);
            Click(Window + "MsgBox/BtnOk");

            Type(Window + "NewMapPanel/Width", "8");
            Type(Window + "NewMapPanel/Height", "6");
            NewMap();
            Assert.False(Shown(Window + "NewMapPanel"));
            Assert.Equal(8, Data.mapGrids.GetLength(0));
            Assert.Equal(6, Data.mapGrids.GetLength(1));
            // The grass background is tiled over the map, its lower left corner on cell (0,0).
            var background = Find("MapContainer").GetComponentsInChildren<SpriteRenderer>().Single();
            Assert.Equal(new Vector2(8, 6), background.size);
            Assert.Equal(new Vector3(4, 3, 0), background.transform.localPosition);
            Assert.NotNull(Camera.main.GetComponent<MECameraControl>());
        }

        [Fact]
        public void PalettePiecesArePlacedOnTheMap()
        {
            // No map yet: nothing is placed.
            Click(Window + "Palette/Categories/Category1");
            Click(Window + "Palette/Elements/Element_" + Booker);
            Assert.Equal(MEConfig.MSG_MAP_INFO_NOT_ENOUGH, Text(Window + "MsgBox/Content"));
            Assert.Empty(Pieces(Booker));
            Click(Window + "MsgBox/BtnOk");

            NewMap();
            // The code mask covers the preset program until the booker is on the map.
            Assert.True(Shown(Window + "Coding/CodeMask"));
            MapElement booker = Place(1, Booker);
            Assert.False(Shown(Window + "Coding/CodeMask"));
            MapElement terminal = Place(3, MEConfig.ID_TERMINAL_POINT);
            MapElement stone = Place(4, Stone);
            Assert.Equal(new[] { Booker, MEConfig.ID_TERMINAL_POINT, Stone }, Data.mapData.objects.Select(o => o.objectId));
            foreach (var piece in new[] { booker, terminal, stone })
            {
                Assert.Equal(new Vector2(5, 5), new Vector2(piece.mapGridData.x, piece.mapGridData.y));
                Assert.NotNull(piece.GetComponent<BoxCollider>());
            }
            Assert.Same(PlayerMgr.Singleton.primary.mapGridData, booker.mapGridData);
            Assert.Contains(Stone, Data.mapGrids[5, 5].actors.Select(a => a.actorInfo.id));
            Assert.Equal(MEConfig.ID_TERMINAL_POINT, NpcMgr.Singleton.actors.Values.Single().actorInfo.id);
            // Every piece of every category has a view and is laid as one that can be picked.
            for (int category = 1; category <= 10; category++)
            {
                Click(Window + "Palette/Categories/Category" + category);
                foreach (int id in Data.GetActorInfoList(category).Select(info => info.id))
                {
                    Click(Window + "Palette/Elements/Element_" + id);
                    Assert.True(Pieces(id).Any(piece => piece.GetComponent<BoxCollider>() != null), "no piece to pick for " + id);
                }
            }
        }

        [Fact]
        public void APieceIsMovedWithTheMouseAndAnotherDeletedFromItsShortcutMenu()
        {
            NewMap();
            MapElement booker = Place(1, Booker);
            // Three cells left and two down, by the mouse: the booker lands on (2,3).
            DragPiece(booker, -300, -200);
            Assert.Equal(new Vector2(2, 3), new Vector2(booker.mapGridData.x, booker.mapGridData.y));
            Assert.Equal(new Vector3(2.5f, 3.5f), (Vector3)(Vector2)booker.transform.localPosition);
            Assert.Equal(1f, booker.transform.localScale.x);

            MapElement monster = Place(2, SnowMonster);
            RightClick(Point(monster));
            Assert.True(Shown(Window + "ShortCut"));
            Assert.Equal("20701 snowmonster (5,5)", Text(Window + "ShortCut/Title"));
            Click(Window + "ShortCut/BtnDelete");
            Assert.False(Shown(Window + "ShortCut"));
            Assert.Empty(Pieces(SnowMonster));
            Assert.Equal(new[] { Booker }, Data.mapData.objects.Select(o => o.objectId));
            // A left click on the empty map closes a shortcut menu left open.
            RightClick(Point(booker));
            Assert.True(Shown(Window + "ShortCut"));
            Input.SetMousePosition(new Vector3(1500, 700));
            Input.PressMouse(0);
            Engine.Step();
            Input.ReleaseMouse(0);
            Engine.RunFrames(2);
            Assert.False(Shown(Window + "ShortCut"));
        }

        [Fact]
        public void PlayerParametersAndAllowedCommandsReachTheCodingWindow()
        {
            NewMap();
            Place(1, Booker);
            Place(3, MEConfig.ID_TERMINAL_POINT);
            Place(2, Box);
            Click(Window + "Menu/BtnParams");
            // The booker is listed among the players, the box among the NPCs; the terminal (a trigger, not an NPC of
            // 20000-30000) is not.
            Assert.Equal("10001 BookerPlayer", Text(Window + "ParamsPanel/Players/Player_10001/Label"));
            Assert.False(Shown(Window + "ParamsPanel/Npcs/Npc_30003"));
            Click(Window + "ParamsPanel/Players/Player_10001");
            Click(Window + "ParamsPanel/Npcs/Npc_20101");
            Assert.Equal(new[] { Booker }, Data.mapData.paramPlayerInit);
            Assert.Equal(new[] { Box }, Data.mapData.paramNpcInit);
            Click(Window + "ParamsPanel/BtnClose");

            Click(Window + "Menu/BtnCommands");
            Click(Window + "CommandsPanel/Cmds/Cmd_1101");
            Click(Window + "CommandsPanel/Cmds/Cmd_1102");
            Click(Window + "CommandsPanel/Cmds/Cmd_1102");
            Type(Window + "CommandsPanel/VarInput", "steps");
            Click(Window + "CommandsPanel/BtnAddVar");
            Assert.Equal("steps", Text(Window + "CommandsPanel/VarList"));
            // A variable of the same name again is refused.
            Type(Window + "CommandsPanel/VarInput", "steps");
            Click(Window + "CommandsPanel/BtnAddVar");
            Assert.Equal(MEConfig.MSG_ADD_VAR_INVALID, Text(Window + "MsgBox/Content"));
            Click(Window + "MsgBox/BtnOk");
            Click(Window + "CommandsPanel/BtnClose");

            var action = Data.mapData.commands.OfType<CmdTypeInitData>().Single();
            Assert.Equal(1, action.type);
            Assert.Equal(new[] { 1101 }, action.cmdList);
            Assert.Equal(new[] { "steps" }, Data.mapData.commands.OfType<CmdVariateInitData>().Single().cmdList);
            // The coding window offers the allowed types, and only the allowed blocks.
            Assert.True(Shown(Palette + "TypeScroll/Viewport/Content/TypeItem_1"));
            Assert.True(Shown(Palette + "TypeScroll/Viewport/Content/TypeItem_3"));
            Click(Palette + "TypeScroll/Viewport/Content/TypeItem_1");
            Assert.True(Shown(Palette + "SelectPanel/Scroll/Viewport/Content/CmdMove(Clone)"));
            Assert.False(Shown(Palette + "SelectPanel/Scroll/Viewport/Content/CmdTurn(Clone)"));
        }

        [Fact]
        public void ThePresetProgramIsWrittenInTheGamesCodingWindowAndSaved()
        {
            LayLevel();
            WriteMove();
            Assert.Equal("前进", Text(Program + "CmdMove(Clone)/Label"));

            SaveAs();
            CmdSerializeData main = ReadLevel(OutputFile).commandInit.Single();
            Assert.Equal("main", Expression.DeserializeFuncName(JsonMapper.ToObject(main.param)));
            Assert.Contains("Client.Game.Code.BehaviorMove", main.param);
        }

        [Fact]
        public void SaveWritesTheLevelFileAndImportBringsItBack()
        {
            LayLevel();
            SaveAs();
            Assert.Equal(MEConfig.MSG_SAVE_SUCCESS, Text(Window + "MsgBox/Content"));
            Assert.Equal(m_Name + ".Json", Text(Window + "Menu/FileName"));
            MapData saved = ReadLevel(OutputFile);
            Assert.Equal(new[] { "10001 (5,4)", "41001 (3,5)", "20801 (7,5)", "30003 (5,5)" }, saved.objects.Select(o => o.objectId + " (" + o.x + "," + o.y + ")"));
            Click(Window + "MsgBox/BtnOk");
            // Saving again goes to the same file, without the dialog.
            DragPiece(Pieces(Stone).Single(), 0, -100);
            Click(Window + "Menu/BtnSave");
            Assert.False(Shown(Window + "SaveFilePanel"));
            Assert.Equal(4, ReadLevel(OutputFile).objects.Single(o => o.objectId == Stone).y);
            Click(Window + "MsgBox/BtnOk");

            // A change left unsaved and a deck builder placed and deleted again, then the file imported from the list:
            // the map is the file's again.
            DragPiece(Pieces(Stone).Single(), 0, -100);
            Assert.Equal(3, Pieces(Stone).Single().mapGridData.y);
            RightClick(Point(Place(3, DeckBuilder)));
            Click(Window + "ShortCut/BtnDelete");
            Click(Window + "Menu/BtnImport");
            Click(Window + "ImportPanel/Files/File_" + m_Name + ".Json");
            Click(Window + "ImportPanel/BtnOk");
            Assert.Equal(MEConfig.MSG_IMPORT_SUCCESS, Text(Window + "MsgBox/Content"));
            Assert.Equal(OutputFile, Data.FilePath);
            Assert.Equal(FileCreateModeEnum.Load, Data.FileCreateMode);
            Assert.Equal(new Vector2(5, 4), new Vector2(Pieces(Booker).Single().mapGridData.x, Pieces(Booker).Single().mapGridData.y));
            Assert.Equal(4, Pieces(Stone).Single().mapGridData.y);
            Assert.Empty(Pieces(DeckBuilder));
            Assert.Equal(Booker, Pieces(MEConfig.ID_TERMINAL_POINT).Single().mapGridData.target);
            Assert.Equal(11, Data.mapGrids.GetLength(0));
            // The imported map is driven by the same camera control as the new one was.
            Assert.Single(Camera.main.GetComponents<MECameraControl>());
        }

        [Fact]
        public void SavingWithoutATerminalGivesTheEditorsMessageAndNoFile()
        {
            NewMap();
            Place(1, Booker);
            MapElement terminal = Place(3, MEConfig.ID_TERMINAL_POINT);
            DragPiece(terminal, 200, 0);
            RightClick(Point(terminal));
            Click(Window + "ShortCut/BtnDelete");
            Click(Window + "Menu/BtnSave");
            Assert.Equal(MEConfig.MSG_NO_TERMINAL_POINT, Text(Window + "MsgBox/Content"));
            Assert.False(Shown(Window + "SaveFilePanel"));
            // Save as is refused too, before anything is written.
            Click(Window + "MsgBox/BtnOk");
            Click(Window + "Menu/BtnSaveAs");
            Type(Window + "SaveFilePanel/FileNameInput", m_Name);
            Click(Window + "SaveFilePanel/BtnOk");
            Assert.Equal(MEConfig.MSG_NO_TERMINAL_POINT, Text(Window + "MsgBox/Content"));
            Assert.False(File.Exists(OutputFile));
        }

        // ---- the checks these rest on -------------------------------------------------------------------------------

        [Fact]
        public void TheTerminalTargetsTheBookerAndATerminalWithoutATargetIsRefused()
        {
            NewMap();
            DragPiece(Place(1, Booker), -200, 0);
            MapElement terminal = Place(3, MEConfig.ID_TERMINAL_POINT);
            Assert.Equal(Booker, terminal.mapGridData.target);
            RightClick(Point(terminal));
            Assert.Equal("10001", Text(Window + "ShortCut/Targets"));
            Type(Window + "ShortCut/Target", "-1");
            Click(Window + "Menu/BtnSave");
            Assert.Equal(MEConfig.MSG_TERMINAL_NO_TARGET, Text(Window + "MsgBox/Content"));
            Assert.False(Shown(Window + "SaveFilePanel"));
            Click(Window + "MsgBox/BtnOk");

            // As extended data (with offsets) it is still the level's terminal.
            RightClick(Point(terminal));
            Type(Window + "ShortCut/Target", "10001");
            Click(Window + "ShortCut/Ex");
            Assert.DoesNotContain(Data.mapData.objects, o => o.objectId == MEConfig.ID_TERMINAL_POINT);
            SaveAs();
            Assert.Equal(MEConfig.MSG_SAVE_SUCCESS, Text(Window + "MsgBox/Content"));
            Assert.Equal(Booker, ReadLevel(OutputFile).objectExs.Single(o => o.objectId == MEConfig.ID_TERMINAL_POINT).target);
        }

        [Fact]
        public void GridRoundingTakesHalvesAwayFromZero()
        {
            Assert.Equal(3.0, MEUtil.ChinaRound(2.5f, 0));
            Assert.Equal(-3.0, MEUtil.ChinaRound(-2.5f, 0));
            Assert.Equal(2.0, MEUtil.ChinaRound(2.49f, 0));
            Assert.Equal(1.3, MEUtil.ChinaRound(1.25f, 1));
        }

        [Fact]
        public void ADroppedPieceSnapsToTheNearestCellInsideTheMap()
        {
            NewMap();
            MapElement stone = Place(4, Stone);
            // The centre at x 3.0 is half way between cells 2 and 3: it goes to 3 (banker's rounding would give 2).
            stone.transform.localPosition = new Vector3(3.0f, 5.8f, -1f);
            stone.RestrictPos();
            Assert.Equal(new Vector2(3, 5), new Vector2(stone.mapGridData.x, stone.mapGridData.y));
            Assert.Equal(new Vector3(3.5f, 5.5f, -1f), stone.transform.localPosition);
            // Beyond the edges it is pushed back onto the map (11 x 13).
            stone.transform.localPosition = new Vector3(14.2f, -2f, -1f);
            stone.RestrictPos();
            Assert.Equal(new Vector2(10, 0), new Vector2(stone.mapGridData.x, stone.mapGridData.y));
            // A 3 x 3 piece dropped over the top right corner keeps all its cells on the map.
            Assert.Equal(3, stone.SetWidth(3));
            Assert.Equal(3, stone.SetHeight(3));
            stone.transform.localPosition = new Vector3(10.9f, 12.9f, -1f);
            stone.RestrictPos();
            Assert.Equal(new Vector2(8, 10), new Vector2(stone.mapGridData.x, stone.mapGridData.y));
            Assert.Equal(new Vector3(9.5f, 11.5f, -1f), stone.transform.localPosition);
        }

        [Fact]
        public void ALevelSavedByTheEditorLoadsAndItsPresetProgramReachesTheTerminal()
        {
            LayLevel();
            WriteMove();
            SaveAs();

            // The game: the file as a level of its own (section 90, level 1), loaded by MapMgr as a level is loaded.
            TestSetup.ResetGame();
            Directory.CreateDirectory(m_PlayLevel + "/Level");
            File.Copy(OutputFile, m_PlayLevel + "/Level/map1.json");
            MapMgr.Singleton.section = PlaySection;
            MapMgr.Singleton.level = 1;
            MapMgr.Singleton.LoadMap();
            Client.Game.Role.Player booker = PlayerMgr.Singleton.primary;
            Assert.Equal(new Vector2(5, 4), new Vector2(booker.mapRectData.x, booker.mapRectData.y));
            Assert.Equal(DirectionType.Up, booker.direction);
            Assert.Contains(Stone, MapMgr.Singleton.mapGrids[3, 5].actors.Select(a => a.actorInfo.id));
            Npc spider = NpcMgr.Singleton.actors.Values.Single(npc => npc.actorInfo.id == Spider);
            Assert.Equal(new Vector2(7, 5), new Vector2(spider.mapRectData.x, spider.mapRectData.y));

            // The preset program (move 1) as the coding window hands it to the interpreter.
            CmdSerializeData preset = MapMgr.Singleton.mapData.commandInit.Single();
            var main = Expression.DeserializeObject<CodeFunc>(new CmdSerializeData { id = preset.id, fullName = typeof(CodeFunc).FullName, param = preset.param });
            Assert.NotNull(main);
            ErrorCode? result = null;
            var over = MessageBusManager.Subscribe<ErrorCode>("coding_game_over");
            over.OnMessageReceived += (key, code) => { if (result == null) result = code; };
            MapHelper.Restore();
            ExecutionMgr.Singleton.ClearCode();
            ExecutionMgr.Singleton.AddFunc(main);
            MapHelper.Prepare();
            ExecutionMgr.Singleton.Execute();
            for (int frame = 0; frame < 600 && result == null; frame++)
            {
                Engine.Step();
                ExecutionMgr.Singleton.UpdateExecute();
            }
            MessageBusManager.UnsubscribeFromAllKeys(over);
            Assert.Equal(ErrorCode.ArriveTarget, result);
            Assert.Equal(new Vector2(5, 5), new Vector2(booker.mapRectData.x, booker.mapRectData.y));
        }
    }
}
