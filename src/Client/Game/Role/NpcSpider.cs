/*
 * Implements a spider variant of NpcMonster that reuses its blood, attack and timer loop but moves
 * differently. Instead of a fixed route, each step picks at random an adjacent tile flagged
 * DropSpider. The move has no rotation or animation change. Config supplies only the timing
 * bounds. Because InitAnimator neither initialises the vision component nor starts movement, the
 * loop first runs when Restore calls StartMove.
 */
using System;
using System.Collections.Generic;
using Client.Game.Map;
using Client.Game.Vision;
using Client.Resource;
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;

namespace Client.Game.Role
{
    public class NpcSpider : NpcMonster
    {
        private bool m_Pause;
        private Tweener m_CurTweener;
        private TimeLine m_TimeLine;

        public NpcSpider()
        {

        }

        /// <summary>
        /// Only the delay bounds are read; blood and question settings keep the base defaults.
        /// </summary>
        protected override void InitDataAsset()
        {
            DataAsset.NpcSpiderDataAsset npcSpiderDataAsset = (RDataAsset.Singleton.Load("NpcSpiderDataAsset") as DataAsset.NpcSpiderDataAsset);
            if (npcSpiderDataAsset != null)
            {
                DataAsset.NpcSpiderData npcSpiderData = npcSpiderDataAsset.GetData(m_MapGridData.objectId);
                if (npcSpiderData != null)
                {
                    RAND_TIME_MIN = npcSpiderData.randTimeMin;
                    RAND_TIME_MAX = npcSpiderData.randTimeMax;
                }
            }
        }

        /// <summary>
        /// Unlike the base, the vision component is not initialised and StartMove is not called.
        /// </summary>
        protected override void InitAnimator()
        {
            m_vnm = gameObject.AddComponent<VisionNpcMonster>();
        }

        /// <summary>
        /// Checks the four directions from Top to Left and adds the forward point for each
        /// DropSpider tile, so 0 to 4 entries.
        /// </summary>
        protected override List<MapPointData> GetAroundPoint()
        {
            var rectList = new List<MapPointData>();
            for (int i = (int)DirectionType.Top; i <= (int)DirectionType.Left; i++)
            {
                if (HasType(MapHelper.CheckObstacle(MapHelper.GetForwardRect(m_MapRectData, (DirectionType)i)), ObstaclesType.DropSpider))
                {
                    var mapPointData = MapHelper.GetForwardPoint(m_MapRectData, (DirectionType)i);
                    rectList.Add(mapPointData);
                }
            }

            return rectList;
        }

        protected override void MoveToNextPoint()
        {
            List<MapPointData> rectList = GetAroundPoint();

            // No DropSpider neighbour ends the loop, since StartMove is only called from the
            // tween's completion.
            if (rectList == null || rectList.Count == 0) return;

            int index = UnityEngine.Random.Range(0, rectList.Count);
            MapPointData target = rectList[index];
            while (target.EqualPoint(m_MapRectData))
            {
                index = UnityEngine.Random.Range(0, rectList.Count);
                target = rectList[index];
            }
            
            target.z = m_MapGridData.z;
            m_MapRectData.CopyTo(target);

            // A one-second step, after which StartMove schedules the next random step.
            m_CurTweener = transform.DOMove(m_MapRectData.GetPosition(), 1).OnComplete(() =>
            {
                StartMove();
            });
        }
    }
}
