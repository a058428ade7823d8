/*
 * Fills one row of the card exchange list and sends that row's exchange request. The owning panel
 * calls SetData with a product, the shared exchange parameters, the row index and the panel's
 * card-count Text. InitUI then writes the counts and the discount badge, and ShowIconByType picks
 * a heat or level icon by row index. OnExchangeClick builds an exchange request. Its reply updates
 * the shared Text and the global growth numbers, and it shows a reward panel only for life
 * exchanges.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class CardExchangeItem : WObject
    {
        [SerializeField]
        private Text dicText;

        [SerializeField]
        private Text cardText;

        [SerializeField]
        private Text lifeText;

        /// <summary>
        /// Indexed in step with levelIconArr by row index. ShowIconByType loops over this array's
        /// length, so levelIconArr must be at least as long.
        /// </summary>
        [SerializeField]
        private GameObject[] heatIconArr;

        [SerializeField]
        private GameObject[] levelIconArr;

        [SerializeField]
        private GameObject heatIconBtn;

        [SerializeField]
        private GameObject levelIconBtn;

        /// <summary>
        /// Not serialized. This is the panel's card-count label, handed in through SetData and
        /// written here after a successful exchange, so the panel's total changes without a list
        /// refresh.
        /// </summary>
        private Text cardCountText;

        private ExchangeParam m_exchangeParam;

        private int m_itemIndex;

        private LifeProductData m_userBuyData;

        public void SetData(LifeProductData itemData,ExchangeParam exchangeParam,int itemIndex,Text cardText)
        {
            this.m_userBuyData = itemData;
            this.m_exchangeParam = exchangeParam;
            this.m_itemIndex = itemIndex;
            this.cardCountText = cardText;
            this.InitUI();
        }

        public void InitUI()
        {
            if (this.m_userBuyData == null)
            {
                return;
            }

            // For LEVEL rows the life container is hidden, but its text is still written. Any
            // other card type leaves the container as it was.
            switch (this.m_exchangeParam.cardType)
            {
                case CARDEXCHANGTYPE.LIFE:
                    this.lifeText.text = StringUtils.GetJointAndXText(this.m_userBuyData.lifeCount);
                    ToolsFunctions.SetActive(lifeText.transform.parent.gameObject, true);
                    break;
                case CARDEXCHANGTYPE.LEVEL:
                    ToolsFunctions.SetActive(lifeText.transform.parent.gameObject, false);
                    this.lifeText.text = StringUtils.GetJointAndXText(this.m_userBuyData.lifeCount);
                    break;
            }

            ShowIconByType();

            this.cardText.text = StringUtils.GetJointAndXText(this.m_userBuyData.cardCount);
            // Integer division drops the last digit, so a disCount of 85 shows "8折". The badge is
            // hidden when disCount is 0 or below, or exactly 100. That covers the -1 the panel
            // gives its single-map row.
            this.dicText.text = StringUtils.AddText((this.m_userBuyData.disCount / 10).ToString(), "折");
            ToolsFunctions.SetActive(dicText.transform.parent.gameObject, m_userBuyData.disCount > 0 && m_userBuyData.disCount != 100);
        }

        private void ShowIconByType()
        {
            for (int i = 0; i < heatIconArr.Length; i++)
            {
                if (m_exchangeParam.cardType == CARDEXCHANGTYPE.LIFE)
                {
                    // Only the icon at this row's index is shown, so row 0 shows icon 0. An index
                    // past the end of the array shows no icon at all.
                    ToolsFunctions.SetActive(heatIconArr[i], i == m_itemIndex);
                    ToolsFunctions.SetActive(levelIconArr[i], false);
                }
                else
                {
                    ToolsFunctions.SetActive(levelIconArr[i], i == m_itemIndex);
                    ToolsFunctions.SetActive(heatIconArr[i], false);
                }
            }
        }

        public void OnExchangeClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_BUY_LIFE_CLICK, new object[]
            {
                m_userBuyData.lifeCount
            });
            ExchangeProductReq req;
            // Life rows exchange their own product id. Level rows all use the product id from the
            // shared exchange parameters, whichever row was clicked.
            if (m_exchangeParam.cardType == CARDEXCHANGTYPE.LIFE)
            {
                req = new ExchangeProductReq(m_userBuyData.productId, m_exchangeParam.mapId, 2);
            }
            else
            {
                req = new ExchangeProductReq(m_exchangeParam.productId, m_exchangeParam.mapId, 2);
            }

            req.callback = delegate (NHSender sender)
            {
                if (!sender.recevieSuccess)
                {
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_BUY_LIFE_FAIL_CALLBACK);
                    return;
                }

                // The server's learning card total replaces the label and the stored value rather
                // than being added to them.
                cardCountText.text = req.receiver.learningCard.ToString();

                GameData.growthNumData.LearningCard = req.receiver.learningCard;
                // Life and coin counts are only overwritten when the reply carries a positive
                // value, so a zero in the reply leaves the stored value alone.
                if (req.receiver.lifeCount > 0)
                {
                    GameData.growthNumData.LifeCount = req.receiver.lifeCount;
                }

                if (req.receiver.coinCount > 0)
                {
                    GameData.growthNumData.GoldCoins = req.receiver.coinCount;
                }

                if (m_exchangeParam.cardType == CARDEXCHANGTYPE.LIFE)
                {
                    RewardItemParam param = new RewardItemParam(REWARDITEMTYPE.LIFE, m_userBuyData.lifeCount, null, REWARDTYPE.GETREWARD);
                    DataRecord.Buy(REWARDITEMTYPE.LIFE, m_userBuyData.lifeCount, m_userBuyData.cardCount);
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_BUY_LIFE_SUCCESS_CALLBACK, m_userBuyData.lifeCount);
                }
            };

            NLoader.Send(req);
        }
    }
}
