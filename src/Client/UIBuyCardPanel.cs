/*
 * Shows the player's purchase records from GameData.lifeData.MylifeResData.buy in a recycling
 * scroll list, with one ProductItem row per record. Init sizes the list from the record count and
 * registers OnGetItemByIndex as the row factory. Show then re-reads the same list and refreshes
 * the rows that are on screen.
 */
using Client.Framework;
using Client.UI;
using System.Collections.Generic;
using SuperScrollView;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIBuyCardPanel : WWindow
    {
        [SerializeField] LoopListView2 m_loopListView;
        List<UserBuyData> m_atalist;

        protected override void Init()
        {
            base.Init();
            m_atalist = GameData.lifeData.MylifeResData.buy;
            // The item count is set only here, so refreshing in Show redraws the rows on screen
            // without changing how many rows there are.
            m_loopListView.InitListView(m_atalist.Count, OnGetItemByIndex);
        }

        public override void Show(object param)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_LOAD);
            m_atalist = GameData.lifeData.MylifeResData.buy;
            base.Show(param);
            InitUI();
        }

        public void OnCallIphoneClick()
        {
            Platform.TelPhoneNumber("13000000000");
        }

        public void InitUI()
        {
            m_loopListView.RefreshAllShownItem();
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // Returning null for an index outside the list, or for a null record, gives the list
            // view no row at that position.
            if (index < 0 || index >= m_atalist.Count)
            {
                return null;
            }

            UserBuyData mitenData = m_atalist[index];
            if (mitenData == null)
            {
                return null;
            }

            // Every record uses the same row template.
            String itemPrefabName = "ItemPrefab0";
            LoopListViewItem2 item = listView.NewListViewItem(itemPrefabName);
            ProductItem buyCard = item.GetComponent<ProductItem>();
            buyCard.SetData(mitenData);
            return item;
        }

    }
}
