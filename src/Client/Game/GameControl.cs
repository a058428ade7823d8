/*
 * Sequences a level's start through nested callbacks: the story animation, then the coding window
 * and map readiness, the WillStart plot, a camera move, the map tip and the Start plot, and
 * finally StartGame.
 */
using Client.UI;
using UnityEngine;
using Client.Game.Code;
using DG.Tweening;

namespace Client.Game
{
    public class GameControl : TSingleton<GameControl>
    {

        private GameControl()
        {
        }

        public static void Start()
        {
            UIStoryAnimWindow.StartStoryAnim(StoryAnimType.start, () =>
            {
                // Runs before the WillStart plot, so the coding window and the map are ready while
                // that plot plays.
                GameControl.Singleton.OnGameReady();
                LevelPlotMgr.StartLevelPlot(LevelPlotType.WillStart, () =>
                {
                    MapMgr.Singleton.MoveCamera(() =>
                    {
                        UIMapTipWindow.StartMapTip(() =>
                        {
                            LevelPlotMgr.StartLevelPlot(LevelPlotType.Start, GameControl.Singleton.StartGame);
                        });
                    });
                });
            });          
        }

        private void OnGameReady()
        {
            //初始化代码面板，显示代码面板
            UIManager.ShowWindow("Prefabs/UI/Game/UICodingWindow");

            //地图就绪
            MapMgr.Singleton.OnGameReady();
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        private void StartGame()
        {
            MapMgr.Singleton.OnStartGame();
            SpineRandomStart.ClearList();
        }
    }
}
