/*
 * Shows one paid product row and runs its purchase. SetData stores the product and fills the
 * price, card count and discount labels. OnBuyClick asks for confirmation in a dialog. On confirm,
 * it hands the product to the payment integration with OnPayResult as its callback. A successful
 * payment adds the product's cards to the global learning card count and shows the reward panel.
 * Cancel and failure are only logged and recorded.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class ProductItem : WObject
    {
        [SerializeField]
        private Text dicText;

        [SerializeField]
        private Text cardText;

        [SerializeField]
        private Text moneyText;

        private string m_ProductId;

        private UserBuyData m_userBuyData;

        public void SetData(UserBuyData itemData)
        {
            m_userBuyData = itemData;
            m_ProductId = m_userBuyData.productId.ToString();
            InitUI();
        }

        public void InitUI()
        {
            if (this.m_userBuyData == null)
            {
                return;
            }

            this.cardText.text = StringUtils.GetJointAndXText(m_userBuyData.card);
            // The price is shown after a "￥" and a space, joined by LinkText.
            this.moneyText.text = StringUtils.LinkText("￥", " ", m_userBuyData.price.ToString());
            this.dicText.text = StringUtils.AddText((m_userBuyData.disCount / 10).ToString(), "折");
            // Integer division hides the badge for any disCount from 100 to 199. For a disCount of
            // 80, it shows "8折".
            ToolsFunctions.SetActive(dicText.transform.parent.gameObject, m_userBuyData.disCount / 100 != 1);
        }

        public void OnBuyClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_PAY_CLICK);

            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_BUY_CLICK, new object[]
            {
               m_userBuyData.price
            });

            // Payment only starts from the confirm button. Any other button only records a cancel
            // with the price.
            DialogBox.ShowWith(DIALOG_TYPE.BUYTIPS,
                (DIALOG_BOTTON_TYPE buttonType, object[] param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_AFFIRM_OK_CLICK, new object[]
                    {
                        m_userBuyData.price
                    });
                    PayIntegration.Singleton.Start(m_userBuyData, OnPayResult);
                }
                else
                {
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_AFFIRM_CANCEL_CLICK, new object[]
                    {
                        m_userBuyData.price
                    });
                }
            });
        }

        private void OnPayResult(PayStatus resultCode)
        {
            switch (resultCode)
            {
                case PayStatus.Cancel:
                    LogManager.Log("resultCode : H5PayCallBackType.Cancel");
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_PAYSURE_CANCEL_CLICK);
                    break;
                case PayStatus.Fail:
                    LogManager.Log("resultCode : H5PayCallBackType.Fail");
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_PAY_H5_CANCEL_CLICK);
                    break;
                case PayStatus.Success:
                    RewardItemParam param = new RewardItemParam(
                        REWARDITEMTYPE.LEARNCARD,
                        m_userBuyData.card, null, REWARDTYPE.PAYSUCC);
                    // The purchased cards are added to the local total here. The exchange row, by
                    // contrast, takes its total from the server reply.
                    GameData.growthNumData.LearningCard = GameData.growthNumData.LearningCard + m_userBuyData.card;
                    UIManager.ShowWindow("Prefabs/UI/Main/RewardPanel", param);
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_RECHARGE_SUCCESS_LOAD, m_userBuyData.card);
                    LogManager.Log("resultCode : H5PayCallBackType.Success");
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_PAY_SUCC_CALLBACK);
                    DataRecord.Pay(m_userBuyData.price, 9, m_userBuyData.card);
                    break;
                // Any status other than cancel, fail or success is only logged.
                default:
                    LogManager.Log("resultCode : H5PayCallBackType.Error");
                    break;
            }
        }
    }
}
