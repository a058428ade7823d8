/*
 * Implements a snowball that a penguin launches through Move. A snowball with STATUS_MOVE starts
 * hidden and stores its start tile. Each Move brings it back to that tile and shows it, then
 * tweens it to the target over a time scaled by distance. After it arrives, two timers run one
 * after the other: a random wait, then DEAD_DELAY. It then hides, resets its tile to the start and
 * calls the caller's callback. Prepare stops the timers and keeps it visible, and Restore keeps
 * its current tile while clearing that state.
 */
using System;
using System.Collections.Generic;
using Client.Game.DataAsset;
using Client.Game.Map;
using Client.Resource;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Client.Game.Role
{
    public class NpcSnowball : NpcPushObj
    {
        /// <summary>
        /// Status codes compared with the grid status, and friend codes that select a SECOND_LINKS
        /// entry as friend minus 1.
        /// </summary>
        public const int STATUS_IDLE = -1;
        public const int STATUS_MOVE = 0;
        public const int FRIEND_SNOW = 1;
        public const int FRIEND_ICE = 2;

        private int RAND_TIME_MIN = 1;
        private int RAND_TIME_MAX = 3;
        private int DEAD_DELAY = 2;
        private float MOVE_SPD = 0.5f;
        /// <summary>
        /// Default pit textures, replaced by the config list when a row exists.
        /// </summary>
        private List<string> SECOND_LINKS = new List<string>() { "Prefabs/LevelMap/3/Texture/fullpit1", "Prefabs/LevelMap/3/Texture/fullpit2" };

        /// <summary>
        /// Random wait after arrival; m_TimeLine_Thaw holds the following DEAD_DELAY wait.
        /// </summary>
        private TimeLine m_TimeLine;
        private TimeLine m_TimeLine_Thaw;
        private Tween m_CurTweener;
        /// <summary>
        /// Set by Prepare so that a flight still in progress does not start the arrival timers;
        /// cleared by Restore.
        /// </summary>
        private bool m_Prepared;
        /// <summary>
        /// Start tile, only set in Init for STATUS_MOVE. Move and Alive read it, so they need such
        /// a snowball.
        /// </summary>
        private MapRectData m_OldRectData;

        public NpcSnowball()
        {
            m_TimeLine = null;
            m_TimeLine_Thaw = null;
            m_CurTweener = null;
            m_Prepared = false;
            m_OldRectData = null;
        }

        public override void Init()
        {
            base.Init();

            InitDataAsset();

            // Example: friend 2 gives index 1 and the second link; other friend values keep the
            // configured secondary sprite.
            int type = m_MapGridData.friend - 1;
            if (type >= 0 && type < SECOND_LINKS.Count && this.actorInfo.secResLink != null && this.actorInfo.secResLink[0] != null)
            {
                // 这里注意是使用了拷贝构造复制的ActorInfo对象，所以修改时不会影响到SO配置对象
                // 如果不这么干直接修改，会导致运行时的SO里也被修改掉
                this.actorInfo = new ActorConfig.ActorInfo(this.actorInfo);
                this.actorInfo.secResLink[0] = SECOND_LINKS[type];
            }
           

            // A moving snowball stays hidden until its first Move.
            if (m_MapGridData.status == STATUS_MOVE)
            {
                m_Prepared = false;

                m_OldRectData = m_MapRectData.Copy();
                if(gameObject != null)
				{
                    gameObject.SetActive(false);
                }
            }
        }

        private void InitDataAsset()
        {
            DataAsset.NpcSnowballDataAsset npcSnowballDataAsset = (RDataAsset.Singleton.Load("NpcSnowballDataAsset") as DataAsset.NpcSnowballDataAsset);
            if (npcSnowballDataAsset != null)
            {
                DataAsset.NpcSnowballData npcSnowballData = npcSnowballDataAsset.GetData(m_MapGridData.objectId);
                if (npcSnowballData != null)
                {
                    RAND_TIME_MIN = npcSnowballData.randTimeMin;
                    RAND_TIME_MAX = npcSnowballData.randTimeMax;
                    DEAD_DELAY = npcSnowballData.deadDelay;
                    MOVE_SPD = npcSnowballData.spd;
                    SECOND_LINKS = npcSnowballData.secondLinks;
                }
            }
        }

        public void Move(MapRectData rectData, Action onDead)
        {
            // 在开始移动之前复活等待中的雪球
            Alive();

            // Duration uses the x distance, or the y distance when x is 0, times MOVE_SPD.
            // Example: 4 units along x at 0.5 gives 2 seconds.
            Vector3 dis = rectData.GetPosition() - m_OldRectData.GetPosition();
            float spd = (dis.x == 0? Mathf.Abs(dis.y) : Mathf.Abs(dis.x)) * MOVE_SPD;

            // The tile is updated at launch, before the tween reaches it.
            m_MapRectData.CopyTo(rectData);

            m_CurTweener = transform.DOMove(m_MapRectData.GetPosition(), spd).OnComplete(() =>
            {                
                if (!m_Prepared)
                {
                    OnArrive(onDead);
                }
            });
        }

        /// <summary>
        /// Clears the timers and the tween handle, shows the object and snaps both its map tile and
        /// transform back to the start tile.
        /// </summary>
        private void Alive()
        {
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
            }
            if (m_TimeLine_Thaw != null)
            {
                TimerManager.UnRegister(m_TimeLine_Thaw);
                m_TimeLine_Thaw = null;
            }
            if (m_CurTweener != null)
            {
                DOTween.Kill(m_CurTweener, true);
                m_CurTweener = null;
            }
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }

            m_MapRectData = null;
            m_MapRectData = m_OldRectData.Copy();
            transform.position = m_OldRectData.GetPosition();
        }

        private void OnArrive(Action onDead)
        {
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }

            // Example with the defaults: a wait of 1 or 2 timer units, then DEAD_DELAY more in
            // Thaw, so 3 or 4 in all at the target.
            int delay = UnityEngine.Random.Range(RAND_TIME_MIN, RAND_TIME_MAX);
            m_TimeLine = TimerManager.Register(delay, (timeLine) =>
            {
                Thaw(onDead);
            });
        }

        private void Thaw(Action onDead)
        {
            if (m_TimeLine_Thaw != null)
            {
                TimerManager.UnRegister(m_TimeLine_Thaw);
                m_TimeLine_Thaw = null;
            }

            m_TimeLine_Thaw = TimerManager.Register(DEAD_DELAY, (timeLine) =>
            {
                Dead(onDead);
            });
        }

        /// <summary>
        /// With no callback, as in the penguin's guide throw, the snowball stays shown at its
        /// target.
        /// </summary>
        private void Dead(Action onDead)
        {
            if (onDead != null)
            {
                m_MapRectData = null;
                m_MapRectData = m_OldRectData.Copy();

                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }

                // The callback runs last, after the tile is reset to the start and the object is
                // hidden.
                onDead();
            }
        }

        /// <summary>
        /// Moving snowballs only: the prepared flag stops the arrival logic of any flight still
        /// running, both timers are cancelled, and the object is shown.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            if (m_MapGridData.status == STATUS_MOVE)
            {
                m_Prepared = true;
                if (m_TimeLine != null)
                {
                    TimerManager.UnRegister(m_TimeLine);
                }
                if (m_TimeLine_Thaw != null)
                {
                    TimerManager.UnRegister(m_TimeLine_Thaw);
                    m_TimeLine_Thaw = null;
                }
                if (gameObject != null)
                {
                    gameObject.SetActive(true);
                }
            }
        }

        public override void Restore()
        {
            if (m_MapGridData.status == STATUS_MOVE)
            {
                // The current tile is saved before base.Restore and put back after it, so whatever
                // the base does to m_MapRectData is undone.
                var oldPos = m_MapRectData.Copy();
                base.Restore();

                m_MapRectData = null;
                m_MapRectData = oldPos.Copy();
                oldPos = null;

                m_Prepared = false;
                if (m_TimeLine != null)
                {
                    TimerManager.UnRegister(m_TimeLine);
                }
                if (m_TimeLine_Thaw != null)
                {
                    TimerManager.UnRegister(m_TimeLine_Thaw);
                    m_TimeLine_Thaw = null;
                }

            }
            else
            {
                base.Restore();
            }
        }

        /// <summary>
        /// Cancels both timers and kills the tween without completing it, so OnArrive is not
        /// reached.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (m_TimeLine != null)
            {
                TimerManager.UnRegister(m_TimeLine);
            }
            if (m_TimeLine_Thaw != null)
            {
                TimerManager.UnRegister(m_TimeLine_Thaw);
                m_TimeLine_Thaw = null;
            }
            if(m_CurTweener != null)
            {
                m_CurTweener.Kill(false);
                m_CurTweener = null;
            }
        }
    }
}
