/*
 * Lists exchange offers that cost learning cards, either life packs or level tutorials. Show
 * stores the exchange parameters, clears the list and sends a life or map product request
 * depending on the type. The reply fills the data list, which OnGetItemByIndex reads when the loop
 * list view asks for rows. Each row gets the shared card-count label, so a successful exchange in
 * a row updates the total shown here.
 */
using Client.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UICardExchangePanel : Client.UI.WWindow
    {
        [SerializeField]
        private SuperScrollView.LoopListView2 m_loopListView;

        [SerializeField]
        private Text title;

        private ExchangeParam m_exchangeParam;

        [SerializeField]
        private Text cardCountText;

        /// <summary>
        /// Replaced wholesale by the life reply and appended to by the map reply. Show clears it
        /// every time the panel opens.
        /// </summary>
        private List<LifeProductData> m_atalist = null;

        protected override void Init()
        {
            base.Init();
            if (m_atalist == null)
            {
                m_atalist = new List<LifeProductData>();
            }

            // Starts the list with 2 items; the life reply sets the count to its products.
            this.m_loopListView.InitListView(2, OnGetItemByIndex);
            this.Subcribe<int>("update_learningCard");
            // The handler only writes the card count when the key is "update_learningCard"; any
            // other key is ignored.
            this.Subcribe<int>("update_lifeCount").OnMessagesReceived += delegate (string key, int count)
            {
                if (key == "update_learningCard")
                {
                    this.cardCountText.text = count.ToString();
                }
            };
        }

        public override void Show(object param)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_BUY_LOAD);
            base.Show(param);

            // A null parameter keeps the previous exchange parameters, so reopening without one
            // repeats the last request kind.
            if (param != null)
            {
                m_exchangeParam = (ExchangeParam)param;
            }

            m_atalist.Clear();
            cardCountText.text = GameData.growthNumData.LearningCard.ToString();

            InitUI();
        }

        public void InitUI()
        {
            if (m_exchangeParam == null)
            {
                return;
            }
            switch (m_exchangeParam.cardType)
            {
                case CARDEXCHANGTYPE.LIFE:
                    title.text = "兑换生命值";
                    ExchangeLifeREQ();
                    break;
                case CARDEXCHANGTYPE.LEVEL:
                    title.text = "兑换关卡教程";
                    ExchangeMapREQ();
                    break;
            }
            // Runs right after the request is sent, so it redraws with the list as it stands
            // before any reply.
            this.m_loopListView.RefreshAllShownItem();
        }

        public void OnCardClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_BUY_RECHARGE_CLICK);
        }

        private void ExchangeLifeREQ()
        {
            LifeProductReq req = new LifeProductReq();
            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                // The server list replaces the local one, and the view's count is set to match it.
                m_atalist = req.receiver.lifeProduct;
                this.m_loopListView.SetListItemCount(m_atalist.Count, false);
            };

            NLoader.Send(req);
        }

        private void ExchangeMapREQ()
        {
            MapBuyProductReq req = new MapBuyProductReq();
            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                LifeProductData allExchangeData = new LifeProductData()
                {
                    cardCount = req.receiver.allMap.discountCard,
                    lifeCount = req.receiver.allMap.leftMaps,
                    productId = req.receiver.allMap.productId,
                    disCount = req.receiver.allMap.discount
                };

                // The single-map entry has no life count or discount. Its -1 discount keeps the
                // row's badge hidden.
                LifeProductData oneExchangeData = new LifeProductData()
                {
                    cardCount = req.receiver.oneMap.discountCard,
                    lifeCount = -1,
                    productId = req.receiver.oneMap.productId,
                    disCount = -1
                };

                // The order sets the row index: the single map is row 0 and the whole set is row
                // 1, which also picks the level icon each row shows. The view keeps its initial
                // count of 2, matching these two entries.
                m_atalist.Add(oneExchangeData);
                m_atalist.Add(allExchangeData);
            };

            NLoader.Send(req);
        }

        private SuperScrollView.LoopListViewItem2 OnGetItemByIndex(SuperScrollView.LoopListView2 listView, int index)
        {
            // Returns null for indices outside the current list, for example while a reply is
            // still pending after Show cleared the list.
            if (index < 0 || index >= m_atalist.Count)
            {
                return null;
            }

            LifeProductData itemData = m_atalist[index];
            if (itemData == null)
            {
                return null;
            }
            SuperScrollView.LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            item.GetComponent<CardExchangeItem>().SetData(itemData, m_exchangeParam, index,cardCountText);
            return item;
        }
    }
}
