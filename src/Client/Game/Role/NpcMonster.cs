/*
 * Implements a monster NPC that has hit points, shows them as HP sprites and wanders along a short
 * strip of tiles. Init reads tuning values from config, takes its blood from actorInfo, creates
 * the VisionNpcMonster component (in guide mode or not) and builds the HP row under the "HP"
 * child. Each "attack_object" message removes one point and hides the monster at zero. Movement is
 * a loop: StartMove registers a random-delay timer, and the timer moves the monster one tile. The
 * tween's completion then calls StartMove again, until StopMove sets the pause flag. Prepare
 * pauses the monster and can re-roll its blood, and Restore refills it and restarts the loop.
 */
using System;
using System.Collections.Generic;
using Client.Game.Map;
using Client.Game.Vision;
using Client.Resource;
using UnityEngine;
using DG.Tweening;

namespace Client.Game.Role
{
    public class NpcMonster : Npc, INpcMove
    {
        /// <summary>
        /// HP_FULL_PATH is used both as a prefab path when the row is built and as a sprite path
        /// when it is refilled; HP_EMPTY_PATH is only loaded as a sprite.
        /// </summary>
        public static string HP_FULL_PATH = "Prefabs/Textures/hp_fill";
        public static string HP_EMPTY_PATH = "Prefabs/Textures/hp_empty";
        public static string HP_RAND_PATH = "Prefabs/Textures/hp_rand";

        /// <summary>
        /// Defaults that InitDataAsset replaces when a config row exists; Unity's integer
        /// Random.Range excludes the upper bound, so the default delay is 1 or 2.
        /// </summary>
        protected int RAND_TIME_MIN = 1;
        protected int RAND_TIME_MAX = 3;
        protected int RAND_BLOOD_MIN = 1;
        protected int RAND_BLOOD_MAX = 9;
        protected int QUESTION_COUNT = 3;

        /// <summary>
        /// Remaining hit points; SubBloodView also uses it as the index of the HP sprite to empty.
        /// </summary>
        private int m_Blood;
        /// <summary>
        /// Above this count, every HP sprite is drawn at double scale.
        /// </summary>
        private const int BLOOD_COLUMN = 5;
        protected bool IS_RAND_BLOOD = false;
        /// <summary>
        /// Set by StopMove and cleared only in Restore; both StartMove and its timer callback check
        /// it.
        /// </summary>
        private bool m_Pause;
        /// <summary>
        /// Holds the move sequence so Restore can kill it.
        /// </summary>
        private Tween m_CurTweener;
        private TimeLine m_TimeLine = null;
        private List<SpriteRenderer> m_BloodSprite;
        protected VisionNpcMonster m_vnm;
        /// <summary>
        /// Built once by InitRoute and left empty if no matching grid is found.
        /// </summary>
        protected List<MapPointData> m_RouteList;
        protected bool m_bInitRoute;

        public NpcMonster()
        {
            // OR keeps any flags the base class already set and adds the Moster flag.
            m_ObstaclesType |= ObstaclesType.Moster;
            
            m_Blood = 0;
            m_Pause = false;
            m_bInitRoute = false;
        }

        public override void Init()
        {
            base.Init();

            // Must run before InitBloodView, because the random-blood flag and QUESTION_COUNT
            // decide which sprites are built.
            InitDataAsset();

            m_Blood = actorInfo.blood;

            // Both branches create m_vnm, which BeAttack and Restore use without a null check.
            if (IsInGuide())
			{
                DoGuide();
            }
            else
            {
                InitAnimator();
            }
            InitBloodView();
        }

        /// <summary>
        /// Looks up the row by the grid's objectId; if the asset or the row is missing, the field
        /// defaults stay.
        /// </summary>
        protected virtual void InitDataAsset()
        {
            DataAsset.NpcSnowMonsterDataAsset npcSnowMonsterDataAsset = (RDataAsset.Singleton.Load("NpcSnowMonsterDataAsset") as DataAsset.NpcSnowMonsterDataAsset);
            if (npcSnowMonsterDataAsset != null)
            {
                DataAsset.NpcSnowMonsterData npcSnowMonsterData = npcSnowMonsterDataAsset.GetData(m_MapGridData.objectId);
                if (npcSnowMonsterData != null)
                {
                    RAND_TIME_MIN = npcSnowMonsterData.randTimeMin;
                    RAND_TIME_MAX = npcSnowMonsterData.randTimeMax;
                    IS_RAND_BLOOD = npcSnowMonsterData.isRandBlood;
                    RAND_BLOOD_MIN = npcSnowMonsterData.randBloodMin;
                    RAND_BLOOD_MAX = npcSnowMonsterData.randBloodMax;
                    QUESTION_COUNT = npcSnowMonsterData.qustionCount;
                }
            }
        }

        /// <summary>
        /// The flag is set before the search, so a failed search is never retried and the route
        /// stays empty for good.
        /// </summary>
        protected virtual void InitRoute()
		{
            if(!m_bInitRoute)
			{
                m_bInitRoute = true;
                m_RouteList = new List<MapPointData>();

                MapGridData target = null;
                // The first grid with the same friend id that carries the DropSnowMonster obstacle
                // becomes the strip to walk.
                List<MapGridData> mapGridDatas = MapHelper.GetGridByFriend(m_MapGridData.friend, m_MapGridData.objectId);

                foreach (MapGridData mapGrid in mapGridDatas)
                {
                    if (HasType(MapHelper.CheckObstacle(mapGrid), ObstaclesType.DropSnowMonster))
                    {
                        target = mapGrid;
                        break;
                    }
                }

                if(target == null)  return;

                // A wide grid gives a horizontal route and a tall one gives a vertical route; a
                // 1x1 grid adds nothing. Example: a grid at (3,5) with width 3 gives (3,5), (4,5),
                // (5,5).
                if (target.width > 1)
                {
                    for (int i = 0; i < target.width; i++)
                    {
                        var point = new MapPointData();
                        point.x = target.x + i;
                        point.y = target.y;
                        m_RouteList.Add(point);
                    }
                }
                else if(target.height > 1)
                {
                    for (int i = 0; i < target.height; i++)
                    {
                        var point = new MapPointData();
                        point.x = target.x;
                        point.y = target.y + i;
                        m_RouteList.Add(point);
                    }
                }
            }
        }

        /// <summary>
        /// Only grid status 1 starts the movement timer here.
        /// </summary>
        protected virtual void InitAnimator()
        {
            m_vnm = gameObject.AddComponent<VisionNpcMonster>();
            m_vnm.Init(m_MapGridData.direct, m_MapGridData.status);
            if (m_MapGridData.status == 1)
                StartMove();
        }
        
        /// <summary>
        /// Without an "HP" child nothing is built. In fixed mode there is one full sprite per
        /// point. In random mode QUESTION_COUNT question sprites are built and m_BloodSprite stays
        /// null, as it also does when blood is 0.
        /// </summary>
        protected void InitBloodView()
		{
            var hpTrans = transform.Find("HP");
            if (hpTrans != null)
			{
                if(!IS_RAND_BLOOD)
                {
                    if (m_Blood > 0)
                    {
                        m_BloodSprite = new List<SpriteRenderer>();
                        for (int j = 0; j < m_Blood; j++)
                        {
                            var sprite = RPrefab.Singleton.Instantiate(HP_FULL_PATH, hpTrans);
                            sprite.AddComponent<RectTransform>();
                            // Example: 7 points gives seven sprites each at scale 2, while 3
                            // points keeps the normal scale.
                            if (m_Blood > BLOOD_COLUMN)
                            {
                                sprite.transform.localScale = Vector3.one * 2;
                            }
                            m_BloodSprite.Add(sprite.GetComponent<SpriteRenderer>());
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < QUESTION_COUNT; j++)
                    {
                        var sprite = RPrefab.Singleton.Instantiate(HP_RAND_PATH, hpTrans);
                        sprite.AddComponent<RectTransform>();
                    }
                }
            }
        }

        /// <summary>
        /// Turns every sprite back to the full image after a restore; random mode has no tracked
        /// sprites.
        /// </summary>
        protected void ResetBloodView()
        {
            if (IS_RAND_BLOOD) return;

            for (int i = 0; i < m_BloodSprite.Count; i++)
			{
                if (m_BloodSprite[i] != null)
                {
                    m_BloodSprite[i].sprite = RTexture.Singleton.LoadSprite(HP_FULL_PATH);
                }
            }
        }

        /// <summary>
        /// Runs after BeAttack has already decremented m_Blood, so the index is the point just
        /// lost. Example: 3 points, one hit, then m_Blood is 2 and the third sprite is emptied.
        /// Indexes out of range are ignored.
        /// </summary>
        protected void SubBloodView()
        {
            if (IS_RAND_BLOOD) return;

            if (m_BloodSprite != null && m_Blood >= 0 && m_Blood < m_BloodSprite.Count)
            {
                if (m_BloodSprite[m_Blood] != null)
                {
                    m_BloodSprite[m_Blood].sprite = RTexture.Singleton.LoadSprite(HP_EMPTY_PATH);
                }
            }
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if ("attack_object".Equals(key))
			{
                BeAttack();
            }
        }

        /// <summary>
        /// Blood is clamped at 0. CheckDead is passed as the second callback to the vision
        /// component only on the hit that reaches zero.
        /// </summary>
        public void BeAttack()
        {
            m_Blood--;
            if (m_Blood <= 0)
			{
                m_Blood = 0;

                m_vnm.BeAttack(SubBloodView, CheckDead);
            }
			else
			{
                m_vnm.BeAttack(SubBloodView, null);
			}
        }

        /// <summary>
        /// Reads m_Blood again when the callback runs, not the value BeAttack saw, and only then
        /// hides the monster.
        /// </summary>
        private void CheckDead()
        {
            if (m_Blood <= 0)
            {
                m_Blood = 0;

                Dead();
            }
        }

        public override void Restore()
        {
            base.Restore();

            // The base class can turn restoring off through m_RestoreEnable, and then nothing here
            // is reset.
            if (!m_RestoreEnable) return;

            m_Blood = actorInfo.blood;
            ResetBloodView();
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
            m_vnm.Restore();
            // Turns the monster back to the direction stored in its grid data.
            m_vnm.Rotate(m_MapGridData.direct, false);
            
            if (!m_RestoreEnable) return;

            m_Pause = false;
            if (m_CurTweener != null)
            {
                // Killing without completing means OnComplete does not fire, so the old tween
                // cannot call StartMove a second time.
                m_CurTweener.Kill(false);
            }
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
            // Starts a fresh timer chain now that the pause flag is cleared.
            StartMove();
        }

        public void Dead()
        {
            // Clearing the obstacle flag is what IsDead reports as death.
            isObstacle = false;
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }

        public override bool IsDead()
        {
            return !isObstacle;
        }

        public void StartMove()
        {
            if (m_Pause) return;
            // Example: with min 1 and max 3, the delay is 1 or 2; a config max equal to min gives
            // that exact value.
            int delay = UnityEngine.Random.Range(RAND_TIME_MIN, RAND_TIME_MAX);
            m_TimeLine = TimerManager.Register(delay, (timeLine) =>
            {
                // InitRoute is called on every tick but only builds the route the first time.
                InitRoute();
                // The monster moves only once the timeline has ended and no StopMove has happened
                // since it was registered.
                if (timeLine.IsEnd() && !m_Pause)
                {
                    MoveToNextPoint();
                }
            });
        }

        /// <summary>
        /// Only raises the flag; pending timers and tweens are left running and check it
        /// themselves.
        /// </summary>
        public void StopMove()
        {
            m_Pause = true;
        }

        /// <summary>
        /// Finds the current tile's index in the route and returns its route neighbours. If the
        /// tile is not on the route, index 0 is assumed. Example: on a 3-tile route the middle tile
        /// yields both ends, and an end tile yields only the middle.
        /// </summary>
        protected virtual List<MapPointData> GetAroundPoint()
        {
            var rectList = new List<MapPointData>();

            int curIndex = 0;
            for(int i = 0; i < m_RouteList.Count; i++)
			{
                if(m_RouteList[i].EqualPoint(m_MapRectData))
				{
                    curIndex = i;
                    break;
				}
			}

            if (curIndex - 1 >= 0)
            {
                rectList.Add(m_RouteList[curIndex - 1]);
            }
            if(curIndex + 1 < m_RouteList.Count)
			{
                rectList.Add(m_RouteList[curIndex + 1]);
            }
            return rectList;
        }

        protected virtual void MoveToNextPoint()
        {
            List<MapPointData> rectList = GetAroundPoint();
            // An empty list ends the move loop, because StartMove is only called again from the
            // tween's completion.
            if (rectList == null || rectList.Count == 0) return;
            int index = UnityEngine.Random.Range(0, rectList.Count);
            MapPointData target = rectList[index];
            while(target.EqualPoint(m_MapRectData))
            {
                index = UnityEngine.Random.Range(0, rectList.Count);
                target = rectList[index];
            }

            // Facing is decided from the current yaw; a yaw that is not exactly 0, 90, 180 or 270
            // skips every Rotate call.
            float r = transform.localRotation.eulerAngles.y % 360;

            // Direction codes used below: 1 for larger y, 2 for larger x, 3 for smaller y, 4 for
            // smaller x. For each yaw one case has no Rotate call and keeps the current facing:
            // larger y at 0, larger x at 90, smaller y at 180, smaller x at 270.
            if(r.Equals(0))
			{
                if (target.y < m_MapRectData.y)
                {
                    m_vnm.Rotate(3, false);
                }
                else if (target.y == m_MapRectData.y)
                {
                    if(target.x < m_MapRectData.x)
                    {
                        m_vnm.Rotate(4, false);
                    }
                    if(target.x > m_MapRectData.x)
                    {
                        m_vnm.Rotate(2, false);
                    }
                }
            }
            else if(r.Equals(90))
			{
                if (target.x < m_MapRectData.x)
                {
                    m_vnm.Rotate(4, false);
                }
                else if (target.x == m_MapRectData.x)
                {
                    if (target.y > m_MapRectData.y)
                    {
                        m_vnm.Rotate(1, false);
                    }
                    if (target.y < m_MapRectData.y)
                    {
                        m_vnm.Rotate(3, false);
                    }
                }
            }
            else if(r.Equals(180))
			{
                if (target.y > m_MapRectData.y)
                {
                    m_vnm.Rotate(1, false);
                }
                else if (target.y == m_MapRectData.y)
                {
                    if (target.x < m_MapRectData.x)
                    {
                        m_vnm.Rotate(4, false);
                    }
                    if (target.x > m_MapRectData.x)
                    {
                        m_vnm.Rotate(2, false);
                    }
                }
            }
            else if(r.Equals(270))
			{
                if (target.x > m_MapRectData.x)
                {
                    m_vnm.Rotate(2, false);
                }
                else if (target.x == m_MapRectData.x)
                {
                    if (target.y > m_MapRectData.y)
                    {
                        m_vnm.Rotate(1, false);
                    }
                    if (target.y < m_MapRectData.y)
                    {
                        m_vnm.Rotate(3, false);
                    }
                }
            }

            // The target takes the monster's z, and m_MapRectData takes the target's values before
            // the tween; the tween then uses it as the destination.
            target.z = m_MapGridData.z;
            m_MapRectData.CopyTo(target);

            m_vnm.UpdateToStatus(NpcAnimStatus.Move);

            // A one-second move; on completion the monster goes back to Idle and StartMove
            // schedules the next step.
            var sq = DOTween.Sequence();
            sq.Append(transform.DOMove(m_MapRectData.GetPosition(), 1).OnComplete(() =>
            {
                m_vnm.UpdateToStatus(NpcAnimStatus.Idle);
                StartMove();
            }));
            m_CurTweener = sq;
        }

        public override void Prepare()
        {
            base.Prepare();

            if(IS_RAND_BLOOD)
			{
                // Example with the default bounds: a value from 1 to 8, because the upper bound is
                // excluded.
                m_Blood = UnityEngine.Random.Range(RAND_BLOOD_MIN, RAND_BLOOD_MAX);
            }           

            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
            // A tween already under way still completes, but its StartMove call returns at once
            // because of the pause.
            StopMove();
        }

        public override void Destroy()
        {
            base.Destroy();

            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
        }

        public bool IsInGuide()
        {
            return GuideConfig.Singleton.IsInGuide();
        }

        /// <summary>
        /// Sets up the vision component with status 0 and does not start moving, so the monster
        /// stays still until FinishGuide.
        /// </summary>
        public void DoGuide()
		{
            m_vnm = gameObject.AddComponent<VisionNpcMonster>();
            m_vnm.Init(m_MapGridData.direct, 0);
        }

        /// <summary>
        /// Runs the normal animator setup, which starts moving when the grid status is 1.
        /// </summary>
        public void FinishGuide()
		{
            InitAnimator();
        }
    }
}
