/*
 * Lets the player pick an invited friend to unlock a level for them. Show needs the level's
 * MapListData as its parameter and then requests the invite log. Only a successful reply shows the
 * window and builds one item per invited friend from a template. The chosen friend's invite id is
 * sent with the unlock request, and Hide destroys the built items.
 */
using Client.Framework;
using Client.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 好友助力
    /// </summary>
    public class UIFriendHelpPanel : WWindow
    {
        [SerializeField]
        Text friendCountText;

        [SerializeField]
        ScrollRect m_scrollRect;

        [SerializeField]
        GameObject cachaItem;

        [SerializeField]
        GameObject parent;

        List<InviteLogListData> m_inviteListData = new List<InviteLogListData>();

        List<FriendHelpItem> m_FriendHelpItemLsit = new List<FriendHelpItem>();

        string currenSelect = "";

        MapListData mapListData;

        protected override void Init()
        {
            base.Init();
        }

        public override void Show()
        {
            // Without level data the window is never shown, because base.Show runs only in the
            // request callback.
            mapListData = this.m_Param_ as MapListData;
            if (mapListData == null)
            {
                return;
            }
            m_FriendHelpItemLsit.Clear();
            REQInviteLog();
        }

        public void InitUI()
        {
            m_inviteListData = GameData.playerInfoData.inviteRsp.data;
            if (m_inviteListData == null)
            {
                return;
            }

            if (friendCountText == null)
            {
                return;
            }

            // An empty log shows the invite hint. Otherwise the text shows how many friends can
            // still help out of all those invited.
            if (m_inviteListData.Count <= 0)
            {
                friendCountText.text = "分享给好友填写邀请码，邀请成功后可帮你开启关卡哦~";
            }
            else
            {
                friendCountText.text = string.Format("可助力好友:{0}/{1}", GameData.playerInfoData.GetCanHelpCount(), m_inviteListData.Count);
            }

            // Items are appended in log order, so GetCurrentSelete finds the first selected one in
            // that order.
            for (int i = 0; i < m_inviteListData.Count; i++)
            {
                m_FriendHelpItemLsit.Add(AddItem(m_inviteListData[i]));

            }
            
        }


        public override void Hide()
        {
            for (int i = 0; i < m_FriendHelpItemLsit.Count; i++)
            {
                Destroy(m_FriendHelpItemLsit[i].gameObject);
            }

            m_FriendHelpItemLsit.Clear();

            base.Hide();
        }

        public FriendHelpItem AddItem(InviteLogListData data)
        {
            // Each row clones the template under parent and is activated before its data is set.
            GameObject item = Instantiate(cachaItem, parent.transform);
            ToolsFunctions.SetActive(item, true);
            FriendHelpItem friendHelpItem = item.GetComponent<FriendHelpItem>();
            friendHelpItem.SetItemData(data);
            return friendHelpItem;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void OnUnLevelClick()
        {
            // An empty string from GetCurrentSelete means no friend is selected.
            if (string.IsNullOrEmpty(GetCurrentSelete()))
            {
                Toast.Show("请选择帮助解锁的好友！");
                return;
            }

            currenSelect = GetCurrentSelete();
            // The window closes when the friend-help unlock request calls back.
            CommonNetRequest.Singleton.REQUnLockMap(UNLOCKMAPTYPE.FRIENDHELP, mapListData.Mapid, (data) => {
                ToBack();
            }, currenSelect);
        }

        public void OnInviteFriendClick()
        {
            UITools.ShareByType(SHARETYPE.INVITE, "", "","");
        }

        #region 协议

        public void REQInviteLog()
        {
            InviteLogReq req = new InviteLogReq();
            req.callback = (sender) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                GameData.playerInfoData.inviteRsp = req.receiver;
                base.Show();
                InitUI();
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Returns the first selected item's invite id as text, or an empty string when none is
        /// selected.
        /// </summary>
        private string GetCurrentSelete() 
        {
            foreach (FriendHelpItem item in m_FriendHelpItemLsit)
            {
                if (item.IsSelete)
                {
                    return item.GetFriendData().InviteId.ToString();
                }
            }

            return "";
        }
        #endregion
    }
}
