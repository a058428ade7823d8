/*
 * Walks the player through a list of pending system prizes one at a time. Show takes a
 * UserPrizeRsp and displays the entry at index 0: its prize detail JSON is parsed into reward
 * data, one UserPrizeItem is cloned from a template per reward, and the title and reason are
 * shown. Each claim click sends a claim request whose callback marks the entry claimed, advances
 * the index and either shows the next entry or closes the window, which also lets the prompt
 * manager move on.
 */
using Client.Framework;
using Client.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIUserPrizePanel : WWindow
    {

        [SerializeField]
        private GameObject cachaItem;
        [SerializeField]
        private GameObject parent;
        [SerializeField]
        private UIButtonExtension getBtn;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text desText;
        private int m_index;

        private List<PrizedetailData> m_currenRewardListData = new List<PrizedetailData>();
        private List<UserPrizeItem> userPrizeItems = new List<UserPrizeItem>();

        protected override void Init()
        {
            base.Init();
        }

        private UserPrizeRsp m_userPrizeRsp;

        public override void Show(object param)
        {
            m_userPrizeRsp = param as UserPrizeRsp;
            // A missing response returns before the base Show and before the click listener is
            // added.
            if (m_userPrizeRsp == null)
            {
                return;
            }
            m_index = 0;
            ShowReward();
            base.Show(param);
            // The listener added here is removed again in Hide.
            AddUIClickListener(getBtn, OnGetClick);
        }

        public override void Hide()
        {
            this.m_index = 0;
            RemoveUIClickListener(getBtn, OnGetClick);
            base.Hide();
        }

        public void ShowReward()
        {
            // An entry whose Status is not 0 returns early, leaving the previous entry's cells,
            // title and reason on screen without advancing the index.
            if (m_userPrizeRsp.data[m_index].Status != 0)
            {
                return;
            }
            JsonParse(m_userPrizeRsp.data[m_index].Prizedetail);
            if (userPrizeItems == null)
            {
                userPrizeItems = new List<UserPrizeItem>();
            }
            // Old cells are destroyed before the list is cleared, so each entry's cells replace
            // the last ones instead of adding to them.
            DestroyItem();
            userPrizeItems.Clear();
            if (m_currenRewardListData != null)
            {
                for (int i = 0; i < m_currenRewardListData.Count; i++)
                {
                  UserPrizeItem userPrize=  AddItem(m_currenRewardListData[i]);
                    userPrizeItems.Add(userPrize);
                }
            }
            titleText.text = m_userPrizeRsp.data[m_index].Title;
            desText.text = m_userPrizeRsp.data[m_index].Reason;
        }

        void JsonParse(string jsonStr)
        {
            MJson.ParseArray(UJson.ToObject(jsonStr), ref m_currenRewardListData);
        }

        public UserPrizeItem AddItem(PrizedetailData data)
        {
            // Each cell is a clone of cachaItem under parent, activated and filled as a system
            // prize.
            GameObject item = Instantiate(this.cachaItem, this.parent.transform) as GameObject;
           ToolsFunctions.SetActive(item, true);
            UserPrizeItem prizeItem =  item.GetComponent<UserPrizeItem>();
            prizeItem.SetItemData(data,true);
            return prizeItem;
        }

        public void DestroyItem()
        {
            if (userPrizeItems != null)
            {
                for (int i = 0; i < userPrizeItems.Count; i++)
                {
                    Destroy(userPrizeItems[i].gameObject);
                }
            }
        }

        public void OnGetClick()
        {
            // The callback uses m_index as it stands when it runs: it sets that entry's Status to
            // 1, then shows the next entry or, past the last, closes; with 3 entries the third
            // claim moves m_index to 3 and calls ToBack.
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.SYSTEM, m_userPrizeRsp.data[m_index].Id,0,delegate()
            {
                m_userPrizeRsp.data[m_index].Status = 1;
                m_index++;
                if (m_index < m_userPrizeRsp.data.Count)
                {
                    DestroyItem();
                    ShowReward();
                }
                else
                {
                    ToBack();
                }
            });
        }

        public override void ToBack()
        {
            // DoNext runs before the base close on every path through ToBack, including the close
            // after the last claim.
            TSingleton<PromptManager>.Singleton.DoNext();
            base.ToBack();
        }
    }
}
