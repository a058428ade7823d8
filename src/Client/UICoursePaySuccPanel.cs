/*
 * After a purchase, collects a phone number, prefilled from the stored player mobile when one
 * exists, and submits it with the course id. On a successful reply the window closes, the purchase
 * status is set to 1 and course info is requested again. Submit and clear listeners are added on
 * show and removed on back.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;

namespace Client
{
    /// <summary>
    /// 购买成功界面
    /// </summary>
    public class UICoursePaySuccPanel : WWindow
    {
        [SerializeField]
        private InputField input;
        [SerializeField]
        private UIButtonExtension uIButton;
        [SerializeField]
        private Image clearImage;

        public override void Show(object param)
        {
            base.Show(param);
            AddUIClickListener(uIButton, OnSubmitClick);
            AddUIClickListener(clearImage, OnClearClick);

            if (!string.IsNullOrEmpty(DataManager.Singleton.playerData.Mobile))
            {
                input.text = DataManager.Singleton.playerData.Mobile;
            }
        }

        public override void ToBack()
        {
            RemoveUIClickListener(uIButton, OnSubmitClick);
            RemoveUIClickListener(clearImage, OnClearClick);
            PromptManager.Singleton.DoNext();
            base.ToBack();
        }

        public void OnClearClick()
        {
            if (null != input)
            {
                input.text = "";
            }
        }

        /// <summary>
        /// 提交成功
        /// </summary>
        public void OnSubmitClick()
        {
            // Only a number passing IsPhoneNumberValid is sent; otherwise a toast asks for a
            // correct number and no request is made.
            if (ToolsFunctions.IsPhoneNumberValid(input.text))
            {
                BuySuccessReq req = new BuySuccessReq(GameData.playerInfoData.buyCourseRsp.data.CourseId, input.text);
                req.callback = (NHSender sender) =>
                {
                    // A reply without recevieSuccess leaves the window open and the status
                    // unchanged, so the user can submit again.
                    if (!req.recevieSuccess)
                    {
                        return;
                    }
                    ToBack();
                    GameData.playerInfoData.buyCourseRsp.status = 1;
                    CommonNetRequest.Singleton.REQCourseInfo(false, null);
                };
                NLoader.Send(req);
            }
            else
            {
                Toast.Show(TextConfig.GetString(TEXT_TYPE.TEXT_INFO_INPUT_NOTE_RIGHT_PHONENUMBER));
            }            
        }
    }
}
