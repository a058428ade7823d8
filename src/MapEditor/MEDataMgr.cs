/*
 * Holds the map editor's working state and turns map data into scene objects, menu actions and
 * saved JSON. A new map starts with Init, which builds the actor catalogue buckets and default map
 * data, followed by InitMap. Loading a file goes through LoadMap, which clears the scene, parses
 * the JSON into MapData, and rebuilds the background, the grid array and one MapElement per saved
 * entry. Each element is instantiated from its ActorInfo prefab and gets a reflection-built Actor,
 * which is registered with grid cells, NpcMgr or PlayerMgr, and GroupMgr; some elements also spawn
 * hidden attached children. The one MapData instance is shared with MapMgr and edited in place by
 * the Init-parameter and command helpers. File_SaveAs serializes it after checking that a terminal
 * point with a target exists.
 */
using Client;
using Client.Game;
using Client.Game.Code;
using Client.Game.Map;
using Client.Game.Role;
using Client.Game.Vision;
using Client.Resource;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static Client.ActorConfig;

namespace MapEditor
{
    /// <summary>
    /// The single shared instance is reached through TSingleton&lt;MEDataMgr&gt;.Singleton. Its
    /// constructor needs an active scene object named Canvas with a Canvas component, so the
    /// singleton must not be first touched before that scene is loaded.
    /// </summary>
    public class MEDataMgr : TSingleton<MEDataMgr>
    {
        #region 成员变量
        /// <summary>
        /// 文件创建模式，Create:新建生成；Load:打开载入
        /// </summary>
        private FileCreateModeEnum m_FileCreateMode;
        /// <summary>
        /// Counter behind Actor.id. CreateActor pre-increments it, so the first actor after a clear
        /// gets id 1, and ClearMap resets it to 0.
        /// </summary>
        private int m_ObjectId;
        /// <summary>
        /// Npcs whose obstacle flags include Target or TempTarget, filled by AddToTarget.
        /// </summary>
        private List<Npc> m_Targets;
        /// <summary>
        /// Every MapElement component created by CreateMapElement; CheckCodeMask scans it for the
        /// player element.
        /// </summary>
        private List<MapElement> m_Elements;
        /// <summary>
        /// 地图文件路径
        /// </summary>
        private string m_FilePath;
        /// <summary>
        /// The working map data, handed to MapMgr.Singleton.mapData as the same instance. It is
        /// null between ClearMap and the next load.
        /// </summary>
        private MapData m_MapData;
        /// <summary>
        /// Cells indexed [x, y], sized to the width and height of the map data at the time the grid
        /// is built.
        /// </summary>
        private MapGrid[,] m_MapGrids;
        /// <summary>
        /// Catalogue buckets keyed 1 to 10, filled by InitActorInfoDict from the actor id ranges.
        /// </summary>
        private Dictionary<int, List<ActorInfo>> m_ActorInfoDict;
        /// <summary>
        /// Scene object named MapContainer. It is the parent of the background and the source of
        /// the MapContainer component's prefab, materials and sprites.
        /// </summary>
        private GameObject m_MapContainer;
        private MECameraControl m_CameraControl;
        /// <summary>
        /// Canvas referencePixelsPerUnit, truncated to int when the singleton is built.
        /// </summary>
        private int m_PixelScale;
        #endregion

        #region Property
        /// <summary>
        /// Create after InitMap, Load after LoadMap.
        /// </summary>
        public FileCreateModeEnum FileCreateMode
        {
            get { return m_FileCreateMode; }
        }
        public string FilePath
        {
            get { return m_FilePath; }
        }
        /// <summary>
        /// Returns null after ClearMap until LoadMap or InitMapData assigns a new instance.
        /// </summary>
        public MapData mapData
        {
            get { return m_MapData; }
        }
        /// <summary>
        /// Null between ClearMap and the next InitMapGrid.
        /// </summary>
        public MapGrid[,] mapGrids
        {
            get { return m_MapGrids; }
        }
        public int PixelScale
        {
            get{ return m_PixelScale; }
        }
        #endregion

        #region 基础方法
        /// <summary>
        /// 构造函数
        /// </summary>
        MEDataMgr()
            : base()
        {
            m_ActorInfoDict = new Dictionary<int, List<ActorInfo>>();
            m_ObjectId = 0;
            m_Targets = new List<Npc>();
            m_Elements = new List<MapElement>();
            m_FilePath = string.Empty;
            m_MapData = new MapData();
            // GameObject.Find only returns an active object with that name; if none exists it
            // returns null and the next line throws.
            GameObject go = GameObject.Find("Canvas");
            m_PixelScale = (int)go.GetComponent<Canvas>().referencePixelsPerUnit;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Buckets are built first, then the default map data. InitActorInfoDict calls
            // Dictionary.Add for keys 1 to 10, so a second Init throws on the existing keys.
            InitActorInfoDict();
            InitMapData();
        }
        #endregion

        #region MapEditor
        /// <summary>
        /// 初始化地图
        /// </summary>
        public void InitMap()
        {
            // Starts a new map without clearing first. It relies on m_MapData already holding
            // values, as Init leaves it, because LoadMapBg and InitMapGrid read its background id
            // and size, and the camera is fitted to that width and height.
            m_FileCreateMode = FileCreateModeEnum.Create;
            LoadMapBg();
            InitMapGrid();
            InitCameraControl();
            InitComdingUI(false);
        }
        /// <summary>
        /// ActorInfo字典
        /// </summary>
        private void InitActorInfoDict()
        {
            // A key-sorted copy of the config table, so each bucket lists its infos in ascending
            // id order.
            var dictionary = TSingleton<ActorConfig>.Singleton.Table.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
            // Keys 1 through 10 inclusive, one per id range below.
            for (int i = 1; i < 11; i++)
            {
                m_ActorInfoDict.Add(i, new List<ActorInfo>());
            }
            foreach (KeyValuePair<int, ActorInfo> kv in dictionary)
            {
                int type = kv.Key;
                ActorInfo actorInfo = kv.Value;
                // Bounds are strict on both sides. Ids equal to a boundary (10000, 20000, 41000
                // and so on) and ids in gaps such as 40000 to 41000 or 47000 to 50000 land in no
                // bucket. Example: id 20500 goes to bucket 2, and id 43500 goes to bucket 6.
                if (type > 10000 && type < 20000)//Background
                {
                    m_ActorInfoDict[1].Add(actorInfo);
                }
                else if (type > 20000 && type < 30000)//Npc
                {
                    m_ActorInfoDict[2].Add(actorInfo);
                }
                else if (type > 30000 && type < 40000)//Trigger
                {
                    m_ActorInfoDict[3].Add(actorInfo);
                }
                else if (type > 41000 && type < 42000)//Obstacles
                {
                    m_ActorInfoDict[4].Add(actorInfo);
                }
                else if (type > 42000 && type < 43000)//StaticSurge
                {
                    m_ActorInfoDict[5].Add(actorInfo);
                }
                else if (type > 43000 && type < 44000)//Bullets
                {
                    m_ActorInfoDict[6].Add(actorInfo);
                }
                else if (type > 44000 && type < 45000)//SpecialProps
                {
                    m_ActorInfoDict[7].Add(actorInfo);
                }
                else if (type > 45000 && type < 46000)//VisualArt
                {
                    m_ActorInfoDict[8].Add(actorInfo);
                }
                else if (type > 46000 && type < 47000)//ActorRoute
                {
                    m_ActorInfoDict[9].Add(actorInfo);
                }
                else if (type > 50000 && type < 60000)//Actor
                {
                    m_ActorInfoDict[10].Add(actorInfo);
                }
            }
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitMapData()
        {
            // Defaults for a new map: an 11 by 13 grid with fixed background and audio ids.
            m_MapData.mapId = 1;
            m_MapData.version = 1;
            m_MapData.backgroud = 51000;
            m_MapData.audio = 10001;
            m_MapData.height = 13;
            m_MapData.width = 11;
            // Lists are only created when missing (default(List<T>) is null), so any entries
            // already present are kept.
            if (m_MapData.commands == default(List<TypeBaseData>))
            {
                m_MapData.commands = new List<TypeBaseData>();
            }
            if (m_MapData.commandInit == default(List<CmdSerializeData>))
            {
                m_MapData.commandInit = new List<CmdSerializeData>();
            }
            if (m_MapData.paramNpcInit == default(List<int>))
            {
                m_MapData.paramNpcInit = new List<int>();
            }
            if (m_MapData.paramPlayerInit == default(List<int>))
            {
                m_MapData.paramPlayerInit = new List<int>();
            }
            if (m_MapData.objects == default(List<MapGridData>))
            {
                m_MapData.objects = new List<MapGridData>();
            }
            if (m_MapData.objectExs == default(List<MapGridDataEx>))
            {
                m_MapData.objectExs = new List<MapGridDataEx>();
            }
            // The instance is shared with MapMgr, so code reading MapMgr sees the same object the
            // editor edits.
            MapMgr.Singleton.mapData = m_MapData;
        }
        /// <summary>
        /// 加载地图背景
        /// </summary>
        private void LoadMapBg()
        {
            // Looked up again on every call, because ClearMap drops the reference.
            m_MapContainer = GameObject.Find("MapContainer");
            ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.backgroud);
            if (info == null)
            {
                LogManager.LogError("background info is null. id=" + m_MapData.backgroud);
                return;
            }
            GameObject prefab = RPrefab.Singleton.Load(info.resLink);
            if (prefab == null)
            {
                LogManager.LogError("background prefab is not found. path=" + info.resLink);
                return;
            }
            // Instantiated under the container, so the child sweep in ClearMap destroys it.
            prefab = RPrefab.Singleton.Instantiate(prefab, m_MapContainer.transform);
            SpriteRenderer sr = prefab.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // The sprite is tiled to exactly width by height units and centred. For the
                // default 11 by 13 map the position is (5.5, 6.5), so the sprite spans 0 to 11 and
                // 0 to 13 in the container's local space.
                sr.drawMode = SpriteDrawMode.Tiled;
                sr.size = new Vector2(m_MapData.width, m_MapData.height);
                sr.transform.localPosition = new Vector3(m_MapData.width / 2f, m_MapData.height / 2f);
            }
        }
        /// <summary>
        /// 初始化格子
        /// </summary>
        private void InitMapGrid()
        {
            if (m_MapData == null)
            {
                return;
            }
            // The first dimension is width and the second is height; SubscriptInvalid relies on
            // the same order through GetLength(0) and GetLength(1).
            m_MapGrids = new MapGrid[m_MapData.width, m_MapData.height];
            for (int x = 0; x < m_MapGrids.GetLength(0); x++)
            {
                for (int y = 0; y < m_MapGrids.GetLength(1); y++)
                {
                    m_MapGrids[x, y] = new MapGrid();
                    // Each cell stores its own coordinates.
                    m_MapGrids[x,y].MapPointData = new MapPointData(x,y);
                }
            }
        }
        /// <summary>
        /// 初始化摄像机
        /// </summary>
        private void InitCameraControl()
        {
            // An existing MECameraControl component on the main camera is reused, so repeated
            // InitMap or LoadMap calls do not stack components even though ClearMap only drops the
            // reference.
            m_CameraControl = Camera.main.gameObject.GetComponent<MECameraControl>();
            if (m_CameraControl == null)
            {
                m_CameraControl = Camera.main.gameObject.AddComponent<MECameraControl>();
            }
            Vector2 mapSize = new Vector2(TSingleton<MEDataMgr>.Singleton.mapData.width, TSingleton<MEDataMgr>.Singleton.mapData.height);
            m_CameraControl.InitCamera(mapSize);
        }
        /// <summary>
        /// 加载地图
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void LoadMap(string filePath)
        {
            // The mode is set before ClearMap, which does not touch it.
            m_FileCreateMode = FileCreateModeEnum.Load;
            // Clearing sets m_MapData to null, so LoadMapData builds a fresh MapData instead of
            // parsing into the old one.
            ClearMap();
            LoadMapData(filePath);
            // An empty or unparsable file leaves m_MapData null; the editor then continues with
            // default data instead of stopping.
            if (m_MapData == null)
            {
                m_MapData = new MapData();
                InitMapData();
            }
            LoadMapBg();
            InitMapGrid();
            // Objects are created after the grid exists, because registering actors writes into
            // grid cells and the bounds checks read the grid size.
            LoadMapObjects();
            InitCameraControl();
            InitComdingUI(false);
        }
        /// <summary>
        /// 清空地图
        /// </summary>
        public void ClearMap()
        {
            // The runtime managers are emptied too, because loaded Npcs and Players were
            // registered there.
            PlayerMgr.Singleton.Clear();
            NpcMgr.Singleton.Clear();
            m_ObjectId = 0;
            m_Targets.Clear();
            m_Elements.Clear();
            m_FilePath = string.Empty;
            // m_MapData stays null from here until LoadMap or InitMapData assigns it, so members
            // that read it need a map to be present.
            m_MapData = null;
            if (m_MapGrids != null)
            {
                for (int x = 0; x < m_MapGrids.GetLength(0); x++)
                {
                    for (int y = 0; y < m_MapGrids.GetLength(1); y++)
                    {
                        // Cells are cleared one by one before the array is released.
                        m_MapGrids[x, y].Clear();
                    }
                }
                m_MapGrids = null;
            }
            if (m_MapContainer != null)
            {
                // Object.Destroy is deferred to the end of the frame, so destroying children while
                // iterating the transform does not cut the loop short.
                foreach (Transform child in m_MapContainer.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }
                m_MapContainer = null;
            }
            m_CameraControl = null;
            MapMgr.Singleton.mapData = null;
            // The coding window is cleared as well; InitComdingUI refills it from the new map
            // data.
            MEWindowHelper.Instance.codingWindow.Clear();
        }
        /// <summary>
        /// 从数据中加载地图
        /// </summary>
        private void LoadMapData(string filePath)
        {
            string jsonStr = FileUtils.ReadAllText(filePath);
            Debug.Log("Load >>>" + jsonStr);
            // On an empty file or a parse failure this returns early with m_MapData still null,
            // and LoadMap then falls back to the default map data.
            if (string.IsNullOrEmpty(jsonStr))
            {
                LogManager.LogError("MapLoader.LoadMap err! map data json is not found!");
                return;
            }
            JsonData obj = LitJson.JsonMapper.ToObject(jsonStr);
            if (obj == null)
            {
                LogManager.LogError("MapLoader.LoadMap err! map data to json err!");
                return;
            }
            if (m_MapData == null)
            {
                m_MapData = new MapData();
            }
            // Parse fills the instance from the JSON tree, and the result is then shared with
            // MapMgr, the same way as the default data.
            m_MapData.Parse(obj);
            MapMgr.Singleton.mapData = m_MapData;
        }
        /// <summary>
        /// 加载地图物体
        /// </summary>
        public void LoadMapObjects()
        {
            // Count is captured once. AddTileNpc appends extra tile entries to objects during this
            // loop, and those entries are not visited again. Each saved entry goes through
            // CreateMapElement with its own grid data, so it is created in Load mode and is not
            // added to objects a second time.
            for (int i = 0, count = m_MapData.objects.Count; i < count; i++)
            {
                var actorInfo = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.objects[i].objectId);
                CreateMapElement(actorInfo, m_MapData.objects[i]);
            }
            // Extended entries are created after the plain ones; here Count is re-read on each
            // pass.
            for (int i = 0; i < m_MapData.objectExs.Count; i++)
            {
                var actorInfoEx = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.objectExs[i].objectId);
                CreateMapElement(actorInfoEx, m_MapData.objectExs[i]);
            }
        }
        /// <summary>
        /// 加载地图数据
        /// </summary>
        /// <param name="actor">Actor数据</param>
        /// <param name="gameObject">物体</param>
        private void LoadMapObject(Actor actor, GameObject gameObject, ActorType type)
        {
            Debug.Log("LoadMapObject >>>>" + type);
            // Normal actors occupy grid cells, and Npc and Player actors go to their managers.
            // Every actor is then added to GroupMgr, even when the branch above returned early on
            // a failed bounds check.
            if (type == ActorType.Normal)
            {
                AddActorToGrid(actor);
            }
            else if (type == ActorType.Npc)
            {
                AddActorToNpc(gameObject, actor);
            }
            else if (type == ActorType.Player)
            {
                AddActorToPlayer(gameObject, actor);
            }
            GroupMgr.Singleton.Add(actor);
        }
        /// <summary>
        /// 添加Actor到Grid中
        /// </summary>
        /// <param name="actor">Actor数据</param>
        private void AddActorToGrid(Actor actor)
        {
            var mapData = actor.mapRectData;
            if (SubscriptInvalid(mapData))
            {
                return;
            }
            // Adds the actor to every covered cell; for example, x 2, y 3, width 2, height 1
            // covers (2,3) and (3,3). Init runs only when the rectangle fits inside the grid.
            for (int i = mapData.x; i < (mapData.x + mapData.width); i++)
            {
                for (int j = mapData.y; j < (mapData.y + mapData.height); j++)
                {
                    m_MapGrids[i, j].AddActor(actor);
                }
            }
            actor.Init();
        }
        /// <summary>
        /// 添加Npc Tile
        /// </summary>
        /// <param name="npc"></param>
        private void AddTileNpc(Npc npc)
        {
            // The original footprint is copied before the grid data is shrunk to 1 by 1, because
            // the loop below still needs the full range.
            MapRectData range = npc.mapRectData.Copy();
            npc.mapGridData.width = 1;
            npc.mapGridData.height = 1;
            npc.Restore();
            SpriteRenderer sr = npc.gameObject.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // The sprite is resized to the actor's rectangle as it stands after Restore.
                sr.size = npc.mapRectData.ToSize();
            }
            // Every other cell of the original footprint gets its own saved entry. A 3 by 2 tile
            // at (1,1) yields five more, at (2,1), (3,1), (1,2), (2,2) and (3,2); the origin is
            // skipped because the npc itself stays there.
            for (int i = range.x; i < (range.x + range.width); i++)
            {
                for (int j = range.y; j < (range.y + range.height); j++)
                {
                    if (i == range.x && j == range.y)
                    {
                        continue;
                    }
                    MapGridData data = new MapGridData();
                    // The copy starts from the npc's shrunk grid data and is then moved to cell
                    // (i, j).
                    data.CopyTo(npc.mapGridData);
                    data.CopyTo(i, j);
                    CreateActor(data, npc.actorInfo);
                    ActorInfo info = new ActorInfo(npc.actorInfo);
                    info.isTile = false;
                    // Passing grid data makes this a Load-mode element, which is not added to
                    // objects automatically, so the entry is added explicitly on the next line to
                    // be saved.
                    CreateMapElement(npc.actorInfo, data);
                    m_MapData.objects.Add(data);
                }
            }
        }
        /// <summary>
        /// 添加Actor到Npc中
        /// </summary>
        /// <param name="gameObject">Actor物体</param>
        /// <param name="actor">Actor数据</param>
        private void AddActorToNpc(GameObject gameObject, Actor actor)
        {
            var mapData = actor.mapRectData;
            if (SubscriptInvalid(mapData))
            {
                return;
            }
            // Bounds are checked before the cast, so an out-of-range actor is never registered or
            // initialised.
            Npc npc = actor as Npc;
            if (npc == null)
            {
                LogManager.LogError("AddActorToNpc error! npc is null!");
                return;
            }
            // The scene object is attached before registration and before tiling, because tiling
            // reads npc.gameObject.
            npc.gameObject = gameObject;
            NpcMgr.Singleton.AddActor(npc);
            // Tiling runs before Init, so the npc is initialised with its shrunk 1 by 1 grid data.
            if (actor.actorInfo.isTile)
            {
                AddTileNpc(npc);
            }
            actor.Init();
            AddToTarget(npc);
        }
        /// <summary>
        /// 添加Target
        /// </summary>
        /// <param name="npc">Npc数据</param>
        private void AddToTarget(Npc npc)
        {
            if (npc == null)
            {
                return;
            }
            // Either flag is enough for the npc to be collected as a target.
            if (Actor.HasType(npc.obstaclesType, ObstaclesType.Target) ||
                Actor.HasType(npc.obstaclesType, ObstaclesType.TempTarget))
            {
                m_Targets.Add(npc);
            }
        }
        /// <summary>
        /// 添加Actor到Player中
        /// </summary>
        /// <param name="gameObject">Actor物体</param>
        /// <param name="actor">Actor数据</param>
        private void AddActorToPlayer(GameObject gameObject, Actor actor)
        {
            var mapData = actor.mapRectData;
            if (SubscriptInvalid(mapData))
            {
                return;
            }
            Player player = actor as Player;
            if (player == null)
            {
                LogManager.LogError("AddActorToNpc error! npc is null!");
                return;
            }
            // The player gets its VisionPlayer from the instantiated object before it is
            // registered and initialised.
            player.iPlayer = gameObject.GetComponent<VisionPlayer>();
            PlayerMgr.Singleton.AddActor(player);
            actor.Init();
        }
        /// <summary>
        /// 实例化地图物体
        /// </summary>
        /// <param name="mapGridData">地图格子数据</param>
        /// <param name="info">ActorInfo</param>
        /// <returns></returns>
        private GameObject InstantiateMapObject(MapGridData mapGridData, ActorInfo info)
        {
            // Checks run in order: null data, out-of-range rectangle, missing info. Each one logs
            // and returns null, and the caller then creates no element.
            if (mapGridData == null)
            {
                LogManager.LogError("InstantiateMapObject err! map grid data is null!");
                return null;
            }
            if (SubscriptInvalid(mapGridData))
            {
                LogManager.LogError("InstantiateMapObject err! mapGridData subscript invalid! grid=" + mapGridData);
                return null;
            }
            if (info == null)
            {
                LogManager.LogError("InstantiateMapObject err! ActorInfo is null!");
                return null;
            }
            var prefab = RPrefab.Singleton.Load(info.resLink);
            GameObject cellObj = GameObject.Instantiate(prefab);
            if (cellObj == null)
            {
                LogManager.LogError("InstantiateMapObject err! cellObj is null! gridData=" + mapGridData);
                return null;
            }
            // Every element gets a child named friendId, built from the container's
            // friendIdPrefab, placed at local z -2 and scaled to zero, so it is invisible until
            // its scale is changed.
            GameObject friendId = GameObject.Instantiate(TSingleton<MEDataMgr>.Singleton.m_MapContainer.GetComponent<MapContainer>().friendIdPrefab);
            friendId.transform.SetParent(cellObj.transform);
            friendId.transform.localPosition = new Vector3(0,0,-2);
            friendId.transform.localScale = Vector3.zero;
            friendId.name = "friendId";
            return cellObj;
        }
        /// <summary>
        /// Subscript是否有无效的
        /// </summary>
        /// <param name="mapGrids"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool SubscriptInvalid(MapGrid[,] mapGrids, int x, int y)
        {
            // Single-cell test against the array's own dimensions; x must be below GetLength(0),
            // which is the width.
            return x < 0 || y < 0 || x >= mapGrids.GetLength(0) || y >= mapGrids.GetLength(1);
        }
        /// <summary>
        /// Subscript是否有无效的
        /// </summary>
        /// <param name="mapRectData"></param>
        /// <returns></returns>
        public bool SubscriptInvalid(MapRectData mapRectData)
        {
            // The whole rectangle must fit. On a width-11 map, x 10 with width 1 gives 11, which
            // is not above 11, so it is valid; width 2 gives 12 and is rejected. It reads the
            // mapGrids property, so the grid must already be built.
            return mapRectData.x < 0 || mapRectData.y < 0 ||
                mapRectData.x + mapRectData.width > mapGrids.GetLength(0) ||
                mapRectData.y + mapRectData.height > mapGrids.GetLength(1);
        }
        /// <summary>
        /// 创建Actor
        /// </summary>
        private Actor CreateActor(MapGridData mapGridData, ActorInfo info)
        {
            if (SubscriptInvalid(mapGridData))
            {
                LogManager.LogError("CreateActor err! mapGridData subscript invalid! grid=" + mapGridData);
                return null;
            }
            if (info == null)
            {
                LogManager.LogError("CreateActor err! ActorInfo is null! gridData =" + mapGridData);
                return null;
            }
            // Actor
            Assembly asm = Assembly.GetExecutingAssembly();
            // An empty class name means the element has no Actor; CreateMapElement still creates
            // its MapElement.
            if (info.className == string.Empty)
            {
                return null;
            }
            // The type is looked up by name in the executing assembly. An unknown name yields
            // null, and a type that is not an Actor fails at the cast below.
            object objAction = asm.CreateInstance(info.className);
            if (objAction == null)
            {
                return null;
            }
            Actor actor = (Actor)objAction;
            // mapRectData takes the result of Copy, while mapGridData keeps the very entry stored
            // in the map data.
            actor.mapRectData = mapGridData.Copy();
            // A direct of 0 or less keeps the actor's default direction.
            if (mapGridData.direct > 0)
            {
                actor.direction = (DirectionType)mapGridData.direct;
            }
            actor.isObstacle = info.isObstacle;
            actor.actorInfo = info;
            actor.mapGridData = mapGridData;
            // Ids are assigned in creation order, starting at 1 after a clear.
            actor.id = ++m_ObjectId;
            return actor;
        }
        /// <summary>
        /// 创建物体
        /// </summary>
        /// <param name="info">菜单项信息</param>
        /// <param name="mapGridData">地图格子数据</param>
        public void CreateMapElement(ActorInfo info, MapGridData gridData = null, GameObject attachedParent = null)
        {
            ElementCreateMode mode;
            // No grid data means a menu click. A new entry is placed at cell (5,5) with z -1 and
            // direction 1, and is added to objects at once so it is saved. When grid data is
            // passed, the element comes from a file or a parent element, and nothing is added
            // here.
            if (gridData == null)
            {
                mode = ElementCreateMode.Click;
                gridData = new MapGridData();
                gridData.objectId = info.id;
                gridData.direct = 1;
                gridData.x = 5;
                gridData.y = 5;
                gridData.z = -1;
                m_MapData.objects.Add(gridData);
            }
            else
            {
                mode = ElementCreateMode.Load;
            }
            // These depth overrides apply in both modes and replace any z that was loaded.
            if (info.id == 10001)//地图背景，Z最小
            {
                gridData.z = -3;
            }
            else if (info.id == MEConfig.ID_MASHROOM)
            {
                gridData.z = -3;
            }
            else if (info.id == MEConfig.ID_BIRD)
            {
                gridData.z = -4;
            }
            // The size is forced before instantiation so the bounds check sees 3 by 3. At the
            // default (5,5) on an 11 by 13 map the rectangle ends at 8, inside the grid.
            if (info.id == MEConfig.ID_SNOWMONSTER_RAND_BIG)//大雪怪宽高默认为3
            {
                gridData.width = 3;
                gridData.height = 3;
            }
            // A new terminal point targets the player. CheckTerminalPoint refuses to save while
            // the target is -1.
            if(info.id == MEConfig.ID_TERMINAL_POINT && mode == ElementCreateMode.Click)
            {
                gridData.target = PlayerMgr.PRIMARY_ID;
            }
            // 实例化
            GameObject go = InstantiateMapObject(gridData, info);
            // A clicked entry that could not be instantiated is taken back out of objects, so it
            // is not saved; a loaded entry stays in the data.
            if (go == null)
            {
                if (mode == ElementCreateMode.Click)
                {
                    m_MapData.objects.Remove(gridData);
                }
                return;
            }
            // 创建Actor （Actor数据类）
            Actor actor = CreateActor(gridData, info);
            // Elements without an Actor (empty or unknown class name) still get a MapElement
            // below.
            if (actor != null)
            {
                // 加载Actor数据（将Actor添加到Mgr）
                LoadMapObject(actor, go, (ActorType)info.type);
            }
            // 创建MapElement
            MapElement mapElement = go.AddComponent<MapElement>();
            mapElement.Init(gridData, info, m_MapContainer.transform,
                m_MapContainer.GetComponent<MapContainer>().outlineMaterials,
                m_MapContainer.GetComponent<MapContainer>().triggerSprite,
                m_MapContainer.GetComponent<MapContainer>().routeSprite,
                mode);
            // Every element is tracked, and the code mask is refreshed each time, because this
            // element may be the player.
            m_Elements.Add(mapElement);
            CheckCodeMask();
            // 特殊Element处理
            if (info.id == MEConfig.ID_PENGUIN)
            {
                // The penguin's target is set to the snowball id. A snowball entry copied from its
                // grid data is then created as an attached child, with friend and target set to
                // -1.
                gridData.target = MEConfig.ID_SNOW_BALL;
                ActorInfo ballInfo = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(MEConfig.ID_SNOW_BALL);
                MapGridData ballData = new MapGridData();
                ballData.CopyTo(gridData);
                ballData.objectId = ballInfo.id;
                ballData.friend = -1;
                ballData.target = -1;
                CreateMapElement(ballInfo, ballData, go);
            }
            else if (info.id == MEConfig.ID_DECK_BUILDER)
            {
                // One attached child is created per id in MEConfig.ID_DECK_LIST, each copied from
                // the builder's grid data.
                foreach (int single in MEConfig.ID_DECK_LIST)
                {
                    ActorInfo deckInfo = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(single);
                    MapGridData deckData = new MapGridData();
                    deckData.CopyTo(gridData);
                    deckData.objectId = deckInfo.id;
                    deckData.friend = -1;
                    deckData.target = -1;
                    CreateMapElement(deckInfo, deckData, go);
                }
            }
            // 有附加物体需隐藏
            if (attachedParent != null)
            {
                // Attached children are marked with FRIEND_DELETE_ATTACHED; OptimizeMapData drops
                // entries with that value from the saved lists.
                gridData.friend = MEConfig.FRIEND_DELETE_ATTACHED;
                if (info.id == MEConfig.ID_SNOW_BALL)//小雪球加入Init列表中
                {
                    // The id is added to paramNpcInit at most once, however many parents create
                    // it.
                    if (!m_MapData.paramNpcInit.Contains(info.id))
                    {
                        m_MapData.paramNpcInit.Add(info.id);
                    }
                }
                else if (MEConfig.ID_DECK_LIST.Contains(info.id))//卡槽默认加入，防止右侧svg出异常
                {
                    if (!m_MapData.paramNpcInit.Contains(info.id))
                    {
                        m_MapData.paramNpcInit.Add(info.id);
                    }
                }
                // The child is parented to the element that created it, given zero scale and
                // deactivated, so it stays hidden in the editor.
                go.transform.SetParent(attachedParent.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.zero;
                go.SetActive(false);
            }
        }
        /// <summary>
        /// 删除地图物体
        /// </summary>
        /// <param name="mapElement"></param>
        public void DeleteMapElement(MapElement mapElement)
        {
            if (mapElement == null)
            {
                Debug.LogError("该MapElement = null");
                return;
            }
            // The element is removed from m_Elements before the mask check, so deleting the player
            // shows the code mask again.
            m_Elements.Remove(mapElement);
            mapElement.Delete();
            CheckCodeMask();
        }
        /// <summary>
        /// 移除GridData
        /// </summary>
        /// <param name="gridData"></param>
        public void RemoveGridData(MapGridData gridData)
        {
            // Plain entries are searched first. Only when the entry is absent there is it tried as
            // a MapGridDataEx; plain data that is not an Ex casts to null, and the second search
            // then finds nothing to remove.
            List<MapGridData> grids = m_MapData.objects;
            if (grids.Contains(gridData))
            {
                grids.Remove(gridData);
                return;
            }
            List<MapGridDataEx> gridsEx = m_MapData.objectExs;
            MapGridDataEx gridEx = gridData as MapGridDataEx;
            if (gridsEx.Contains(gridEx))
            {
                gridsEx.Remove(gridEx);
            }
        }
        #endregion

        #region 菜单接口
        /// <summary>
        /// 文件-另存为
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void File_SaveAs(string filePath)
        {
            // Saving is refused, with a message, when there is no terminal point or the terminal
            // point has no target.
            if (!CheckTerminalPoint())
            {
                return;
            }
            TSingleton<MEDataMgr>.Singleton.mapData.commandInit = null;
            // The coding window's current state is cloned into commandInit, so the file holds the
            // commands as they are shown.
            TSingleton<MEDataMgr>.Singleton.mapData.commandInit = MEUtil.Clone(MEWindowHelper.Instance.codingWindow.Serialize());
            // Attached children are stripped before serialization; the removal acts on m_MapData
            // itself.
            OptimizeMapData();
            string mapData = JsonMapper.ToJson(m_MapData);
            Debug.Log("ExportJson >>>" + mapData);
            // FileMode.Create truncates an existing file. The stream is opened before the try
            // block, so a failure to open it is not caught here. The finally block closes the
            // stream after any write attempt.
            FileStream fs = new FileStream(filePath, FileMode.Create);
            byte[] bytes = Encoding.UTF8.GetBytes(mapData);
            try
            {
                fs.Write(bytes, 0, bytes.Length);
                fs.Flush();
                // The path, the filename message and the success box are only updated after a
                // successful write. The Unity .meta file beside the map is deleted so the asset is
                // not tracked.
                m_FilePath = filePath;
                string[] filePathArr = filePath.Split('/');
                // The name is the text after the last '/'; for a path ending in /OutPut/a.Json it
                // is a.Json.
                string fileName = filePathArr[filePathArr.Length - 1];
                AddMessage<string>("me_show_filename_main", fileName);
                TSingleton<MEUIController>.Singleton.ShowMsgBox(MEConfig.MSG_SAVE_SUCCESS);
                File.Delete(m_FilePath + ".meta");
            }
            catch (Exception ex)
            {
                // Write errors are shown in a message box instead of propagating, and m_FilePath
                // then keeps its previous value.
                TSingleton<MEUIController>.Singleton.ShowMsgBox(ex.Message);
            }
            finally
            {
                fs.Close();
            }
        }
        /// <summary>
        /// 文件-保存
        /// </summary>
        public void File_Save()
        {
            // The terminal check also runs here, so the save-as dialog is not offered for a map
            // that could not be saved.
            if(!CheckTerminalPoint())
            {
                return;
            }
            // After a successful save or an import the path is set and the file is rewritten;
            // otherwise the save-as dialog opens.
            if (m_FilePath != string.Empty)
            {
                File_SaveAs(m_FilePath);
                return;
            }
            // 显示另存为对话框
            TSingleton<MEUIController>.Singleton.ShowSaveFile();
        }
        /// <summary>
        /// 文件-导入
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void File_Import(string filePath)
        {
            // LoadMap calls ClearMap, which empties m_FilePath, so the path must be set after
            // loading. The success box is shown even when the file was empty or unparsable and
            // default data was used.
            LoadMap(filePath);
            m_FilePath = filePath;
            string[] filePathArr = filePath.Split('/');
            string fileName = filePathArr[filePathArr.Length - 1];
            AddMessage<string>("me_show_filename_main", fileName);
            TSingleton<MEUIController>.Singleton.ShowMsgBox(MEConfig.MSG_IMPORT_SUCCESS);
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        public List<string> GetFileList()
        {
            List<string> fileList = new List<string>();
            // Files are searched under Application.dataPath, including all subfolders.
            string outputDir = Application.dataPath + "/_MapEditor/OutPut/";
            if (Directory.Exists(outputDir))
            {
                DirectoryInfo dir = new DirectoryInfo(outputDir);
                FileInfo[] dirInfos = dir.GetFiles("*.Json", SearchOption.AllDirectories);
                for (int i = 0; i < dirInfos.Length; i++)
                {
                    // Only file names are kept, so files with the same name in different
                    // subfolders appear twice and their folders are lost.
                    fileList.Add(dirInfos[i].Name);
                }
            }
            return fileList;
        }
        /// <summary>
        /// 获取文件数据列表
        /// </summary>
        public List<FileData> GetFileDataList()
        {
            List<FileData> fileDataList = new List<FileData>();
            List<string> fileList = GetFileList();
            for (int i = 0; i < fileList.Count; i++)
            {
                // Each entry starts with its flag set to false.
                FileData data = new FileData(false, fileList[i]);
                fileDataList.Add(data);
            }
            return fileDataList;
        }
        /// <summary>
        /// 是否已为含有此文件
        /// </summary>
        /// <param name="fileName"></param>
        private bool IsContainFile(string fileName)
        {
            List<string> fileList = GetFileList();
            return fileList.Contains(fileName);
        }
        #endregion
        #region 数据优化
        /// <summary>
        /// 优化地图数据
        /// </summary>
        private void OptimizeMapData()
        {
            if(m_MapData != null)
            {
                // Both loops run backwards, so removing the current index never skips the next
                // entry.
                for (int i = m_MapData.objects.Count - 1; i >= 0; i--)
                {
                    MapGridData gridData = m_MapData.objects[i];
                    if (gridData.friend == MEConfig.FRIEND_DELETE_ATTACHED)
                    {
                        m_MapData.objects.Remove(gridData);
                    }
                }
                for (int i = m_MapData.objectExs.Count - 1; i >= 0; i--)
                {
                    MapGridDataEx gridData = m_MapData.objectExs[i];
                    if (gridData.friend == MEConfig.FRIEND_DELETE_ATTACHED)
                    {
                        m_MapData.objectExs.Remove(gridData);
                    }
                }
            }
        }
        #endregion
        #region Init参数操作
        /// <summary>
        /// 添加npcId的Init参数
        /// </summary>
        /// <param name="npcId"></param>
        public void AddNpcInitParam(int npcId)
        {
            // paramNpcInit is kept free of duplicates: adding an existing id and removing a
            // missing one both do nothing.
            List<int> paramNpcInit = m_MapData.paramNpcInit;
            if (paramNpcInit.Contains(npcId))
            {
                return;
            }
            paramNpcInit.Add(npcId);
        }
        /// <summary>
        /// 移除npcId的Init参数
        /// </summary>
        /// <param name="npcId"></param>
        public void RemoveNpcInitParam(int npcId)
        {
            List<int> paramNpcInit = m_MapData.paramNpcInit;
            if(!paramNpcInit.Contains(npcId))
            {
                return;
            }
            paramNpcInit.Remove(npcId);
        }
        /// <summary>
        /// 是否含有NpcInit参数
        /// </summary>
        /// <param name="npcId"></param>
        /// <returns></returns>
        public bool IsContainNpcInitParm(int npcId)
        {
            return m_MapData.paramNpcInit.Contains(npcId);
        }
        /// <summary>
        /// 添加playerId的Init参数
        /// </summary>
        /// <param name="playerId"></param>
        public void AddPlayerInitParam(int playerId)
        {
            // paramPlayerInit follows the same rule: no duplicates, and removing a missing id does
            // nothing.
            List<int> paramPlayerInit = m_MapData.paramPlayerInit;
            if (paramPlayerInit.Contains(playerId))
            {
                return;
            }
            paramPlayerInit.Add(playerId);
        }
        /// <summary>
        /// 移除playerId的Init参数
        /// </summary>
        /// <param name="playerId"></param>
        public void RemovePlayerInitParam(int playerId)
        {
            List<int> paramPlayerInit = m_MapData.paramPlayerInit;
            if (!paramPlayerInit.Contains(playerId))
            {
                return;
            }
            paramPlayerInit.Remove(playerId);
        }
        /// <summary>
        /// 是否含有PlayerInit参数
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns></returns>
        public bool IsContainPlayerInitParm(int playerId)
        {
            return m_MapData.paramPlayerInit.Contains(playerId);
        }

        /// <summary>
        /// Cmd初始化对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cmdId"></param>
        public void AddCmdInitParam(int type, int cmdId)
        {
            // TryGetCTIData with isAdd true creates a group for this type when none is found, so
            // data is never null when the id is added. Each cmdId appears at most once per group.
            CmdTypeInitData data = null;
            TryGetCTIData(type, ref data, true);
            if (data != null && data.cmdList.Contains(cmdId))
            {
                return;
            }
            data.cmdList.Add(cmdId);
        }
        public void RemoveCmdInitParam(int type, int cmdId)
        {
            CmdTypeInitData data = null;
            // No group is created on removal.
            TryGetCTIData(type, ref data, false);
            if (data == null || (data != null && !data.cmdList.Contains(cmdId)))
            {
                // Even when this type does not list the id, the id is still removed from the other
                // groups.
                FixCmdTypeError(cmdId);
                return;
            }
            data.cmdList.Remove(cmdId);
            // An emptied group is removed from commands, so no empty type group is saved.
            if (data.cmdList.Count == 0)
            {
                m_MapData.commands.Remove(data);
                data = null;
            }
            FixCmdTypeError(cmdId);
        }
        private void FixCmdTypeError(int cmdId)
        {
            // Walks commands backwards because groups may be removed. Entries of type 3 (the
            // variable group used by AddCmdVar) and type 6 are skipped. Every other
            // CmdTypeInitData loses cmdId and is dropped if that leaves it empty, so after
            // RemoveCmdInitParam the id is absent from all such groups.
            for (int i = m_MapData.commands.Count - 1; i >= 0; i--)
            {
                TypeBaseData baseData = m_MapData.commands[i];
                if (baseData.type == 3 || baseData.type == 6)
                {
                    continue;
                }
                CmdTypeInitData data = baseData as CmdTypeInitData;
                if (data != null && data.cmdList.Contains(cmdId))
                {
                    data.cmdList.Remove(cmdId);
                    if (data.cmdList.Count == 0)
                    {
                        m_MapData.commands.Remove(data);
                        data = null;
                    }
                }

            }
        }
        /// <summary>
        /// 是否含有CmdInit参数
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        public bool IsContainCmdInitParm(int type,int cmdId)
        {
            CmdTypeInitData data = null;
            TryGetCTIData(type, ref data, false);

            // True only when a group of this exact type exists and lists the id.
            return data != null && data.cmdList.Contains(cmdId);
        }
        /// <summary>
        /// 尝试获取CTIData
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="isAdd"></param>
        private void TryGetCTIData(int type, ref CmdTypeInitData data, bool isAdd = false)
        {
            // The whole list is scanned, so when several entries share the type the last one wins.
            // An entry of that type that is not a CmdTypeInitData gives null, and with isAdd a
            // second entry of the same type is then appended.
            foreach (TypeBaseData single in m_MapData.commands)
            {
                if (single.type == type)
                {
                    data = single as CmdTypeInitData;
                }
            }
            if (isAdd && data == null)
            {
                data = new CmdTypeInitData(type);
                m_MapData.commands.Add(data);
            }
        }
        /// <summary>
        /// 添加变量
        /// </summary>
        /// <param name="varname"></param>
        /// <returns></returns>
        public bool AddCmdVar(string varname)
        {
            CmdVariateInitData data = null;
            // Variables are stored as names in the command group of type 3. Returns false for a
            // name already present and true after adding a new one.
            TryGetCVIData(3, ref data, true);
            if (data != null && data.cmdList.Contains(varname))
            {
                return false;
            }
            data.cmdList.Add(varname);
            return true;
        }
        /// <summary>
        /// 移除变量
        /// </summary>
        /// <param name="varname"></param>
        public bool RemoveCmdVar(string varname)
        {
            CmdVariateInitData data = null;
            TryGetCVIData(3, ref data, false);
            // Returns false when the group or the name is missing. A group emptied by the removal
            // is taken out of commands.
            if (data == null || (data != null && !data.cmdList.Contains(varname)))
            {
                return false;
            }
            data.cmdList.Remove(varname);
            if (data.cmdList.Count == 0)
            {
                m_MapData.commands.Remove(data);
                data = null;
            }
            return true;
        }
        /// <summary>
        /// 是否含有变量
        /// </summary>
        /// <param name="varname"></param>
        /// <returns></returns>
        public bool IsContainCmdVar(string varname)
        {
            CmdVariateInitData data = null;
            TryGetCVIData(3, ref data, false);
            return data != null && data.cmdList.Contains(varname);
        }
        /// <summary>
        /// 尝试获取data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isAdd"></param>
        private void TryGetCVIData(int type, ref CmdVariateInitData data, bool isAdd = false)
        {
            // Same scan as TryGetCTIData: the last entry of the type wins, and with isAdd a
            // missing group is created and appended.
            foreach (TypeBaseData single in m_MapData.commands)
            {
                if (single.type == type)
                {
                    data = single as CmdVariateInitData;
                }
            }
            if (isAdd && data == null)
            {
                data = new CmdVariateInitData(type);
                m_MapData.commands.Add(data);
            }
        }
        /// <summary>
        /// 获取变量列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetVarList()
        {
            CmdVariateInitData data = null;
            // Creates the type 3 group when absent and returns its list itself, so changes made by
            // the caller go straight into the map data. An empty group created here is removed by
            // CheckVarList on the next InitComdingUI.
            TryGetCVIData(3, ref data, true);
            return data.cmdList;   
        }
        /// <summary>
        /// 检查变量列表
        /// </summary>
        private void CheckVarList()
        {
            CmdVariateInitData data = null;
            TryGetCVIData(3, ref data, false);
            // Only an existing, empty list causes removal; a group whose list is null is left in
            // place.
            if (data != null && data.cmdList != default(List<string>) && data.cmdList.Count == 0)
            {
                m_MapData.commands.Remove(data);
                data = null;
            }
        }
        #endregion
        #region 公共

        /// <summary>
        /// 获取Npc列表
        /// </summary>
        /// <returns></returns>
        public List<ActorInfo> CurTargets(int exceptId)
        {
            List<ActorInfo> targets = new List<ActorInfo>();
            // Players are collected before Npcs, and each is skipped when its info id equals
            // exceptId. The list is then re-sorted by info id, so the final order depends on id
            // alone. Several actors sharing one info appear once per actor.
            var dictionary = PlayerMgr.Singleton.actors.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
            foreach (KeyValuePair<int, Player> kv in dictionary)
            {
                ActorInfo info = kv.Value.actorInfo;
                if (info.id != exceptId)
                {
                    targets.Add(info);
                }
            }
            var npcDictionary = NpcMgr.Singleton.actors.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
            foreach (KeyValuePair<int, Npc> kv in npcDictionary)
            {
                ActorInfo info = kv.Value.actorInfo;
                if (info.id != exceptId)
                {
                    targets.Add(info);
                }
            }
            targets.Sort((x, y) =>
            {
                return x.id.CompareTo(y.id);
            });
            return targets;
        }
        #endregion

        #region 列表获取
        /// <summary>
        /// 获取Actor数据信息列表
        /// </summary>
        /// <param name="resType"></param>
        /// <returns></returns>
        public List<ActorInfo> GetActorInfoList(int resType)
        {
            List<ActorInfo> actorInfoList;
            // Keys 1 to 10 exist after Init, and any other key returns null. The returned list is
            // the bucket itself.
            if (m_ActorInfoDict.TryGetValue(resType, out actorInfoList))
            {
                return actorInfoList;
            }
            return null;
        }
        public List<ActorInfo> GetDeckInfoList()
        {
            List<ActorInfo> infoList = new List<ActorInfo>();
            List<int> deckList = MEConfig.ID_DECK_LIST;
            for (int i = 0, count = deckList.Count; i < count; i++)
            {
                // Entries keep the order of MEConfig.ID_DECK_LIST. Nothing is filtered, so a
                // lookup that returns null leaves a null entry.
                ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(deckList[i]);
                infoList.Add(info);
            }
            return infoList;
        }
        #endregion

        #region 工具方法
        /// <summary>
        /// 鼠标拖动
        /// </summary>
        /// <returns></returns>
        public bool IsMouseDrag()
        {
            // With no container or no MapContainer component it reports a drag, so callers treat
            // the input as dragging.
            if (m_MapContainer != null)
            {
                MapContainer mc = m_MapContainer.GetComponent<MapContainer>();
                if (mc != null)
                {
                    return mc.IsMouseDrag;
                }
            }
            return true;
        }
        /// <summary>
        /// 初始化指令界面
        /// </summary>
        /// <param name="isSave">是否需要保存上次指令数据？true：保存/false：不保存</param>
        public void InitComdingUI(bool isSave = true)
        {
            // Empty variable groups are dropped before anything is sent. Messages go out in a
            // fixed order: game init, a clone of commands, then a clone of commandInit. With
            // isSave true the coding window is first serialized into commandInit, so the window
            // reloads its own current state; InitMap and LoadMap pass false and send commandInit
            // as stored in the map data.
            CheckVarList();
            string mapData = JsonMapper.ToJson(m_MapData);
            Debug.Log("ExportJson >>>" + mapData);
            AddMessage<int>("coding_init_game", 0);
            List<TypeBaseData> cmds = MEUtil.Clone(TSingleton<MEDataMgr>.Singleton.mapData.commands);
            AddMessage<List<TypeBaseData>>("coding_initcreatecmd", cmds);
            if (isSave)
            {
                TSingleton<MEDataMgr>.Singleton.mapData.commandInit = null;
                TSingleton<MEDataMgr>.Singleton.mapData.commandInit = MEUtil.Clone(MEWindowHelper.Instance.codingWindow.Serialize());
            }
            List<CmdSerializeData> cmdsInit = MEUtil.Clone(TSingleton<MEDataMgr>.Singleton.mapData.commandInit);
            AddMessage<List<CmdSerializeData>>("coding_initcmd", cmdsInit);
            CheckCodeMask();
        }
        /// <summary>
        /// 刷新当前存在的NPC信息
        /// </summary>
        public List<ActorInfo> CurrentNpcs()
        {
            List<ActorInfo> npcList = new List<ActorInfo>();
            foreach(Npc single in NpcMgr.Singleton.actors.Values)
            {
                Debug.Log("NPC ID = " + single.actorInfo.id);
                // Same strict range as bucket 2 in InitActorInfoDict: ids 20001 to 29999.
                if (single.actorInfo.id > 20000 && single.actorInfo.id < 30000)
                {
                    npcList.Add(single.actorInfo);
                }
            }
            return npcList;
        }

        public void CheckCodeMask()
        {
            bool hasPlayer = false;
            // Scans all elements without stopping early; the message carries true when no
            // element's info id equals PlayerMgr.PRIMARY_ID.
            foreach(MapElement single in m_Elements)
            {
                // The code mask is shown while the player is not on the map.
                if(single.actorInfo.id == PlayerMgr.PRIMARY_ID)
                {
                    hasPlayer = true;
                }
            }
            AddMessage<bool>("me_show_codemask", !hasPlayer);
        }

        /// <summary>
        /// 是否为触发类型
        /// </summary>
        /// <param name="id"></param>
        public static bool IsTrigger(int id)
        {
            // Same strict range as bucket 3 in InitActorInfoDict: ids 30001 to 39999.
            return id > 30000 && id < 40000;
        }
        /// <summary>
        /// 是否为卡槽路线
        /// </summary>
        /// <param name="id"></param>
        public static bool IsDeckRoute(int id)
        {
            return id == MEConfig.ID_DECK_ROUTE;
        }
        /// <summary>
        /// 是否为卡槽创建路线
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsDeckBuilder(int id)
        {
            return id == MEConfig.ID_DECK_BUILDER;
        }
        /// <summary>
        /// 是否为引导路线
        /// </summary>
        /// <param name="id"></param>
        public static bool IsGuideRoute(int id)
        {
            return id == MEConfig.ID_GUIDE_ROUTE;
        }
        /// <summary>
        /// 检查终点
        /// </summary>
        /// <returns></returns>
        private bool CheckTerminalPoint()
        {
            // Takes the first terminal point in objects, then scans objectExs as well; if both
            // lists hold one, the extended entry is the one checked. A target of -1 blocks saving.
            // CreateMapElement sets a clicked terminal point's target to the player id, so a new
            // one passes.
            bool isTerminal = false;
            MapGridData targetData = null;
            var gridList = m_MapData.objects;
            var gridExList = m_MapData.objectExs;
            //检查终点
            foreach (MapGridData single in gridList)
            {
                if (single.objectId == MEConfig.ID_TERMINAL_POINT)
                {
                    targetData = single;
                    isTerminal = true;
                    break;
                }
            }
            foreach (MapGridDataEx single in gridExList)
            {
                if (single.objectId == MEConfig.ID_TERMINAL_POINT)
                {
                    targetData = single;
                    isTerminal = true;
                    break;
                }
            }
            if (!isTerminal)
            {
                TSingleton<MEUIController>.Singleton.ShowMsgBox(MEConfig.MSG_NO_TERMINAL_POINT);
                return false;
            }
            if (targetData.target == -1)
            {
                TSingleton<MEUIController>.Singleton.ShowMsgBox(MEConfig.MSG_TERMINAL_NO_TARGET);
                return false;
            }
            return true;
        }
        #endregion
    }
}
