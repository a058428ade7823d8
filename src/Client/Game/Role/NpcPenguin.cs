/*
 * Implements a penguin that throws a companion NpcSnowball along a straight track of DropSnowball
 * tiles. Outside the map editor scene, Init creates the snowball from the grid's target id. Start
 * collects the track once by walking from the penguin's tile in the first direction that has such
 * tiles. Each StartMove picks a random track tile and passes StartMove to the snowball's Move as
 * its callback, so the snowball's death triggers the next throw. In guide mode a single throw goes
 * to the nearest tile and passes no callback.
 */
using System;
using System.Collections.Generic;
using Client.Game.DataAsset;
using Client.Game.Map;
using Client.Resource;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Client.Game.Role
{
    public class NpcPenguin : NpcNormal, INpcMove
    {
        private int RAND_TIME_MIN = 1;
        private int RAND_TIME_MAX = 3;

        /// <summary>
        /// Stays null when the target id is not positive or in the editor scene, and then StartMove
        /// and DoGuide do nothing.
        /// </summary>
        private NpcSnowball m_Friend;
        private MapRectData m_TargetRectData;
        /// <summary>
        /// Track tiles in order, from nearest to farthest.
        /// </summary>
        private List<MapRectData> m_RouteList;
        private bool m_bInitRoute;

        public NpcPenguin()
        {

        }

        public override void Init()
        {
            base.Init();

            InitDataAsset();

            m_RouteList = new List<MapRectData>();
            m_bInitRoute = false;
            // The snowball's grid data is a copy of the penguin's with objectId, direction, layer
            // and status changed. Status 0 equals NpcSnowball.STATUS_MOVE, so the snowball hides
            // and remembers its start tile in its own Init.
            MapGridData mapGridData = new MapGridData();
            mapGridData.CopyTo(m_MapGridData);
            mapGridData.direct = 1;
            mapGridData.objectId = m_MapGridData.target;
            mapGridData.orderLayer = mapGridData.orderLayer + 1;
            mapGridData.status = 0;
            if (m_MapGridData.target > 0)
            {
                if(SceneManager.GetActiveScene().name != "_MapEditorScene")
				{
                    m_Friend = MapMgr.Singleton.CreateMapObject<NpcSnowball>(m_MapGridData.target, mapGridData);
                }
            }
        }

        private void InitDataAsset()
        {
            DataAsset.NpcPenguinDataAsset npcPenguinDataAsset = (RDataAsset.Singleton.Load("NpcPenguinDataAsset") as DataAsset.NpcPenguinDataAsset);
            if (npcPenguinDataAsset != null)
            {
                DataAsset.NpcPenguinData npcPenguinData = npcPenguinDataAsset.GetData(m_MapGridData.objectId);
                if (npcPenguinData != null)
                {
                    RAND_TIME_MIN = npcPenguinData.randTimeMin;
                    RAND_TIME_MAX = npcPenguinData.randTimeMax;
                }
            }
        }

        public override void Start()
        {
            base.Start();

            if (SceneManager.GetActiveScene().name != "_MapEditorScene")
            {
                m_TargetRectData = CollectRoad(m_MapRectData);
                // With no track next to the penguin there is no target, or it equals its own tile,
                // and it never starts throwing.
                if (m_TargetRectData == null || m_TargetRectData.EqualPoint(m_MapRectData))
                    return;

                if (IsInGuide())
				{
                    DoGuide();
				}
				else
				{
                    StartMove();
                }
            }
        }

        public bool IsInGuide()
        {
            return GuideConfig.Singleton.IsInGuide();
        }

        public void DoGuide()
		{
            // isGuide forces index 0, the tile next to the penguin.
            m_TargetRectData = CollectRoad(m_MapRectData, true);
            if (m_Friend == null || m_TargetRectData == null)
                return;
            // A null callback means the snowball's Dead does nothing, so the snowball stays at the
            // target until FinishGuide starts the loop.
            m_Friend.Move(m_TargetRectData, null);
        }

        public void FinishGuide()
		{
            StartMove();
		}

        public void StartMove()
        {
            m_TargetRectData = CollectRoad(m_MapRectData);
            if (m_Friend == null || m_TargetRectData == null)
                return;
            // Passing StartMove as the snowball's onDead makes the throws repeat without end.
            m_Friend.Move(m_TargetRectData, StartMove);
        }

        /// <summary>
        /// Builds the track on the first call and stops at the first direction, from Top to Left,
        /// that yields any tile. Example: if Top has none and Right has 3, the route is those 3
        /// tiles, and Bottom and Left are never checked. An empty route returns null.
        /// </summary>
        protected MapRectData CollectRoad(MapRectData curPoint, bool isGuide = false)
        {
            MapRectData target = null;

            if (!m_bInitRoute)
            {
                m_bInitRoute = true;
                for (int i = (int)DirectionType.Top; i <= (int)DirectionType.Left; i++)
                {
                    if (m_RouteList.Count > 0)
                        break;
                    CollectRoadList(curPoint, (DirectionType)i);
                }
            }

            if (m_RouteList.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, m_RouteList.Count);
                if (isGuide)
                    rand = 0;
                target = m_RouteList[rand].Copy();
                if (target != null)
                {
                    target.EqualPoint(m_MapRectData);
                    return target;
                }
            }
            return target;
        }

        /// <summary>
        /// Walks forward while the next tile is DropSnowball and returns the last such tile, or
        /// curPoint when the very next tile is not one.
        /// </summary>
        protected MapRectData CollectRoad(MapRectData curPoint, DirectionType lastDirect)
        {
            MapRectData mapRect = MapHelper.GetForwardRect(curPoint, lastDirect);
            if (Actor.HasType(MapHelper.CheckObstacle(mapRect), ObstaclesType.DropSnowball))
            {
                return CollectRoad(mapRect, lastDirect);
            }
            return curPoint;
        }

        /// <summary>
        /// Recursion adds each consecutive DropSnowball tile and stops at a null tile or the first
        /// other tile.
        /// </summary>
        protected void CollectRoadList(MapRectData curPoint, DirectionType lastDirect)
        {
            MapRectData mapRect = MapHelper.GetForwardRect(curPoint, lastDirect);
            if (mapRect == null) return;
            if (Actor.HasType(MapHelper.CheckObstacle(mapRect), ObstaclesType.DropSnowball))
            {
                m_RouteList.Add(mapRect);
                CollectRoadList(mapRect, lastDirect);
                return;
            }
            return;
        }

        public override void Restore()
        {
            base.Restore();
            // The track is already built, so this only starts a new throw.
            StartMove();
        }
    }
}
