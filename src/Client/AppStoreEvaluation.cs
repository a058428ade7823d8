/*
 * Window that, once the app has been paused and then resumed, closes itself and opens the reward
 * panel with a life reward whose amount is the rewardHeart of the BUY task config.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace Client
{
    public class AppStoreEvaluation : UI.WWindow
    {
        private bool isLoad;
        public override void Show()
        {
            base.Show();
        }

        public void OnEvaluationClick()
        {
        }

        void OnApplicationPause(bool pause)
        {
            LogManager.Log("OnApplicationPause = " + pause);
            // isLoad carries state from the pause to the resume so the reward is granted once per
            // return, not on every resume.
            if (pause)
            {
                isLoad = true;
            }
            else
            {
                if (isLoad)
                {
                    isLoad = false;
                    ToBack();
                    RewardItemParam param = new RewardItemParam(REWARDITEMTYPE.LIFE, LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.BUY).rewardHeart);
                    UI.UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                }
            }
        }
    }
}
