/*
 * Static map queries and lifecycle calls. Obstacle and actor lookups at a cell combine results
 * from MapMgr, NpcMgr and PlayerMgr, and the direction helpers work on numbers 1 to 4. The forward
 * helpers build the cell or the one-cell-thick strip beside a point or rectangle, and return null
 * when MapMgr reports it off the map. Friend searches scan the map data's objects, then its
 * objectExs. Start, Prepare, Over, Restore and Clear forward to the NPC, player and map managers
 * in that fixed order.
 */
using Client.Game.Map;
using Client.Game.Role;
using System.Collections.Generic;
using UnityEngine;
namespace Client.Game
{
    public static class MapHelper
    {

        /// <summary>
        /// 检测给定点是否有障碍物，以及障碍物类型
        /// </summary>
        /// <param name="mapPointData"></param>
        /// <returns></returns>
        public static ObstaclesType CheckObstacle(MapPointData mapPointData)
        {
            // There is no null check here, unlike GetActor: a null point throws
            // NullReferenceException.
            return CheckObstacle(mapPointData.x, mapPointData.y);
        }

        /// <summary>
        /// 检测给定点是否有障碍物，以及障碍物类型
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static ObstaclesType CheckObstacle(int x, int y)
        {
            ObstaclesType mapType = MapMgr.Singleton.CheckObstacle(x, y);
            // When Actor.HasType reports None for the result so far, the next manager's value
            // replaces it; otherwise that value is OR-ed in. Example: the map says None and an NPC
            // reports a blocking flag, so the result is that flag alone, and the players' flags
            // are then OR-ed onto it.
            if (Actor.HasType(mapType, ObstaclesType.None))
            {
                mapType = NpcMgr.Singleton.CheckObstacle(x, y);
            }
            else
            {
                mapType |= NpcMgr.Singleton.CheckObstacle(x, y);
            }
            if (Actor.HasType(mapType, ObstaclesType.None))
            {
                mapType = PlayerMgr.Singleton.CheckObstacle(x, y);
            }
            else
            {
                mapType |= PlayerMgr.Singleton.CheckObstacle(x, y);
            }
            return mapType;
        }

        /// <summary>
        /// 获取给定点的Actor列表
        /// </summary>
        /// <param name="mapPointData"></param>
        /// <returns></returns>
        public static List<Actor> GetActor(MapPointData mapPointData)
        {
            // A null point gives null here instead of reaching the lookup.
            if (mapPointData == null)
            {
                return null;
            }
            return GetActor(mapPointData.x, mapPointData.y);
        }

        /// <summary>
        /// 获取给定点的Actor列表
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static List<Actor> GetActor(int x, int y)
        {
            // Builds a new list on each call, filled in order with the grid's own actors, then
            // NPCs, then players found at the cell with the ObstaclesType.All filter.
            List<Actor> actors = new List<Actor>();

            MapGrid mapGrid = MapMgr.Singleton.GetMapGrid(x, y);
            actors.AddRange(mapGrid.actors);

            List<Npc> npcs = NpcMgr.Singleton.GetActors(x, y, ObstaclesType.All);
            for (int i = 0; i < npcs.Count; i++)
            {
                actors.Add(npcs[i]);
            }

            List<Player> players = PlayerMgr.Singleton.GetActors(x, y, ObstaclesType.All);
            for (int i = 0; i < players.Count; i++)
            {
                actors.Add(players[i]);
            }
            return actors;
        }

        /// <summary>
        /// 方向朝向角度
        /// </summary>
        /// <param name="direct"></param>
        /// <returns></returns>
        public static int GetDegreeForDircet(int direct)
        {
            // Mapping: 2 gives 90, 3 gives 180, 4 gives -90, and any other value, 1 included,
            // gives 0.
            int degree = 0;   //东
            if (direct == 3)
            {
                degree = 180; //西
            }
            else if (direct == 2)
            {
                degree = 90;  //北
            }
            else if (direct == 4)
            {
                degree = -90; //南
            }
            return degree;
        }

        /// <summary>
        /// 旋转物体朝向
        /// </summary>
        /// <param name="direct"></param>
        /// <returns></returns>
        public static Quaternion RotateObject(int direct)
        {
            // Zero or negative directions give no rotation; other values become a rotation about
            // the Y axis only.
            if (direct <= 0)
            {
                return Quaternion.identity;
            }
            int degree = GetDegreeForDircet(direct);
            return Quaternion.Euler(0, degree, 0);
        }

        /// <summary>
        /// 获取给定方向的方向朝向
        /// </summary>
        /// <param name="cur"></param>
        /// <param name="relative"></param>
        /// <returns></returns>
        public static DirectionType GetRelativeDirect(DirectionType cur,DirectionType relative)
        {
            // Directions are treated as 1 to 4. One step up is a Right turn, one step down is a
            // Left turn, and two steps down is a reversal; Up keeps the current direction.
            int cnt = (int)cur;
            switch (relative)
            {
                case DirectionType.Down:
                    cnt -= 2;
                    break;
                case DirectionType.Right:
                    cnt += 1;
                    break;
                case DirectionType.Left:
                    cnt -= 1;
                    break;
                case DirectionType.Up:
                    break;
                default:
                    break;
            }
            // Wraps the value back into 1 to 4. Examples: 4 turned Right gives 5, and 5 % 4 is 1;
            // 1 turned Left gives 0, which becomes 4 below.
            if (cnt > 4)
            {
                cnt = cnt % 4;
            }
            if (cnt < 1)
            {
                // C# % keeps the sign of the left operand. So 1 reversed gives -1, -1 % 4 is -1,
                // and 4 + -1 is 3.
                cnt = 4 + cnt % 4;
            }
            return (DirectionType)cnt;
        }

        /// <summary>
        /// 获取相对于给定的矩形，给定方向的矩形
        /// </summary>
        /// <param name="mapRectData"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MapRectData GetForwardRect(MapRectData mapRectData, DirectionType type)
        {
            if (mapRectData == null)
            {
                return null;
            }
            int x = mapRectData.x, y = mapRectData.y, width = mapRectData.width, height = mapRectData.height;
            // Builds the one-cell-thick strip along the given side. Example: x=2, y=3, width 2,
            // height 1 turned Right gives x=4, y=3, width 1, height 1; turned Up it gives x=2,
            // y=4, width 2, height 1. Any other type leaves the rectangle as it is.
            switch (type)
            {
                case DirectionType.Down:
                    y -= 1;
                    height = 1;
                    break;
                case DirectionType.Right:
                    x += width;
                    width = 1;
                    break;
                case DirectionType.Up:
                    y += height;
                    height = 1;
                    break;
                case DirectionType.Left:
                    x -= 1;
                    width = 1;
                    break;
                default:
                    break;
            }
            MapRectData result = new MapRectData(x, y, width, height);
            // A strip that MapMgr reports as off the map gives null, so callers must check for it.
            if (MapMgr.Singleton.SubscriptInvalid(result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 获取相对于给定的点，给定方向的点
        /// </summary>
        /// <param name="mapRectData"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static MapPointData GetForwardPoint(MapPointData mapRectData, DirectionType type)
        {
            if (mapRectData == null)
            {
                return null;
            }
            int x = mapRectData.x, y = mapRectData.y;
            switch (type)
            {
                case DirectionType.Down:
                    y -= 1;
                    break;
                case DirectionType.Right:
                    x += 1;
                    break;
                case DirectionType.Up:
                    y += 1;
                    break;
                case DirectionType.Left:
                    x -= 1;
                    break;
                default:
                    break;
            }
            // The neighbour cell is returned only when MapMgr accepts it; a step off the map gives
            // null.
            if (MapMgr.Singleton.SubscriptInvalid(x, y))
            {
                return null;
            }
            return new MapPointData(x, y);
        }

        /// <summary>
        /// 获取相对于给定的矩形，指定方向的，指定阵营的物体GridData
        /// </summary>
        /// <param name="mapRectData"></param>
        /// <param name="type"></param>
        /// <param name="friendId"></param>
        /// <returns></returns>
        public static List<MapGridData> GetForwardGridByFriend(MapRectData mapRectData, DirectionType type,int friendId)
        {
            if (mapRectData == null)
            {
                return null;
            }
            // Both lists are scanned in full on each call, objects first, so their matches come
            // before objectExs matches in the result.
            var objects = MapMgr.Singleton.mapData.objects;
            var objectExs = MapMgr.Singleton.mapData.objectExs;
            List<MapGridData> resultObjects = new List<MapGridData>();
            int x = mapRectData.x, y = mapRectData.y, width = mapRectData.width, height = mapRectData.height;
            // Builds the same strip as GetForwardRect, but an off-map strip does not return null;
            // the list is simply empty when nothing matches.
            switch (type)
            {
                case DirectionType.Down:
                    y -= 1;
                    height = 1;
                    break;
                case DirectionType.Right:
                    x += width;
                    width = 1;
                    break;
                case DirectionType.Up:
                    y += height;
                    height = 1;
                    break;
                case DirectionType.Left:
                    x -= 1;
                    width = 1;
                    break;
                default:
                    break;
            }

            foreach(var item in objects)
            {
                // An object matches only when its x and y equal the strip's origin cell, its
                // friend equals friendId, and MapMgr does not report it invalid.
                if(item.x == x && item.y == y && item.friend == friendId && !MapMgr.Singleton.SubscriptInvalid(item))
                {
                    resultObjects.Add(item);
                }
            }
            foreach (var item in objectExs)
            {
                if (item.x == x && item.y == y && item.friend == friendId && !MapMgr.Singleton.SubscriptInvalid(item))
                {
                    resultObjects.Add(item);
                }
            }
            return resultObjects;
        }

        /// <summary>
        /// 根据阵营获取全部GridData列表
        /// </summary>
        /// <param name="friendId">阵营</param>
        /// <param name="rejectId">排除的物体ID</param>
        /// <returns></returns>
        public static List<MapGridData> GetGridByFriend(int friendId, int rejectId)
        {
            var objects = MapMgr.Singleton.mapData.objects;
            var objectExs = MapMgr.Singleton.mapData.objectExs;
            List<MapGridData> resultObjects = new List<MapGridData>();
            foreach (var item in objects)
            {
                // Matches every object with this friend value except the one whose objectId equals
                // rejectId. The list is empty, never null, when none match.
                if (item.friend == friendId && item.objectId != rejectId && !MapMgr.Singleton.SubscriptInvalid(item))
                {
                    resultObjects.Add(item);
                }
            }
            foreach (var item in objectExs)
            {
                if (item.friend == friendId && item.objectId != rejectId && !MapMgr.Singleton.SubscriptInvalid(item))
                {
                    resultObjects.Add(item);
                }
            }
            return resultObjects;
        }

        /// <summary>
        /// Each lifecycle call below forwards to NpcMgr, PlayerMgr and MapMgr, in that order.
        /// </summary>
        public static void Start()
        {
            NpcMgr.Singleton.Start();
            PlayerMgr.Singleton.Start();
            MapMgr.Singleton.Start();
        }

        public static void Prepare()
        {
            NpcMgr.Singleton.Prepare();
            PlayerMgr.Singleton.Prepare();
            MapMgr.Singleton.Prepare();
        }

        public static void Over()
        {           
            NpcMgr.Singleton.Over();
            PlayerMgr.Singleton.Over();
            MapMgr.Singleton.Over();
            
        }

        public static void Restore()
        {
            NpcMgr.Singleton.Restore();
            PlayerMgr.Singleton.Restore();
            MapMgr.Singleton.Restore();
        }

        public static void Clear()
        {
            NpcMgr.Singleton.Clear();
            PlayerMgr.Singleton.Clear();
            MapMgr.Singleton.Clear();
            // Only Clear also empties GroupMgr; Restore and the other calls leave its groups as
            // they are.
            GroupMgr.Singleton.Clear();
        }
    }
}
