#region Header
/**
 * 名称：GuideConfig
 * 日期：2015.10.23
 * 描述: 新手引导
 **/
#endregion
using System.Collections.Generic;
using System.Security;
using Client.Game;
using System;
using Client.Game.Map;
using Client.Game.Role;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// Loads the guide steps once, groups them into chains keyed by mission number, and decides
    /// from the saved progress whether the current level still shows its guide; it also traces the
    /// highlighted route on the map.
    /// </summary>
    public class GuideConfig : TSingleton<GuideConfig>
    {
        /// <summary>
        /// Highest mission number whose guide has ended; IsInGuide and FinishGuide compare against
        /// it, and only the Progress setter and FinishGuide change it.
        /// </summary>
        private int m_Progress;

        /// <summary>
        /// Set after the first load attempt, even when parsing fails, so LoadConfig reads the file
        /// at most once.
        /// </summary>
        private bool m_bIsLoaded;
        private const int ROUTE_FRIEND = 20;
        /// <summary>
        /// Actor id that GetGuideRoute, GetBookerPos and GetBookerDirect look up through PlayerMgr.
        /// </summary>
        private const int PLAYER_ACTOR_ID = 10001;

        #region GuideEnum
        /// <summary>
        /// Click is 1, so the values after it run Drag 2, Explain 3, Game_Static 4, Game_Repeat 5,
        /// Game_Route 6, Game_Turn 7 and Game_Face 8.
        /// </summary>
        public enum GuideType
        {            
            /// <summary>无引导类型</summary>
            None = -1,
            /// <summary>点击</summary>
            Click = 1,
            /// <summary>拖拽</summary>
            Drag,
            /// <summary>解说</summary>
            Explain,
            /// <summary>游戏静态箭头指引</summary>
            Game_Static, 
            /// <summary>游戏巡航重复动态箭头指引</summary>
            Game_Repeat,
            /// <summary>游戏高亮路线指引</summary>
            Game_Route,           
            /// <summary>游戏路线转折处提示</summary>            
            Game_Turn,
            Game_Face,
        }

        /// <summary>
        /// The step types as the guide window names them, numbered as GuideType.
        /// </summary>
        public enum GuideTypeEnum
        {
            GuideTypeOnlyClick = (int)GuideType.Click,
            GuideTypeDraging = (int)GuideType.Drag,
            GuideTypeExplain = (int)GuideType.Explain,
            GuideTypeCircle = (int)GuideType.Game_Static,
            GuideTypeReadme = (int)GuideType.Game_Repeat,
            GuideTypeRouting = (int)GuideType.Game_Route,
            GuideTypeTurn = (int)GuideType.Game_Turn,
            GuideTypeFace = (int)GuideType.Game_Face,
        }

        /// <summary>
        /// GetDegreeForDircet and RotateUI turn these numbers into arrow angles; None and any other
        /// value give no rotation.
        /// </summary>
        public enum GuideDirectEnum
        {
            None = -1,
            Up = 1,
            Right = 2,
            Down = 3,
            Left = 4
        }

        public enum GuideDragEnum
        {
            None = -1,
            /// <summary>添加指令</summary>
            AddCmd = 1,
            /// <summary>删除指令</summary>
            DelCmd = 2,
            /// <summary>排序指令</summary>
            OrderCmd = 3,
            /// <summary>设置变量值</summary>
            AddVar = 4,
            /// <summary>删除指令，箭头指向执行区的空位</summary>
            DelCmdby3 = 5,
        }
        public enum GuideCircleAnimEnum
        {
            Anim_None = 0,
            Anim_Ring = 1,
            Anim_Line = 2,
            Anim_Complete = 3,
        }

        public struct GuideDragMessage
        {
            public int dragType;
            public int cmdId;

            public GuideDragMessage(int dragType, int cmdId)
            {
                this.dragType = dragType;
                this.cmdId = cmdId;
            }
        }
        #endregion

        /// <summary>
        /// Guide chains keyed by the level of each chain's first step; GetGuideQueue hands out
        /// copies, so the stored queues are never consumed.
        /// </summary>
        private Dictionary<int, Queue<GuideInfo>> m_GuideDict = new Dictionary<int, Queue<GuideInfo>>();

        private GuideConfig()
        {
            m_bIsLoaded = false;
        }

        /// <summary>
        /// 房间正式开始前load指引文件
        /// </summary>
        public void LoadConfig()
        {
            if (!m_bIsLoaded)
            {
                Load(GuideConfigFile);                
                m_bIsLoaded = true;
            }
        }

        /// <summary>
        /// 解析文件
        /// </summary>
        private bool Load(string pathConfig)
        {
            try
            {
                // Pass one reads every child element into a GuideInfo in file order; pass two
                // links them into chains.
                List<GuideInfo> list = new List<GuideInfo>();

                Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
                string str = FileUtils.ReadAllText(pathConfig);
                parser.LoadXml(str);
                foreach (SecurityElement v in parser.ToXml().Children)
                {
                    int id = StringUtils.StringToInt(v.Attribute("id"));
                    int level = StringUtils.StringToInt(v.Attribute("level"));
                    int nextid = StringUtils.StringToInt(v.Attribute("nextid"));
                    int gtype = StringUtils.StringToInt(v.Attribute("gtype"));
                    int dragtype = StringUtils.StringToInt(v.Attribute("dragtype"));
                    // A doubled backslash in the attribute becomes a single one. targetname and
                    // dragtarget must be present, because calling Replace on a missing attribute
                    // throws and the catch then leaves no guides at all.
                    string targetname = v.Attribute("targetname").Replace("\\\\", "\\");
                    int direct = StringUtils.StringToInt(v.Attribute("direct"));
                    string dragtarget = v.Attribute("dragtarget").Replace("\\\\", "\\");
                    bool isUseChild = StringUtils.StringToBool(v.Attribute("isUseChild"));
                    int cmdid = StringUtils.StringToInt(v.Attribute("cmdid")); ;
                    // The content attribute is a key; the text shown is whatever TextConfig
                    // returns for it.
                    string content = TSingleton<TextConfig>.Singleton.GetTargetStr(v.Attribute("content"));
                    bool isBlinkText = StringUtils.StringToBool(v.Attribute("isBlinkText"));
                    bool isFramed = StringUtils.StringToBool(v.Attribute("isFramed"));                    
                    float dialogX = StringUtils.StringToFloat(v.Attribute("dialogX"));
                    float dialogY = StringUtils.StringToFloat(v.Attribute("dialogY"));
                    float circleX = StringUtils.StringToFloat(v.Attribute("circleX"));
                    float circleY = StringUtils.StringToFloat(v.Attribute("circleY"));
                    float circleR = StringUtils.StringToFloat(v.Attribute("circleR"));
                    float explainArrowX = StringUtils.StringToFloat(v.Attribute("explainArrowX"));
                    float explainArrowY = StringUtils.StringToFloat(v.Attribute("explainArrowY"));
                    float routeStartX = StringUtils.StringToFloat(v.Attribute("routeStartX"));
                    float routeStartY = StringUtils.StringToFloat(v.Attribute("routeStartY"));
                    bool isStartBtn = StringUtils.StringToBool(v.Attribute("isStartBtn"));
                    list.Add(new GuideInfo(id, level, nextid, gtype, dragtype, dragtarget, direct, targetname, isUseChild, cmdid, content, isBlinkText, isFramed, dialogX, dialogY, circleX, circleY, circleR, explainArrowX, explainArrowY, routeStartX, routeStartY, isStartBtn));
                }

                // Each pass starts a chain at the first remaining step and follows nextid until a
                // step whose nextid is -1. Example: steps id 1 (level 5, next 2), id 2 (next -1)
                // and id 3 (level 6, next -1) give {5: [1, 2], 6: [3]}.
                while (list.Count > 0)
                {
                    Queue<GuideInfo> queue = new Queue<GuideInfo>();                    
                    int index = 0;
                    int firstLevel = -1;
                    // This loop needs three rules. A chain's first step must come before its other
                    // steps in the file, since each pass starts at list[0]. Every nextid other
                    // than -1 must name a remaining id, because otherwise FindIndex gives -1 and
                    // list[-1] throws. A nextid leading back into the same chain never reaches -1,
                    // so the loop does not end.
                    while (true)
                    {
                        queue.Enqueue(list[index]);
                        if (queue.Count == 1)
                        {
                            // The first step's level becomes the dictionary key; the levels of
                            // later steps are not used here.
                            firstLevel = list[index].level;
                        }
                        if (list[index].nextid == -1)
                        {
                            break;
                        }

                        int nextId = list[index].nextid;
                        index = list.FindIndex(item => item.id == nextId);
                    }
                    if (queue.Count > 0)
                    {
                        // Two chains with the same first level make Add throw, and the catch then
                        // leaves only the chains added so far.
                        m_GuideDict.Add(firstLevel, queue);
                    }
                    // Removal is by reference, since GuideInfo does not override Equals; every
                    // step just queued leaves the list, so the outer loop ends.
                    list.RemoveAll(item => queue.Contains(item));
                }                
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
            // Always true; failures show only in the logged exception.
            return true;
        }

        public Queue<GuideInfo> GetGuideQueue(int key)
        {            
            Queue<GuideInfo> value;
            if (m_GuideDict.TryGetValue(key, out value))
            {                
                // Callers get a copy of the queue and of each step, so dequeuing or editing steps
                // leaves the stored chain intact; an unknown key returns null.
                return Clone<GuideInfo>(value);
            }
            return null;
        }

        public static int GetDegreeForDircet(int direct)
        {
            int degree = 0;
            if (direct == (int)GuideDirectEnum.Up)
            {
                degree = 90;
            }
            else if (direct == (int)GuideDirectEnum.Right)
            {
                degree = 0;
            }
            else if (direct == (int)GuideDirectEnum.Down)
            {
                degree = -90;
            }
            else if (direct == (int)GuideDirectEnum.Left)
            {
                degree = 180;
            }

            return degree;
        }

        public static Quaternion RotateUI(int direct)
        {
            // Zero or negative, including None (-1), means no rotation; other values rotate about
            // Z by GetDegreeForDircet, so Down gives a -90 degree turn.
            if (direct <= 0)
            {
                return Quaternion.identity;
            }
            int degree = GetDegreeForDircet(direct);

            return Quaternion.Euler(0, 0, degree);
        }		

        /// <summary>
        /// Takes object so any queue can be passed, and anything that is not a Queue&lt;T&gt; gives
        /// null. GuideInfo items are duplicated with a memberwise copy whose string fields stay
        /// shared; other items are enqueued as they are, in the same order.
        /// </summary>
        public static Queue<T> Clone<T>(object queue)
        {
            Queue<T> source = queue as Queue<T>;
            if (source == null)
            {
                return null;
            }
            Queue<T> result = new Queue<T>();
            foreach (T item in source)
            {
                object copy = item;
                GuideInfo info = copy as GuideInfo;
                if (info != null)
                {
                    copy = info.Copy();
                }
                result.Enqueue((T)copy);
            }
            return result;
        }                                

        /// <summary>
        /// Walks the highlighted route from startPos one grid at a time. Each pass tries every
        /// direction from 1 through Left except the reverse of the last step and takes the first
        /// grid ahead that carries the GuideRoute obstacle flag. It appends that grid's world
        /// position, with 110 in z and w, to originList and moves the check rectangle onto it; the
        /// walk ends when a pass finds no such grid.
        /// </summary>
        public void GetGuideRoute(Vector2 startPos, ref List<Vector4> originList, ref List<SpriteRenderer> spList)
        {            
            MapRectData checkRectData = TSingleton<PlayerMgr>.Singleton.GetActorByActorId(PLAYER_ACTOR_ID).mapRectData.Copy();
            // The search starts at startPos, truncated to whole grid coordinates by the int casts.
            checkRectData.CopyTo(new MapPointData((int)startPos.x, (int)startPos.y));
            DirectionType direction = DirectionType.None;
            bool hasFind;
            do
            {
                hasFind = false;
                for (int i = 1; i <= (int)DirectionType.Left; i++)
                {
                    // 不需要检查相反方向
                    if (direction == DirectionType.Up && i == (int)DirectionType.Down)
                    {
                        // Without this skip the walk could find the route grid it just left and
                        // step back onto it.
                        continue;
                    }
                    if (direction == DirectionType.Right && i == (int)DirectionType.Left)
                    {
                        continue;
                    }
                    if (direction == DirectionType.Down && i == (int)DirectionType.Up)
                    {
                        continue;
                    }
                    if (direction == DirectionType.Left && i == (int)DirectionType.Right)
                    {
                        continue;
                    }

                    List<MapGridData> gridDataList = MapHelper.GetForwardGridByFriend(checkRectData, (DirectionType)i, ROUTE_FRIEND);
                    for (int j = 0; j < gridDataList.Count; j++)
                    {
                        MapGridData gridData = gridDataList[j];
                        if (Actor.HasType(MapHelper.CheckObstacle(gridData), ObstaclesType.GuideRoute))
                        {
                            Vector3 gridWorldPos = gridData.GetPosition();
                            Vector4 originPoint = new Vector4(gridWorldPos.x, gridWorldPos.y, 110f, 110f);
                            originList.Add(originPoint);

                            direction = (DirectionType)i;
                            hasFind = true;

                            // Later passes search from this grid.
                            checkRectData.CopyTo(gridData);
                            Npc npc = TSingleton<NpcMgr>.Singleton.NpcByGridData(gridData);
                            // A route grid without a live NPC still counts as a step; only the
                            // sprite handling is skipped.
                            if (npc == null || npc.gameObject == null || npc.gameObject.transform == null)
                            {
                                break;
                            }
                            npc.isObstacle = false;
                            Transform routeTrans = npc.gameObject.transform.Find("route");
                            SpriteRenderer sp = routeTrans != null ? routeTrans.GetComponent<SpriteRenderer>() : null;
                            if (sp != null)
                            {
                                spList.Add(sp);
                            }
                            // spList gains the route child's sprite, when there is one, and then
                            // the NPC's own sprite; with no own sprite nothing more is done.
                            SpriteRenderer spR = npc.gameObject.GetComponent<SpriteRenderer>();
                            if (spR == null)
                            {
                                break;
                            }
                            spList.Add(spR);
                            if (sp == null)
                            {
                                break;
                            }
                            // The route sprite takes the NPC sprite's sorting order, and its local
                            // z is set to the NPC's world z, so both draw at the same depth.
                            sp.sortingOrder = spR.sortingOrder;
                            Vector3 spP = sp.transform.localPosition;
                            spP.z = spR.transform.position.z;
                            sp.transform.localPosition = spP;
                            break;
                        }
                    }
                    if (hasFind)
                    {
                        break;
                    }
                }                                
            } while (hasFind);
        }

        public Vector3 GetBookerPos()
        {
            Vector3 ret = TSingleton<PlayerMgr>.Singleton.GetActorByActorId(PLAYER_ACTOR_ID).mapRectData.GetPosition();
            ret.y += 0.4f;
            return ret;
        }

        public int GetBookerDirect()
        {
            return (int)TSingleton<PlayerMgr>.Singleton.GetActorByActorId(PLAYER_ACTOR_ID).direction;
        }

        /// <summary>
        /// The current level's mission number, the key of its guide.
        /// </summary>
        public int GetMission()
        {
            // Each section holds 40 levels: section 2, level 3 gives (2 - 1) * 40 + 3 = 43. The
            // level attributes of guide steps must use this numbering, since IsInGuide looks
            // chains up by it.
            return (TSingleton<MapMgr>.Singleton.section - 1) * 40 + TSingleton<MapMgr>.Singleton.level;
        }

        public bool IsInGuide()
        { 
            int key = GetMission();
            // GetGuideQueue returns a fresh copy on each call, so this check copies the whole
            // chain.
            Queue<GuideInfo> guideQueue = TSingleton<GuideConfig>.Singleton.GetGuideQueue(key);

            // A guide at or below the saved progress has ended before, finished or skipped.
            if (guideQueue != null && guideQueue.Count > 0 && key > m_Progress)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the level's mission as the progress, on the server too, so its guide is not
        /// shown again.
        /// </summary>
        public void FinishGuide()
        {
            TSingleton<NpcMgr>.Singleton.ReusemeMoveNpc();
            int key = GetMission();
            // Progress only rises: finishing mission 42 when progress is 43 changes nothing and
            // sends no request.
            if (key > m_Progress)
            {
                Progress = key;
                // The server is told the new progress as a string; the Progress setter alone sends
                // nothing.
                TSingleton<CommonNetRequest>.Singleton.REQGuideProgress(key.ToString());
            }
        }

        #region Embed
        /// <summary>
        /// One guide step as read from the guide file; id and nextid link steps into chains, and
        /// level keys the chain of its first step.
        /// </summary>
        [Serializable]
        public class GuideInfo
        {
            #region Constructor
            public GuideInfo(int id, int level, int nextid, int gtype, int dragtype, string dragtarget, int direct, string targetname, bool isUseChild, int cmdid, string content, bool isBlinkText, bool isFramed, float dialogX, float dialogY, float circleX, float circleY, float circleR, float explainArrowX, float explainArrowY, float routeStartX, float routeStartY, bool isStartBtn)
            {
                this.id = id;
                this.level = level;
                this.nextid = nextid;
                this.gtype = gtype;
                this.dragtype = dragtype;
                this.dragtarget = dragtarget;
                this.direct = direct;
                this.targetname = targetname;
                this.isUseChild = isUseChild;
                this.cmdid = cmdid;
                this.content = content;
                this.isBlinkText = isBlinkText;
                this.isFramed = isFramed;
                this.dialogX = dialogX;
                this.dialogY = dialogY;
                this.circleX = circleX;
                this.circleY = circleY;
                this.circleR = circleR;
                this.explainArrowX = explainArrowX;
                this.explainArrowY = explainArrowY;
                this.routeStartX = routeStartX;
                this.routeStartY = routeStartY;
                this.isStartBtn = isStartBtn;
            }
            #endregion

            public GuideInfo Copy()
            {
                // Shallow copy: value fields are duplicated and string references are shared.
                return (GuideInfo)MemberwiseClone();
            }

            #region Members
            public int id;
            public int level;
            public int nextid;
            public int gtype;
            public int dragtype;
            public string dragtarget;
            public int direct;
            public string targetname;
            public bool isUseChild;
            public int cmdid;
            public string content;
            public bool isBlinkText;
            public bool isFramed;
            public float dialogX;
            public float dialogY;
            public float circleX;
            public float circleY;
            public float circleR;
            public float explainArrowX;
            public float explainArrowY;
            public float routeStartX;
            public float routeStartY;
            public bool isStartBtn;
            #endregion
        }

        private static string GuideConfigFile
        {
            get
            {
                // When DownloadManager reports an updated guide, the copy under the persistent
                // data path is read instead of the packaged one.
                if (DownloadManager.Singleton.IsUseUpateGuide())
                {
                    return PathUtils.CombinePath(PathUtils.PersistentDataPath, @"guide.xml");
                }
                else
                {
                    return PathUtils.CombinePath(PathUtils.GameConfigWWWPath, "guide.xml");
                }                
            }
        }

        public int Progress
        {
            get { return m_Progress; }
            set 
            {
                // Only assigns; unlike FinishGuide, it neither checks that the value rises nor
                // tells the server.
                if (m_Progress != value)
                {
                    m_Progress = value;
                }
            }
        }        
        #endregion
    }
}
