/*
 * Builds and owns one playable grid map: LoadMap reads the level's JSON into MapData, spawns a
 * tiled background under a root object, allocates a width-by-height array of MapGrid cells, and
 * then instantiates every configured object. Each object becomes an Actor created by reflection.
 * Actors are routed by their configured type into grid cells, NpcMgr or PlayerMgr, and each one is
 * also handed to GroupMgr. NPCs flagged as targets are collected for AllTargetIsArrive and
 * MoveCamera. Lifecycle calls fan out to every cell, and Clear drops the grid, data, root object,
 * id counter and targets, so a new LoadMap is needed before grid methods run again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Client.Game.Code;
using Client.Game.Map;
using Client.Game.Role;
using Client.Game.Vision;
using LitJson;
using UnityEngine;

namespace Client.Game
{
    public class MapMgr : TSingleton<MapMgr>
    {
        //  地图的物体
        private GameObject m_MapGameObject;
        // 地图摄像机控制器
        private CodingCameraControl m_MapCameraControl;
        // 对象ID，根据创建对象顺序
        private int m_ObjectId;

        /// <summary>
        /// Section and level ids pick the JSON file read by LoadMap. Both start at 1, and
        /// LoadMapData treats values of 0 or less as 1.
        /// </summary>
        private int m_Section = 1;
        private int m_Level = 1;

        /// <summary>
        /// NPCs whose obstacle flags include Target or TempTarget. AddToTarget fills this list
        /// during loading and Clear empties it.
        /// </summary>
        private List<Npc> m_Targets;

        public CodingCameraControl mapCameraControl
        {
            // Looked up lazily from the main camera and then cached. It returns null while no
            // camera is tagged main, and because Clear drops the cache, the next read looks it up
            // again.
            get
            {
                if (m_MapCameraControl == null)
                {
                    if (Camera.main == null)
                        return null;
                    m_MapCameraControl = Camera.main.GetComponent<CodingCameraControl>();
                }

                return m_MapCameraControl;
            }
        }

        // 地图座位的网格
        private MapGrid[,] m_MapGrids;

        public MapGrid[,] mapGrids
        {
            get { return m_MapGrids; }
        }

        // 地图数据
        private MapData m_MapData;

        public MapData mapData
        {
            get { return m_MapData; }
            set
            {
                if (m_MapData != value)
                {
                    m_MapData = value;
                }
            }
        }

        public int section
        {
            get { return m_Section; }
            set { m_Section = value; }
        }

        public int level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }

        private MapMgr()
        {
            m_Targets = new List<Npc>();
        }

        /// <summary>
        /// True once count reaches the number of collected targets: with 3 targets, a count of 3 or
        /// more gives true. With no targets, any count of 0 or more is true.
        /// </summary>
        public bool AllTargetIsArrive(int count)
        {
            return count >= m_Targets.Count;
        }

        public ObstaclesType CheckObstacle(MapPointData mapPointData)
        {
            return CheckObstacle(mapPointData.x, mapPointData.y);
        }

        /// <summary>
        /// Grids that are not built yet, or coordinates outside the map, report ObstaclesType.None
        /// instead of throwing, so callers can probe any coordinate.
        /// </summary>
        public ObstaclesType CheckObstacle(int x, int y)
        {
            if (m_MapGrids == null || m_MapGrids.Length == 0)
                return ObstaclesType.None;

            if (SubscriptInvalid(m_MapGrids, x, y))
                return ObstaclesType.None;

            return m_MapGrids[x, y].obstaclesType;
        }

        public MapGrid GetMapGrid(MapPointData mapPointData)
        {
            return GetMapGrid(mapPointData.x, mapPointData.y);
        }

        /// <summary>
        /// Returns null for coordinates outside the array. Unlike CheckObstacle, it needs
        /// m_MapGrids to exist, because the bounds check reads its dimensions.
        /// </summary>
        public MapGrid GetMapGrid(int x, int y)
        {
            if (SubscriptInvalid(m_MapGrids, x, y))
                return null;

            return m_MapGrids[x, y];
        }

        public bool SubscriptInvalid(int x, int y)
        {
            return SubscriptInvalid(m_MapGrids, x, y);
        }

        /// <summary>
        /// Bounds are zero-based and exclusive: on a 10-by-6 grid, x 10 or y 6 is invalid, and (9,
        /// 5) is the last valid cell.
        /// </summary>
        public static bool SubscriptInvalid(MapGrid[,] mapGrids, int x, int y)
        {
            return x < 0 || y < 0 || x >= mapGrids.GetLength(0) || y >= mapGrids.GetLength(1);
        }

        /// <summary>
        /// Checks the whole rectangle with exclusive ends: on a grid 10 wide, x 8 with width 2 fits
        /// because it ends at 10, but width 3 ends at 11 and is rejected.
        /// </summary>
        public bool SubscriptInvalid(MapRectData mapRectData)
        {
            return (mapRectData.x < 0 || mapRectData.y < 0 ||
                    (mapRectData.x + mapRectData.width) > mapGrids.GetLength(0) ||
                    (mapRectData.y + mapRectData.height) > mapGrids.GetLength(1));
        }

        /// <summary>
        /// Order matters. The background, grid and objects all read m_MapData, and objects are
        /// placed into m_MapGrids and under the background's root object, so those must exist
        /// first.
        /// </summary>
        public void LoadMap()
        {
            LoadMapData(m_Section, m_Level);
            LoadMapBg();
            InitMapGrid();
            LoadMapObjects();
        }

        public void OnMapLoadEnd()
        {
            InitUI();
        }

        public void SetCameraCurPlayer(IParamPlayer paramPlayer)
        {
            if (paramPlayer == null)
                return;
            SetCameraCurPlayer((Player)paramPlayer);
        }

        /// <summary>
        /// Checks the cached field rather than the mapCameraControl property, so nothing happens
        /// until that property has been read since the last Clear. The player's iPlayer must be a
        /// VisionPlayer for the cast to succeed.
        /// </summary>
        public void SetCameraCurPlayer(Player player)
        {
            if (player == null || m_MapCameraControl == null)
                return;
            SetCameraFollow(((VisionPlayer)player.iPlayer).transform);
        }

        /// <summary>
        /// Uses the cached controller directly, so mapCameraControl must already have been
        /// resolved.
        /// </summary>
        public void SetCameraFollow(Transform trans)
        {
            m_MapCameraControl.followTrans = trans;
        }

        /// <summary>
        /// Sends the map size so the camera can frame the whole grid, then starts the level's
        /// audio. Both steps need m_MapData, and Restore calls this again after a reset.
        /// </summary>
        public void OnGameReady()
        {
            this.AddMessage<Vector2>("coding_init_camera",
                new Vector2(m_MapData.width, m_MapData.height));
            PlayAudio();
        }

        public void OnStartGame()
        {
            this.AddMessage<int>("coding_start_game", 0);
            UIGuideWindow.ShowGuide();
        }

        /// <summary>
        /// Picks the live target nearest the world origin. The first target with a game object
        /// seeds the choice, and any later one closer to (0,0) replaces it: targets at (4,3) and
        /// (1,1) give distances 5 and about 1.41, so the camera moves to (1,1). With no live
        /// targets it moves to (0,0).
        /// </summary>
        public void MoveCamera(Action finish)
        {
            Vector2 target = Vector2.zero;
            float dis = 0;
            for (int i = 0; i < m_Targets.Count; i++)
            {
                if (m_Targets[i].gameObject == null)
                    continue;
                if (target.Equals(Vector2.zero))
                {
                    target = m_Targets[i].gameObject.transform.position;
                }
                else if (dis > Vector2.Distance(Vector2.zero, m_Targets[i].gameObject.transform.position))
                {
                    target = m_Targets[i].gameObject.transform.position;
                }

                dis = Vector2.Distance(Vector2.zero, target);
            }

            mapCameraControl.MoveCamera(target, finish);
        }

        private void PlayAudio()
        {
            SingletonMono<AudioManager>.Singleton.Play(m_MapData.audio, null);
        }

        public void LoadMapData()
        {
            LoadMapData(m_Section, m_Level);
        }

        /// <summary>
        /// Builds the path from the two ids: section 2 and map 5 read
        /// Prefabs/LevelMap/2/Level/map5. On any load or parse failure it logs and returns, leaving
        /// m_MapData as it was. An existing MapData instance is parsed into again rather than
        /// replaced.
        /// </summary>
        private void LoadMapData(int sectionId, int mapId)
        {
            if (mapId <= 0)
            {
                LogManager.LogError("LoadMapData  mapId err!   + " + mapId);
                mapId = 1;
            }

            if (sectionId <= 0)
            {
                LogManager.LogError("LoadMapData  sectionId err!   + " + sectionId);
                sectionId = 1;
            }

            // maps 配置的地图数据信息
            var mapPath = "Prefabs/LevelMap" + "/" + sectionId + "/Level/map" + mapId;
            TextAsset textAsset = TSingleton<Resource.RTextAssets>.Singleton.Load(mapPath);
            if (textAsset == null)
            {
                LogManager.LogError("MapLoader.LoadMap err! map data textAsset is not found! + " + mapPath);
                return;
            }

            string json = textAsset.text;
            if (string.IsNullOrEmpty(json))
            {
                LogManager.LogError("MapLoader.LoadMap err! map data json is not found!");
                return;
            }

            JsonData jsonData = JsonMapper.ToObject(json);
            if (jsonData == null)
            {
                LogManager.LogError("MapLoader.LoadMap err! map data to json err!");
                return;
            }

            if (m_MapData == null)
                m_MapData = new MapData();
            m_MapData.Parse(jsonData);
        }

        /// <summary>
        /// Creates a root object that survives scene loads and parents the background and, through
        /// InstantiateMapObject, every map object. The background sprite is tiled to width by
        /// height and centred: a 10-by-6 map gives a 10-by-6 sprite at (5, 3).
        /// </summary>
        public void LoadMapBg()
        {
            m_MapGameObject = new GameObject("MapLoader");
            GameObject.DontDestroyOnLoad(m_MapGameObject);
            if (m_MapGameObject == null)
                return;

            ActorConfig.ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.backgroud);
            if (info == null)
            {
                LogManager.LogError("background info is null. id=" + m_MapData.backgroud);
                return;
            }

            GameObject cellObj = TSingleton<Resource.RPrefab>.Singleton.Load(info.resLink);
            if (cellObj == null)
            {
                LogManager.LogError("background prefab is not found. path=" + info.resLink);
                return;
            }

            cellObj =
                TSingleton<Resource.RPrefab>.Singleton.Instantiate(cellObj,
                    m_MapGameObject.transform);
            SpriteRenderer sr = cellObj.GetComponent<SpriteRenderer>();

            if (sr != null && m_MapData != null)
            {
                sr.drawMode = SpriteDrawMode.Tiled;
                sr.size = new Vector2(m_MapData.width, m_MapData.height);
                sr.transform.position = new Vector3(m_MapData.width / 2f, m_MapData.height / 2f);
            }

            for (int i = 1; i < m_MapGameObject.transform.childCount; ++i)
            {
                var child = m_MapGameObject.transform.GetChild(i).gameObject;
                child.transform.SetParent(null);
                UnityEngine.Object.DestroyImmediate(child);
            }
        }

        private void InitUI()
        {
            // Sends three messages in order: game init, the command types available for creation,
            // and the commands preset at start. Both lists come from the parsed map data.
            this.AddMessage<int>("coding_init_game", 0);
            this.AddMessage<List<TypeBaseData>>("coding_initcreatecmd", m_MapData.commands);
            this.AddMessage<List<CmdSerializeData>>("coding_initcmd", m_MapData.commandInit);
        }

        //  初始化地图中的单个网格数据
        public void InitMapGrid()
        {
            if (m_MapData == null)
                return;

            // The array is indexed [x, y], with width columns and height rows, and each cell is
            // told its own coordinates. With no map data it returns early and leaves any previous
            // grid in place.
            m_MapGrids = new MapGrid[m_MapData.width, m_MapData.height];
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j] = new MapGrid();
                    m_MapGrids[i, j].MapPointData = new MapPointData(i, j);
                }
            }
        }

        // 加载场景中的物体
        public void LoadMapObjects()
        {
            // Both object lists go through the same path: look up the config, instantiate the
            // prefab, create the actor, then route it by type. An entry whose prefab cannot be
            // placed is skipped before an actor is made, so it takes no id.
            for (int i = 0; i < m_MapData.objects.Count; i++)
            {
                ActorConfig.ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.objects[i].objectId);

                GameObject cellObj = InstantiateMapObject(m_MapData.objects[i], info);
                if (cellObj == null)
                {
                    continue;
                }

                Actor actor = CreateActor(m_MapData.objects[i], info);

                if (actor != null)
                {
                    LoadMapObject(actor, cellObj, (ActorType)info.type);
                }
            }

            for (int i = 0; i < m_MapData.objectExs.Count; i++)
            {
                ActorConfig.ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(m_MapData.objectExs[i].objectId);
                GameObject cellObj = InstantiateMapObject(m_MapData.objectExs[i], info);
                if (cellObj == null)
                {
                    continue;
                }

                Actor actor = CreateActor(m_MapData.objectExs[i], info);

                if (actor != null)
                {
                    LoadMapObject(actor, cellObj, (ActorType)info.type);
                }
            }

            // Runs only after every object from both lists has been processed.
            MapHelper.Start();
        }

        /// <summary>
        /// Normal actors occupy grid cells, while Npc and Player types go to their managers along
        /// with their game objects. Every actor, including other types, is also added to GroupMgr.
        /// </summary>
        private void LoadMapObject(Actor actor, GameObject gameObject, ActorType type)
        {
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

            TSingleton<GroupMgr>.Singleton.Add(actor);
        }

        /// <summary>
        /// Registers the actor in every cell its rectangle covers: x 2, y 3, width 2, height 1
        /// fills (2,3) and (3,3). A rectangle that leaves the map is dropped without Init.
        /// </summary>
        private void AddActorToGrid(Actor actor)
        {
            MapRectData mapRectData = actor.mapRectData;

            if (this.SubscriptInvalid(mapRectData))
                return;

            for (int i = mapRectData.x; i < mapRectData.x + mapRectData.width; ++i)
            {
                for (int y = mapRectData.y; y < mapRectData.y + mapRectData.height; ++y)
                {
                    m_MapGrids[i, y].AddActor(actor);
                }
            }

            actor.Init();
        }

        /// <summary>
        /// Splits a tiled NPC into one NPC per cell. The rectangle is copied first because the
        /// original is then shrunk to 1 by 1 and restored, keeping only its origin cell. Every
        /// other cell gets its own actor, game object, NpcMgr entry and target check, so a 3-by-2
        /// tile at (0,0) yields five extra NPCs.
        /// </summary>
        private void AddTileNpc(Npc npc)
        {
            MapRectData mapRectData = npc.mapRectData.Copy();

            npc.mapGridData.width = 1;
            npc.mapGridData.height = 1;
            npc.Restore();
            SpriteRenderer renderer = npc.gameObject.GetComponent<SpriteRenderer>();
            if (renderer != null)
            {
                renderer.size = npc.mapRectData.ToSize();
            }

            for (int x = mapRectData.x; x < mapRectData.x + mapRectData.width; ++x)
            {
                for (int y = mapRectData.y; y < mapRectData.y + mapRectData.height; ++y)
                {
                    // The origin cell stays with the original NPC.
                    if (x == mapRectData.x && y == mapRectData.y) continue;
                    var mapGridData = new MapGridData();
                    // The new grid data is built with CopyTo against the original's grid data and
                    // then CopyTo with this cell's coordinates, before a new actor is created from
                    // it.
                    mapGridData.CopyTo(npc.mapGridData);
                    mapGridData.CopyTo(x, y);
                    Npc other = CreateActor(mapGridData, npc.actorInfo) as Npc;
                    GameObject cellObj = InstantiateMapObject(mapGridData, other.actorInfo);
                    other.gameObject = cellObj;
                    other.Init();
                    TSingleton<NpcMgr>.Singleton.AddActor(other);
                    AddToTarget(other);
                }
            }
        }

        /// <summary>
        /// 添加NPC 要进行区分类型
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="actor"></param>
        private void AddActorToNpc(GameObject gameObject, Actor actor)
        {
            MapRectData mapRectData = actor.mapRectData;

            if (this.SubscriptInvalid(mapRectData))
                return;

            Npc npc = (Npc)actor;
            if (npc == null)
            {
                LogManager.LogError("AddActorToNpc error! npc is null!");
                return;
            }

            // NpcMgr gets the NPC before tiling, while Init and target registration run
            // afterwards, once the original has been shrunk to its single cell.
            npc.gameObject = gameObject;
            TSingleton<NpcMgr>.Singleton.AddActor(npc);

            if (actor.actorInfo.isTile)
            {
                AddTileNpc(npc);
            }

            actor.Init();
            AddToTarget(npc);
        }

        private void AddToTarget(Npc npc)
        {
            if (npc == null)
            {
                return;
            }

            // Either flag is enough; NPCs with neither flag are ignored.
            if (Actor.HasType(npc.obstaclesType, ObstaclesType.Target) ||
                Actor.HasType(npc.obstaclesType, ObstaclesType.TempTarget))
            {
                m_Targets.Add(npc);
            }
        }

        // 添加人物NPC 要进行区分类型
        private void AddActorToPlayer(GameObject gameObject, Actor actor)
        {
            MapRectData mapRectData = actor.mapRectData;

            if (this.SubscriptInvalid(mapRectData))
                return;

            Player player = (Player)actor;
            if (player == null)
            {
                LogManager.LogError("AddActorToPlayer error! actor is null!");
                return;
            }

            // The player's visual is the VisionPlayer on its instantiated object, which
            // SetCameraCurPlayer later follows.
            player.iPlayer = gameObject.GetComponent<VisionPlayer>();
            TSingleton<PlayerMgr>.Singleton.AddActor(player);

            actor.Init();
        }

        /// <summary>
        /// Spawns an object at runtime using the same path as map loading. It returns null for a
        /// config id of 0 or less or when placement fails, and the final cast throws
        /// InvalidCastException if the configured class is not a T.
        /// </summary>
        public T CreateMapObject<T>(int configId, MapGridData gridData) where T : Actor
        {
            if (configId <= 0)
            {
                LogManager.Log("CreateMapObject configId 无效!!!");
                return null;
            }

            ActorConfig.ActorInfo info = TSingleton<ActorConfig>.Singleton.GetAvtarInfo(configId);

            GameObject cellObj = InstantiateMapObject(gridData, info);
            if (cellObj == null)
            {
                return null;
            }

            Actor actor = CreateActor(gridData, info);

            if (actor == null)
            {
                return null;
            }

            LoadMapObject(actor, cellObj, (ActorType)info.type);

            return (T)actor;
        }

        /// <summary>
        /// Validates the grid data and config, then instantiates the prefab at the grid's position
        /// with the rotation for its direction. The result is parented under the map root made by
        /// LoadMapBg.
        /// </summary>
        private GameObject InstantiateMapObject(MapGridData mapGridData, ActorConfig.ActorInfo info)
        {
            if (mapGridData == null)
            {
                LogManager.LogError("InstantiateMapObject err! map grid data is null!");
                return null;
            }

            if (this.SubscriptInvalid(mapGridData))
            {
                LogManager.LogError("InstantiateMapObject err! mapGridData subscript invalid! grid=" + mapGridData);
                return null;
            }

            if (info == null)
            {
                LogManager.LogError("InstantiateMapObject err! ActorInfo is null! gridData =" + mapGridData);
                return null;
            }

            GameObject cellObj = TSingleton<Resource.RPrefab>.Singleton.Load(info.resLink);
            cellObj = TSingleton<Resource.RPrefab>.Singleton.Instantiate(cellObj, mapGridData.GetPosition(),
                MapHelper.RotateObject(mapGridData.direct), m_MapGameObject.transform);

            if (cellObj == null)
            {
                LogManager.LogError("InstantiateMapObject err! cellObj is null! gridData=" + mapGridData);
                return null;
            }

            SpriteRenderer sr = cellObj.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Tiled actors stretch their sprite to the grid data's size, and every sprite
                // takes its sorting order from orderLayer.
                if (info.isTile)
                {
                    sr.drawMode = SpriteDrawMode.Tiled;
                    sr.size = mapGridData.ToSize();
                }

                sr.sortingOrder = mapGridData.orderLayer;
            }
            else //用于特效类型
            {
                // Objects without a SpriteRenderer fall back to a MeshRenderer for sorting order.
                MeshRenderer mr = cellObj.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    mr.sortingOrder = mapGridData.orderLayer;
                }
            }

            return cellObj;
        }

        private Actor CreateActor(MapGridData mapGridData, ActorConfig.ActorInfo info)
        {
            if (this.SubscriptInvalid(mapGridData))
            {
                LogManager.LogError("CreateActor err! mapGridData subscript invalid! grid=" + mapGridData);
                return null;
            }

            if (info == null)
            {
                LogManager.LogError("CreateActor err! ActorInfo is null! gridData =" + mapGridData);
                return null;
            }

            // Assembly.CreateInstance needs the full type name, namespace included, of a class in
            // this assembly. An unknown name returns null, and a type that is not an Actor makes
            // the cast throw.
            var obj = Assembly.GetExecutingAssembly().CreateInstance(info.className);
            if (obj == null)
                return null;
            Actor actor = (Actor)obj;
            actor.mapRectData = mapGridData.Copy();
            // A direct of 0 leaves the actor's default direction.
            if (mapGridData.direct > 0)
                actor.direction = (DirectionType)mapGridData.direct;
            actor.isObstacle = info.isObstacle;
            actor.actorInfo = info;
            actor.mapGridData = mapGridData;

            // Ids are assigned in creation order starting at 1, and Clear resets the counter.
            actor.id = ++m_ObjectId;

            return actor;
        }

        /// <summary>
        /// Forwards the lifecycle step to every cell. Like Prepare, Over, Restore and Clear, it
        /// needs a built grid.
        /// </summary>
        public void Start()
        {
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j].Start();
                }
            }
        }

        public void Prepare()
        {
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j].Prepare();
                }
            }
        }

        public void Over()
        {
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j].Over();
                }
            }
        }


        /// <summary>
        /// After every cell restores, OnGameReady resends the camera setup and replays the audio.
        /// </summary>
        public void Restore()
        {
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j].Restore();
                }
            }

            OnGameReady();
        }

        /// <summary>
        /// Cells clear first, then all per-map state is dropped. Destroy removes the root object
        /// and its children at the end of the frame, and ids restart at 1 on the next load.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    m_MapGrids[i, j].Clear();
                }
            }

            m_MapGrids = null;
            m_MapData = null;
            m_MapCameraControl = null;
            GameObject.Destroy(m_MapGameObject);
            m_MapGameObject = null;
            m_ObjectId = 0;
            m_Targets.Clear();
        }

        /// <summary>
        /// Searches NpcMgr first, then every cell. The cast throws if a cell's actor with that id
        /// is not an Npc.
        /// </summary>
        public Npc GetNpcByInstanceId(int id)
        {
            Npc npc = TSingleton<NpcMgr>.Singleton.GetActorByInstanceId(id);
            if (npc != null)
                return npc;
            for (int i = 0; i < m_MapGrids.GetLength(0); i++)
            {
                for (int j = 0; j < m_MapGrids.GetLength(1); j++)
                {
                    npc = (Npc)m_MapGrids[i, j].GetActorByInstanceId(id);
                    if (npc != null)
                    {
                        return npc;
                    }
                }
            }

            return null;
        }
    }
}
