/*
 * Fills one selectable row of a friend list from an InviteLogListData record: head image, user
 * name shortened through SetUserName, and a toggle whose state is copied into the public IsSelete
 * flag. Rows whose IsHelp is nonzero show the description group and get a cleared,
 * non-interactable toggle, so only rows with IsHelp equal to zero can be selected. SetItemData
 * must run before IsSelete or GetFriendData is read, and OnGetInviteClick marks the record with
 * Fromusestate 1 before sending an invite prize request.
 */
using System;
using Client;
using Client.Framework;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Client.UI;

namespace Client
{
    public class FriendHelpItem : WObject
    {
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text desText;
        [SerializeField]
        Image rawImage;
        [SerializeField]
        Toggle toggle;

        int m_index;
        InviteLogListData m_myData;

        public bool IsSelete = false;

        public void SetItemData(InviteLogListData myData)
        {
            m_myData = myData;

            if (m_myData == null)
            {
                return;
            }

            UITools.SetHeadImgByURL(myData.HeadPhoto, rawImage, this, null, "ui_head_icon");
            ToolsFunctions.SetUserName(myData.UserName, nameText, 6);

            // Listeners are cleared first so a reused row does not keep handlers from an earlier
            // bind.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(OnChanged);
            ToolsFunctions.SetActive(desText.transform.parent.gameObject, !m_myData.IsHelp.Equals(0));

            if (m_myData.IsHelp.Equals(0))
            {
                toggle.interactable = true;
            }
            else
            {
                toggle.isOn = false;
                toggle.interactable = false;

            }
         

            ToolsFunctions.SetActive(rawImage.gameObject, false);

            UITools.SetHeadImgByURL(myData.HeadPhoto, rawImage, this, null, "ui_head_icon");

            UpdateItemUI();
        }

        public void OnChanged(bool isSelete)
        {
            IsSelete = isSelete;
        }

        private void UpdateItemUI()
        {


        }

        public void OnGetInviteClick()
        {
            m_myData.Fromusestate = 1;
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.INVITE, 0, m_myData.InviteId, UpdateItemUI);
        }

        public InviteLogListData GetFriendData()
        {
            return m_myData;
        }

    }
}
