/*
 * Weekly sign-in popup. Show fills one WeekSignInItem per day from GameData.WeekSign and wires the
 * claim button. Claiming requests the week-sign prize and closes the window when the request's
 * callback runs. Closing removes the button listener and moves the prompt queue on. Each day item
 * marks itself as past, current or future against the current day and fills its reward slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.UI;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Client.Framework;
using DG.Tweening;
namespace Client
{
    public class UIWeekSignInPanel : WWindow
    {
        [SerializeField]
        private Transform parent;
        [SerializeField]
        private WeekSignInItem[] weekSignInItems;
        [SerializeField]
        private UIButtonExtension getBtn;
        [SerializeField]
        private Text timeText;
        /// <summary>
        /// The serialized array is replaced by the children found under parent. Without a parent it
        /// stays null and InitUI does nothing.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            weekSignInItems = null;
            if (parent != null)
            {
                weekSignInItems = parent.GetComponentsInChildren<WeekSignInItem>();
            }
        }
        public override void Show(object param)
        {
            // Without sign data, base.Show is never called, so the window does not appear.
            if (GameData.WeekSign.UserSign == null)
            {
                return;
            }
            InitUI();
            base.Show(param);
            // Added on every Show and removed in ToBack, so the handler is not registered twice.
            AddUIClickListener(getBtn, OnGetReward);
        }
        public void InitUI()
        {
            if (weekSignInItems == null)
            {
                return;
            }
            timeText.text = string.Format("{0}-{1}", GameData.WeekSign.UserSign.weekSign.Starttime, GameData.WeekSign.UserSign.weekSign.Endtime);
            // Bounded by both the data count and the item count. Days are 1-based: item 0 shows
            // day 1.
            for (int i = 0; i < GameData.WeekSign.GetWeekDataCount() && i < weekSignInItems.Length; i++)
            {
                weekSignInItems[i].SetData(i + 1, GameData.WeekSign.GetWeekSignPrizeDataByDay((i + 1)));
            }
        }
        public override void ToBack()
        {
            base.ToBack();
            RemoveUIClickListener(getBtn,OnGetReward);
            // As the other log-in popups do, closing hands on to the next queued one.
            TSingleton<PromptManager>.Singleton.DoNext();
        }
        public void OnGetReward()
        {
            // The window closes only from the request's callback.
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.WEEKSIGN, GameData.WeekSign.GetId(), 0, () =>
            {
                ToBack();
            });
        }
    
    }
    public class WeekSignInItem : WObject
    {
        [SerializeField]
        private WeekSignInRewardItem[] rewardItems;
        [SerializeField]
        private GameObject seleteGo;
        [SerializeField]
        private GameObject haveGo;
        [SerializeField]
        private  Text dayText;
        public void SetData(int day, List<PrizedetailData> datas)
        {
            if (datas == null)
            {
                return;
            }
            if (GameData.WeekSign == null)
            {
                return;
            }

            // The label comes from text key 1051 + day, so day 1 reads key 1052.
            dayText.text = TextConfig.GetString(1051 + day);
            // A future day shows neither marker, the current day shows seleteGo, and past days
            // show haveGo.
            if (day > GameData.WeekSign.CurrenDay)
            {
                ToolsFunctions.SetActive(haveGo, false);
                ToolsFunctions.SetActive(seleteGo, false);
            }
            else if(day == GameData.WeekSign.CurrenDay)
            {
                ToolsFunctions.SetActive(haveGo, false);
                ToolsFunctions.SetActive(seleteGo, true);
            }
            else
            {
                ToolsFunctions.SetActive(haveGo, true);
                ToolsFunctions.SetActive(seleteGo, false);
            }
            
            // Extra prizes beyond the number of reward slots are not shown.
            for (int i = 0; i < datas.Count && i < rewardItems.Length; i++)
            {
                rewardItems[i].SetData(datas[i]);
            }
        }
    }
    public class WeekSignInRewardItem : WObject
    {
        [SerializeField]
        private Image iconImg;
        [SerializeField]
        private Text countText;
        public void SetData(PrizedetailData prizedetailData)
        {
            // Count text comes from GetJointAndXText, and the icon is looked up by casting the
            // prize type to REWARDITEMTYPE.
            countText.text = StringUtils.GetJointAndXText(prizedetailData.count);
            iconImg.sprite =  UITools.GetRewardImageByType((REWARDITEMTYPE)prizedetailData.type);

        }
    }
}
