/*
 * Shows one invited friend's row: head image, name shortened through SetUserName, and the heart
 * reward of the invite task read from LifeConfigData. The claim button is visible only while the
 * record's Fromusestate is 0. OnGetInviteClick sets it to 1 before sending the prize request and
 * passes UpdateItemUI to that request as its callback.
 */
using Client;
using Client.Framework;
using Client.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Client
{
    public class InviteFriendItem : WObject
    {
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text desText;
        [SerializeField]
        Image rawImage;
        [SerializeField]
        Text numText;
        [SerializeField]
        UIButtonExtension getBtn;

        int m_index;
        InviteLogListData m_myData;

        public void InitUI()
        {}

        public void SetItemData(InviteLogListData myData)
        {
            m_myData = myData;

            if (m_myData == null)
            {
                return;
            }

            UITools.SetHeadImgByURL(myData.HeadPhoto, rawImage, this, null, "ui_head_icon");
            ToolsFunctions.SetUserName(myData.UserName, nameText, 6);

            numText.text =StringUtils.GetJointAndXText(LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.INVITE).rewardHeart);
            
            ToolsFunctions.SetActive(rawImage.gameObject, false);

            UITools.SetHeadImgByURL(myData.HeadPhoto, rawImage, this, null, "ui_head_icon");

            UpdateItemUI();
        }

        private void UpdateItemUI()
        {
            // Any nonzero Fromusestate, including the 1 set on click, hides the button.
            ToolsFunctions.SetActive(getBtn.gameObject,m_myData.Fromusestate == 0);
        }

        public void OnGetInviteClick()
        {
            m_myData.Fromusestate = 1;
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.INVITE, 0, m_myData.InviteId, UpdateItemUI);
        }

    }
}
