/*
 * Shows the purchase window for the course held in GameData.playerInfoData.buyCourseRsp, which
 * must be filled before the window initializes, since Init reads it once to fill the labels.
 * Showing registers the buy button handler and going back removes it. Confirming the purchase
 * dialog starts an H5 payment for the course's mall product id. A successful result hides this
 * window and opens the success window, while cancel and fail only log and record a data event.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using LitJson;

namespace Client
{
    /// <summary>
    /// 购买课程界面
    /// </summary>
    public class UICoursePayPanel : WWindow
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text desText;
        [SerializeField]
        private Text oldPriceText;
        [SerializeField]
        private Text PriceText;
        [SerializeField]
        private Text timeText;
        [SerializeField]
        private UIButtonExtension btn;

        protected override void Init()
        {
            base.Init();

            // With no response at all the labels keep their prefab text; since this runs in Init,
            // later changes to buyCourseRsp are not shown.
            if(GameData.playerInfoData.buyCourseRsp == null)
            {
                return;
            }

            // Lesson length is the gap between the parsed EndTime and StartTime in minutes; for
            // example a start at 10:00 and an end at 10:45 give TotalMinutes 45 in the
            // description.
            System.TimeSpan span = System.DateTime.Parse(GameData.playerInfoData.buyCourseRsp.data.EndTime) - System.DateTime.Parse(GameData.playerInfoData.buyCourseRsp.data.StartTime);
            desText.text = string.Format("1课时/{0}分钟", span.TotalMinutes);
            // Prefixes the currency sign to the original price, and joins the course name with its
            // stage, both through LinkText.
            oldPriceText.text = StringUtils.LinkText(new string[] { "￥", GameData.playerInfoData.buyCourseRsp.data.OriginalPrice.ToString() });
            titleText.text = StringUtils.LinkText(new string[]{ GameData.playerInfoData.buyCourseRsp.data.CourseName, GameData.playerInfoData.buyCourseRsp.data.Stage });
            PriceText.text = string.Format("价格:￥{0}", GameData.playerInfoData.buyCourseRsp.data.Price);
            timeText.text = string.Format("{0}开课", GameData.playerInfoData.buyCourseRsp.data.StartTime);
        }

        public override void Show(object param)
        {
            base.Show(param);
            // Paired with RemoveUIClickListener in ToBack, so each show adds the handler and each
            // back removes it.
            AddUIClickListener(btn, OnBuyClick);
        }

        public override void ToBack()
        {
            RemoveUIClickListener(btn, OnBuyClick);
            PromptManager.Singleton.DoNext();

            base.ToBack();
        }

        public void OnBuyClick()
        {
            // Payment starts only when the dialog reports CONFIRM; any other button does nothing
            // here.
            DialogBox.ShowWith(DIALOG_TYPE.BUYTIPS, (DIALOG_BOTTON_TYPE buttonType, object[] param) =>
            {
                if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    PayIntegration.Singleton.StartH5Pay(new UserBuyData()
                    {
                        productId = GameData.playerInfoData.buyCourseRsp.data.MallProductid
                    }, OnPayResult);
                }
            });
        }

        private void OnPayResult(PayStatus resultCode)
        {
            // Cancel and Fail log and record different data events, Success switches to the
            // success window, and any other status only logs.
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
                    Hide();
                    UIManager.ShowWindow("Prefabs/UI/Main/Course/UICoursePaySuccPanel");
                    LogManager.Log("resultCode : H5PayCallBackType.Success");
                    break;
                default:
                    LogManager.Log("resultCode : H5PayCallBackType.Error");
                    break;
            }
        }

    }
}
