/*
 * Sends out NpcDeck objects on a repeating timer, each along a route worked out once at start.
 * Init loads timing and speed for its target, forces status to at least 1 and, outside the map
 * editor scene, fills a one-object pool. Start builds one route for each friend value from friend
 * to friend + status - 1 and starts a one-second first timer. Each timer end builds a deck and
 * registers the next timer, and m_TimeLine holds the only live registration.
 */
using Client.Game.DataAsset;
using Client.Game.Map;
using Client.Resource;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Client.Game.Role {
    public class NpcDeckBuilder : NpcBuilder {

        /// <summary>
        /// These defaults stay in place when the data asset has no entry for this builder's target.
        /// </summary>
        private int RAND_TIME_MIN = 4;
        private int RAND_TIME_MAX = 7;
        private float DECK_SPD = 0.02f;


        private TimeLine m_TimeLine;

        private DirectionType m_RouteDirect = DirectionType.None;
        private Dictionary<int, List<MapPointData>> m_RouteDict;

        public NpcDeckBuilder() {
            m_ObstaclesType |= ObstaclesType.Driver;
        }

        public override void Init() {

            m_InitCount = 1;
            InitDataAsset();


            // status is the count of friend values served, so a minimum of one keeps Create's
            // random range and InitRoute's loop from being empty.
            if (m_MapGridData.status <= 0) {
                m_MapGridData.status = 1;
            }

            // In the editor's scene the base Init is skipped, so no pool is built.
            if (SceneManager.GetActiveScene().name == "_MapEditorScene") {
                return;
            }

            base.Init();
        }

        public override void Start() {
            base.Start();

            InitRoute();
            FirstRunTimer();
        }

        private void InitDataAsset() {
            var asset = TSingleton<RDataAsset>.Singleton.Load("NpcDeckBuilderDataAsset") as NpcDeckBuilderDataAsset;
            if (asset != null) {
                NpcDeckBuilderData vo = asset.GetData(m_MapGridData.target);
                if (vo != null) {
                    RAND_TIME_MIN = vo.randTimeMin;
                    RAND_TIME_MAX = vo.randTimeMax;
                    DECK_SPD = vo.spd;
                }
            }
        }

        private void FirstRunTimer() {
            if (SceneManager.GetActiveScene().name == "_MapEditorScene") {
                return;
            }

            m_TimeLine = TimerManager.Register(1, (timeLine) => {

                if (timeLine.IsEnd()) {
                    RunTimer(true, false);
                }
            });
        }

        /// <summary>
        /// isFromFirst fixes the first repeat delay at RAND_TIME_MAX - 1; isSkipBuild, used by
        /// Resume, reschedules without building a deck now.
        /// </summary>
        private void RunTimer(bool isFromFirst = false, bool isSkipBuild = false) {
            if (!isSkipBuild) {
                BuildDeck();
            }

            // The integer overload excludes the maximum, so 4 and 7 give 4, 5 or 6 seconds, and
            // the first run uses 6.
            int randomTime = UnityEngine.Random.Range(RAND_TIME_MIN, RAND_TIME_MAX);
            if (isFromFirst) {
                randomTime = RAND_TIME_MAX - 1;
            }

            if (m_TimeLine != null) {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }

            m_TimeLine = TimerManager.Register(randomTime, (timeLine) => {

                if (timeLine.IsEnd()) {
                    RunTimer(false, false);
                }
            });
        }

        protected override T Create<T>() {
            // Again the maximum is excluded: friend 2 and status 3 pick 2, 3 or 4, exactly the
            // keys InitRoute put in m_RouteDict.
            int friend = UnityEngine.Random.Range(m_MapGridData.friend, m_MapGridData.friend + m_MapGridData.status);

            // The deck gets its own MapGridData, so setting its friend leaves the builder's data
            // untouched.
            MapGridData gridData = new MapGridData();
            gridData.CopyTo(m_MapGridData);
            gridData.friend = friend;

            return MapMgr.Singleton.CreateMapObject<T>(m_MapGridData.target, gridData);
        }

        private void BuildDeck() {
            NpcDeck npc = Depool<NpcDeck>();
            // The deck's friend value picks which precomputed route it follows.
            npc.InitDeck(m_RouteDict[npc.mapGridData.friend], DECK_SPD, this);
        }

        private void InitRoute() {
            m_RouteDict = new Dictionary<int, List<MapPointData>>();
            int total = m_MapGridData.friend + m_MapGridData.status;
            for (int i = m_MapGridData.friend; i < total; i++) {
                List<MapPointData> route = GetRoute(i);
                m_RouteDict.Add(i, route);
            }
        }

        /// <summary>
        /// Each pass tries directions 1 to 4, skipping the one paired with the current heading (Up
        /// with 3, Right with 4, Down with 1, Left with 2). It takes the first direction whose
        /// forward grids for this friend include a DropDeck obstacle, appends that forward point
        /// and moves the rect there. The walk ends on a pass where no direction qualifies.
        /// </summary>
        private List<MapPointData> GetRoute(int friend) {
            List<MapPointData> gridList = new List<MapPointData>();
            m_RouteDirect = DirectionType.None;

            // The rect is a copy, so moving along the route never changes the builder's own rect.
            MapRectData rectData = m_MapRectData.Copy();
            bool isExited;
            do {
                isExited = false;
                for (int i = 1; i <= 4; i++) {
                    if (
                        m_RouteDirect == DirectionType.Up && i == 3 ||
                        m_RouteDirect == DirectionType.Right && i == 4 ||
                        m_RouteDirect == DirectionType.Down && i == 1 ||
                        m_RouteDirect == DirectionType.Left && i == 2
                        ) {
                        continue;
                    }

                    var mapGridData = MapHelper.GetForwardGridByFriend(rectData, (DirectionType)i, friend);
                    foreach (var grid in mapGridData) {
                        ObstaclesType obstacles = MapHelper.CheckObstacle(grid);
                        if (Actor.HasType(obstacles, ObstaclesType.DropDeck)) {

                            var point = MapHelper.GetForwardPoint(rectData, (DirectionType)i);
                            gridList.Add(point);

                            m_RouteDirect = (DirectionType)i;
                            isExited = true;
                            rectData.CopyTo(point);
                            break;
                        }
                    }

                    if (isExited) break;
                }
            } while (isExited == true);

            return gridList;
        }

        /// <summary>
        /// Pause drops the timer; Resume registers a new random delay without building a deck at
        /// once.
        /// </summary>
        public void Pause() {
            if (m_TimeLine != null) {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
        }

        public void Resume() {
            RunTimer(false, true);
        }

        public override void Over() {
            base.Over();
            if (m_TimeLine != null) {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }
        }

        public override void Restore() {
            base.Restore();

            if (m_TimeLine != null) {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }

            // Restore starts over with the one-second first timer and its fixed RAND_TIME_MAX - 1
            // follow-up.
            FirstRunTimer();
        }

        public override void Destroy() {
            base.Destroy();

            if (m_TimeLine != null) {
                TimerManager.UnRegister(m_TimeLine);
                m_TimeLine = null;
            }

            // GetRoute resets the route heading itself; it is cleared here along with the tables.
            m_RouteDirect = DirectionType.None;
            // In the editor's scene Init returned before either table was made.
            m_RouteDict?.Clear();
            m_RouteDict = null;

            m_Pool?.Clear();
            m_Pool = null;
        }
    }
}
