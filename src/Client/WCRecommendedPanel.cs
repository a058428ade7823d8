/*
 * Recommended section with six fixed work cards and a button that requests popular works and opens
 * them in the works panel. Init instantiates the cards and hooks up the buttons. SetData then
 * writes incoming works into the cards by position.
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
    public class WCRecommendedPanel : WObject
    {
        private UIButtonExtension uibuttonextension_ButtonEx;
        private Text text_recommenTitleText;
        private UIButtonExtension uibuttonextension_exchangButtonEx;
        private Transform ItemtTranPrarent;
        private List<WorkInfoData> m_DataList = new List<WorkInfoData>();
        private List<WCWorksBaseItem> recommendedItemsList = new List<WCWorksBaseItem>();
        protected override void Init()
        {
            base.Init();
            uibuttonextension_ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            text_recommenTitleText = transform.Find("recommenTitleText").GetComponent<Text>();
            uibuttonextension_exchangButtonEx = transform.Find("exchangButtonEx").GetComponent<UIButtonExtension>();
            ItemtTranPrarent = transform.Find("WCRecommendedRoot");
            InitGrid();
            UITools.AddListenerAndVoice(uibuttonextension_exchangButtonEx, () =>
            {
            });

            // The request callback receives the fetched list and passes it, tagged as popular, to
            // the works panel being opened.
            UITools.AddListenerAndVoice(uibuttonextension_ButtonEx, () =>
            {
                TSingleton<CommonNetRequest>.Singleton.ReqMoreWorksDataByType(WorkType.POPULAR, (datas) =>
                {
                    TSingleton<UIManager>.Singleton.ShowWindow<DIYWorksPanel>("Prefabs/UI/Main/DIYClass/DIYWorksPanel", new WorkTypeData { workType = WorkType.POPULAR, WorkInfoDatas = datas });
                });
            });
        }
        private void InitGrid()
        {
            if (recommendedItemsList == null)
            {
                recommendedItemsList = new List<WCWorksBaseItem>();
            }
            recommendedItemsList.Clear();
            // Six cards are made once and later SetData calls reuse them, so only the first six
            // works of any list appear.
            for (int i = 0; i < 6; i++)
            {
                GameObject itemObj = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/UI/Main/Item/WCRecommendedItem", ItemtTranPrarent);
                var WCitem = WObject.Create<WCWorksBaseItem>(itemObj);
                recommendedItemsList.Add(WCitem);
            }
        }

        public void SetData(List<WorkInfoData> datas)
        {
            if (m_DataList == null)
            {
                m_DataList = new List<WorkInfoData>();
            }
            m_DataList = datas;
            // A null list is stored, but nothing is redrawn, so the cards keep their previous
            // content.
            if (datas == null)
                return;
            RefreshItem(m_DataList);
        }

        void RefreshItem(List<WorkInfoData> datas)
        {
            if (datas == null)
            {
                return;
            }
            if (recommendedItemsList == null)
            {
                return;
            }
            // Binds cards up to the shorter of the two lists; with four works, the fifth and sixth
            // cards keep their old data. SetItemData also receives the position, which the card
            // stores as its index.
            for (int i = 0; i < recommendedItemsList.Count && i < datas.Count; i++)
            {
                recommendedItemsList[i].SetItemData(datas[i], i);
            }
        }
    }
}
