/*
 * Ranking section holding five fixed rank cards, which are filled from a list of works. A button
 * requests works of the praise type and opens them in the rank panel. Init creates the cards
 * before any data arrives, so SetData can fill them right away by position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections.Generic;
using Client.Framework;
using Client;
using Client.UI;
using Client.Resource;

namespace Client
{
    public class WCRankPanel : WObject
    {
        private UIButtonExtension uibuttonextension_ButtonEx;
        private Text text_RankTitleText;
        private Transform image_RankItemRoot;
        private List<WorkInfoData> m_DataList = new List<WorkInfoData>();
        private List<WCWorksRankItem> rankItemsList = new List<WCWorksRankItem>();
        protected override void Init()
        {
            base.Init();
            uibuttonextension_ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            text_RankTitleText = transform.Find("RankTitleText").GetComponent<Text>();
            image_RankItemRoot = transform.Find("RankItemRoot");
            InitGrid();
            UITools.AddListenerAndVoice(uibuttonextension_ButtonEx, OnClickMoreRankData);
        }
        private void InitGrid()
        {
            if (rankItemsList == null)
            {
                rankItemsList = new List<WCWorksRankItem>();
            }
            rankItemsList.Clear();
            // Five cards are created once under the root. SetData never adds or removes cards, so
            // at most five works are shown.
            for (int i = 0; i < 5; i++)
            {
                GameObject itemObj = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/UI/Main/Item/WCRankItem", image_RankItemRoot);
                var WCitem = WObject.Create<WCWorksRankItem>(itemObj);
                rankItemsList.Add(WCitem);
            }
        }
        public void SetData(List<WorkInfoData> datas)
        {
            if (m_DataList == null)
            {
                m_DataList = new List<WorkInfoData>();
            }
            m_DataList = datas;
            if (m_DataList == null)
                return;
            // A null list leaves the cards as they were.
            RefreshItem();
        }

        void RefreshItem()
        {
            if (rankItemsList == null)
            {
                return;
            }
            // Fills the first min(cards, works) cards in order and passes each position as the
            // rank index. With three works, the last two cards are not touched and keep what they
            // showed before.
            for (int i = 0; i < rankItemsList.Count && i < m_DataList.Count; i++)
            {
                rankItemsList[i].SetItemData(m_DataList[i], i);
            }
        }

        public void OnClickMoreRankData()
        {
            TSingleton<CommonNetRequest>.Singleton.ReqMoreWorksDataByType(WorkType.PRAISE, (datas) =>
            {
                TSingleton<UIManager>.Singleton.ShowWindow<DIYRankPanel>("Prefabs/UI/Main/DIYClass/DIYRankPanel", new WorkTypeData { workType = WorkType.LATEST, WorkInfoDatas = datas });
            });
        }
    }
}
