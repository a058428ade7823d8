using System;
using System.Collections.Generic;
using Client.Framework;
using Client.UI;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// The param of the reward popup: the rewards won, why they were won, and what runs when the
    /// popup closes.
    /// </summary>
    public class RewardItemParam
    {
        public REWARDTYPE rewardType;
        public List<PrizedetailData> prizeList = new List<PrizedetailData>();
        public Action callBack;

        public RewardItemParam(REWARDITEMTYPE itemType, int count)
            : this(itemType, count, null, REWARDTYPE.GETREWARD)
        {
        }

        public RewardItemParam(REWARDITEMTYPE itemType, int count, Action callBack, REWARDTYPE rewardType)
        {
            PrizedetailData prize = new PrizedetailData();
            prize.type = (int)itemType;
            prize.count = count;
            prizeList.Add(prize);
            this.callBack = callBack;
            this.rewardType = rewardType;
        }

        /// <summary>
        /// Several rewards at once, as a day of the week sign-in gives; a null list shows none.
        /// </summary>
        public RewardItemParam(List<PrizedetailData> prizeList, Action callBack)
        {
            if (prizeList != null)
            {
                this.prizeList = prizeList;
            }
            this.callBack = callBack;
            rewardType = REWARDTYPE.GETREWARD;
        }

        /// <summary>
        /// A popup with no items, such as the ability level-up.
        /// </summary>
        public RewardItemParam(REWARDTYPE rewardType, Action callBack)
        {
            this.rewardType = rewardType;
            this.callBack = callBack;
        }
    }

    /// <summary>
    /// Reward popup (Prefabs/UI/Main/RewardPanel): the title of the reward type and one item per
    /// reward. Going back runs the param's callback after the popup is hidden, so the callback can
    /// show the next reward in it.
    /// </summary>
    public class RewardPanel : WWindow
    {
        /// <summary>
        /// One title per REWARDTYPE, in its order: PAYSUCC, GETREWARD, DROP, ABILITYUPLEVEL.
        /// </summary>
        public GameObject[] titles;
        /// <summary>
        /// A hidden reward item (icon and count), copied under itemRoot for each reward.
        /// </summary>
        public GameObject itemPrefab;
        public Transform itemRoot;

        private RewardItemParam m_RewardParam;
        private List<GameObject> m_Items = new List<GameObject>();

        public override void Show()
        {
            base.Show();
            m_RewardParam = m_Param_ as RewardItemParam;
            ClearItems();
            if (m_RewardParam == null)
            {
                return;
            }
            for (int i = 0; i < titles.Length; i++)
            {
                ToolsFunctions.SetActive(titles[i], i == (int)m_RewardParam.rewardType);
            }
            for (int i = 0; i < m_RewardParam.prizeList.Count; i++)
            {
                GameObject item = Instantiate(itemPrefab, itemRoot, false);
                item.SetActive(true);
                WObject.Create<UserPrizeItem>(item).SetItemData(m_RewardParam.prizeList[i], false);
                m_Items.Add(item);
            }
        }

        public override void ToBack()
        {
            Action callBack = m_RewardParam != null ? m_RewardParam.callBack : null;
            m_RewardParam = null;
            base.ToBack();
            if (callBack != null)
            {
                callBack();
            }
        }

        private void ClearItems()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                Destroy(m_Items[i]);
            }
            m_Items.Clear();
        }
    }
}
