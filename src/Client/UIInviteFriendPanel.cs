/*
 * Shows the invite screen: the friends the player invited, the rewards for inviting and for
 * entering a code, and the state of the player's own invite reward. Show requests the invite log.
 * A successful reply stores the log and the inviter's name, saves the player settings, shows the
 * window, fills the UI and then posts the "update_inviteFriend" message. Init subscribes to that
 * message so BindingUpdate reruns each time it is posted, and OnDestroy unsubscribes.
 * OnGetItemByIndex builds rows of the loop list on demand from the stored log.
 */
using Client.Framework;
using Client.Messaging.Extensions;
using Client.UI;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 邀请码
    /// </summary>
    public class UIInviteFriendPanel : WWindow
    {
        List<InviteLogListData> m_inviteListData = new List<InviteLogListData>();
        [SerializeField]
        GameObject introduceGo;//"编码邀请面板

        [SerializeField]
        LoopListView2 mLoopListView;

        [SerializeField]
        Text bindText;//填写邀请码获得

        [SerializeField]
        Text invitaText;//邀请好友获得

        [SerializeField]
        Text bindText2;


        [SerializeField]
        Text invitePersonText;//"邀请你的人：xxx

        [SerializeField]
        Image rewardTipsImg;//奖励提示

        [SerializeField]
        UIButtonExtension inviteBtn;//邀请好友获得

        [SerializeField]
        UIButtonExtension rewardBtn;//领取奖励

        [SerializeField]
        Text haveRewardText;//已领取奖励


        [SerializeField]
        GameObject NohaveNameText;// 神秘人

        protected override void Init()
        {
            base.Init();
            // The list view is set up once with an item count of 3. InitUI later sets the real
            // count from the log.
            if (!mLoopListView.mListViewInited)
            {
                mLoopListView.InitListView(3,
                   this.OnGetItemByIndex);
            }


            // The handler checks the key again, then refreshes the reward buttons and the inviter
            // name.
            this.Subcribe<int>("update_inviteFriend").OnMessagesReceived += delegate (string key, int parem) {
                if (key == "update_inviteFriend")
                {
                    BindingUpdate();
                }
            };
        }

        public override void Show()
        {
            // The window is shown only after the invite log reply succeeds.
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INVITATION_LOAD);
            REQInviteLog();
        }

        public void InitUI()
        {
            m_inviteListData = GameData.playerInfoData.inviteRsp.data;
            // A missing or empty log shows the introduction panel in place of the list.
            if (m_inviteListData == null || m_inviteListData.Count <= 0)
            {
                ToolsFunctions.SetActive(introduceGo, true);
                ToolsFunctions.SetActive(this.mLoopListView.gameObject, false);
            }
            else
            {
                ToolsFunctions.SetActive(introduceGo, false);
                ToolsFunctions.SetActive(this.mLoopListView.gameObject, true);
                mLoopListView.SetListItemCount(m_inviteListData.Count);
            }

            // Reward amounts come from the task config: the invite task for invitaText, and the
            // binding task for both bind texts.
            invitaText.text = StringUtils.GetJointAndXText(LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.INVITE).rewardHeart);
            bindText2.text = StringUtils.GetJointAndXText(LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.BINDING).rewardHeart);
            bindText.text = StringUtils.GetJointAndXText(LifeConfigData.Instance.GetTaskDateByType(TASKTYPE.BINDING).rewardHeart);

            BindingUpdate();
        }

        private void BindingUpdate()
        {
            LogManager.Log($"GameData.lifeData.MylifeResData.inviteState {GameData.lifeData.MylifeResData.inviteState}");
            // State 0 shows the invite button with the reward hint. State 1 swaps it for the claim
            // button. State 2 hides both buttons and shows the claimed text with the inviter's
            // name. Any other value leaves the widgets as they are.
            switch (GameData.lifeData.MylifeResData.inviteState)
            {
                case 0:
                    ToolsFunctions.SetActive(haveRewardText.gameObject, false);
                    ToolsFunctions.SetActive(rewardTipsImg.gameObject, true);
                    ToolsFunctions.SetActive(invitePersonText.gameObject, false);
                    ToolsFunctions.SetActive(NohaveNameText, true);
                    ToolsFunctions.SetActive(inviteBtn.gameObject, true);
                    ToolsFunctions.SetActive(rewardBtn.gameObject, false);
                    break;
                case 1:
                    ToolsFunctions.SetActive(haveRewardText.gameObject, false);
                    ToolsFunctions.SetActive(rewardTipsImg.gameObject, true);
                    ToolsFunctions.SetActive(invitePersonText.gameObject, false);
                    ToolsFunctions.SetActive(NohaveNameText, true);
                    ToolsFunctions.SetActive(inviteBtn.gameObject, false);
                    ToolsFunctions.SetActive(rewardBtn.gameObject, true);
                    break;

                case 2:
                    ToolsFunctions.SetActive(haveRewardText.gameObject, true);
                    ToolsFunctions.SetActive(rewardTipsImg.gameObject, false);
                    // Uses the inviter name that REQInviteLog saved.
                    ToolsFunctions.SetUserName(TSingleton<DataManager>.Singleton.playerData.FromUserName, invitePersonText, 6);
                    ToolsFunctions.SetActive(invitePersonText.gameObject, true);
                    ToolsFunctions.SetActive(NohaveNameText, false);
                    ToolsFunctions.SetActive(inviteBtn.gameObject, false);
                    ToolsFunctions.SetActive(rewardBtn.gameObject, false);
                    break;

            }
        }

        public override void Hide()
        {
            base.Hide();

        }

        protected override void OnDestroy()
        {

            this.Unsubscribe<int>("update_inviteFriend");
            base.OnDestroy();
        }



        /// <summary>
        /// The list view calls this for each row it needs. An out-of-range index or a null entry
        /// returns null.
        /// </summary>
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0 || index >= m_inviteListData.Count)
            {
                return null;
            }
            InviteLogListData itemData = m_inviteListData[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            InviteFriendItem itemScript = item.GetComponent<InviteFriendItem>();
            // A row object can be handed out again for other indexes, so its one-time setup runs
            // once per object while its data is set on every call.
            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
                itemScript.InitUI();
            }
            itemScript.SetItemData(itemData);
            return item;
        }

        public void OnGetRewardClick()
        {
            // Requests the reward for binding an invite code.
            CommonNetRequest.Singleton.REQGetPrizeByType(PRIZETYPE.BIND);
        }

        public void OnBindInviteClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INVITATION_INVITED_CLICK);
            UIManager.ShowWindow("Prefabs/UI/Main/InvitePanel");
        }

        public void OnInviteFriendClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INVITATION_INVITE_CLICK);
            UITools.ShareByType(SHARETYPE.INVITE, "", "", "");
        }



        #region 接口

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
                TSingleton<DataManager>.Singleton.playerData.FromUserName = req.receiver.fromUserName;
                // The inviter's name is saved to the player settings before the UI reads it.
                TSingleton<DataManager>.Singleton.SaveData<PlayerSetting>(false);
                base.Show();
                InitUI();
                // Posting the message reruns BindingUpdate through the subscription made in Init,
                // right after InitUI has already called it.
                this.AddMessage("update_inviteFriend", 1);
            };
            NLoader.Send(req);
        }

        #endregion
    }
}
