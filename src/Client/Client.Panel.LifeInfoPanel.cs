/*
 * Shows the player's life count with a countdown to the next point, a list of life products
 * fetched from the server, and a share or review task area whose buttons depend on server state.
 * Init builds the product list view and subscribes to two messages: the countdown message
 * refreshes the timer text and the life count, and the life UI message rebuilds the task area.
 * Show clears the product list and sends a product request whose callback replaces the list and
 * resizes the view. The task area reads GameData.lifeData.MylifeResData, and on iOS delivery
 * builds it shows a fixed text with no buttons instead of the share flow.
 */
using System.Collections.Generic;
using System.Text;
using Client.Framework;
using Client.UI;
using DG.Tweening;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Plain data for a purchasable life pack: the life amount, the price and the product id.
    /// </summary>
    public class BuyItem
    {
        public int life;
        public int price;
        public int productId;
    }
    /// <summary>
    /// Row data read from taskItemDataList and bound to a TaskListItem by OnGetItemByIndex.
    /// </summary>
    public class TaskItemData
    {
        public TASKTYPE taskType;
        public string taskName;
        public string taskDes;
        public bool isProgress;
        public int progress;
        public int rewardHeart;
        public string haveedText;
        public string noText;
        public string nameSpriteBtn;
        public BuyItem buyItem;
    }
    public class LifeInfoPanel : WWindow
    {
        [SerializeField] private Text m_timeText;
        [SerializeField] private Text taskDesText;
        [SerializeField] private Text DesText;
        [SerializeField] private UIButtonExtension getBtn;
        [SerializeField] private UIButtonExtension shareVeBtn;
        [SerializeField] private Text lifeCountText;
        [SerializeField] private Text nouseText;
        [SerializeField] private LoopListView2 m_loopListViewEX;
        /// <summary>
        /// Product rows shown in m_loopListViewEX; the response callback in ExchangeLifeREQ
        /// replaces this reference with the response's list.
        /// </summary>
        private List<LifeProductData> m_atalist;
        [SerializeField] private LoopListView2 m_loopListView;
        private bool IsShowtips;
        private uint m_currenTimeId;
        private StringBuilder timebuilder = new StringBuilder();
        private List<TaskItemData> taskItemDataList = new List<TaskItemData>();
        protected override void Init()
        {
            base.Init();
            if (m_atalist == null)
            {
                m_atalist = new List<LifeProductData>();
            }
            // The view starts with two rows; the real count is set once the product response
            // arrives.
            m_loopListViewEX.InitListView(2, OnGetItemByIndexEX);
            // The key is checked again inside the handler, so only this key refreshes the
            // countdown text and the "current/max" life count.
            Subcribe<int>("update_lifeCountDown").OnMessagesReceived += delegate (string key, int count) {
                if (key == "update_lifeCountDown")
                {
                    Timer();
                    lifeCountText.text = StringUtils.LinkText(GameData.growthNumData.LifeCount.ToString(),
                        "/", GameData.lifeData.MylifeResData.maxLifeCount.ToString());
                }
                
            };
            // Rebuilds the share or review area whenever a life response is published.
            Subcribe<LifeRsp>("update_life_ui").OnMessagesReceived += (key, rsp) =>
            {
                UpdateHpInfoViewUI();
            };
        }
        /// <summary>
        /// Records the load event once when the component starts; Show records it again on every
        /// showing.
        /// </summary>
        void Start() {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_LOAD);
        }
        public override void Show()
        {
            base.Show();
            // The list is emptied before the request. If the request fails, the list stays empty
            // while the view keeps its earlier count, and OnGetItemByIndexEX returns null for
            // every index.
            m_atalist.Clear();
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_LOAD);
            ExchangeLifeREQ();
            lifeCountText.text = StringUtils.LinkText(GameData.growthNumData.LifeCount.ToString(), 
                "/", GameData.lifeData.MylifeResData.maxLifeCount.ToString());
        }
        public void UpdateHpInfoViewUI()
        {
            // The general text starts hidden and the task text starts shown; SetDesText reverses
            // this on iOS delivery builds.
            ToolsFunctions.SetActive(DesText.gameObject, false);
            ToolsFunctions.SetActive(taskDesText.gameObject, true);
            if (Global.IsDeliverIOS)
            {
                SetDesText();
            }
            else
            {
                ShareUpdate();
            }
        }

        private void SetDesText()
        {
            DesText.text = "编程的世界需要更多的思考，请努力前进吧";
            ToolsFunctions.SetActive(DesText.gameObject, true);
            ToolsFunctions.SetActive(taskDesText.gameObject, false);
            ToolsFunctions.SetActive(shareVeBtn.gameObject, false);
            ToolsFunctions.SetActive(getBtn.gameObject, false);
        }

        private void EvaluateUpdate()
        {
            // The review listeners are removed before one is added, so calling this again does not
            // stack duplicate review handlers.
            RemoveUIClickListener(getBtn, OnGetEvaluationRewardClick);
            RemoveUIClickListener(shareVeBtn, OnEvaluationClick);
            // A reviewStatus of -1 or 2 falls back to the share flow, 0 offers the review button
            // and 1 offers the reward button. Any other value leaves the buttons as they were.
            switch (GameData.lifeData.MylifeResData.reviewStatus)
            {
                case -1:
                    ShareUpdate();
                    break;
                case 0:
                    taskDesText.text = "评价一次可获得<color=#DD4C10FF>生命值x2</color>哦~";
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, true);
                    AddUIClickListener(shareVeBtn, OnEvaluationClick);

                    ToolsFunctions.SetActive(getBtn.gameObject, false);
                    ToolsFunctions.SetBtnText(shareVeBtn.gameObject, "评价");
                    break;
                case 1:
                    taskDesText.text = "评价一次可获得<color=#DD4C10FF>生命值x2</color>哦~";
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, false);
                    AddUIClickListener(getBtn, OnGetEvaluationRewardClick);

                    ToolsFunctions.SetActive(getBtn.gameObject, true);
                    break;
                case 2:
                    ShareUpdate();
                    break;
            }
        }
        private void ShareUpdate()
        {
            // Removing the share listeners first keeps repeated calls from adding the same handler
            // twice.
            RemoveUIClickListener(getBtn, OnGetShareClick);
            RemoveUIClickListener(shareVeBtn, OnShareClick);
            taskDesText.text = "每天分享都可以获得<color=#DD4C10FF>生命值x1</color>哦~";
            // A shareState of 0, 2 or 4 shows the share button, and 1 or 3 shows the reward
            // button. Any other value leaves both buttons unchanged.
            switch (GameData.lifeData.MylifeResData.shareState)
            {
                case 0:
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, true);
                    AddUIClickListener(shareVeBtn, OnShareClick);
                    
                    ToolsFunctions.SetActive(getBtn.gameObject, false);
                    ToolsFunctions.SetBtnText(shareVeBtn.gameObject, "分享");
                    break;
                case 1:
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, false);
                    AddUIClickListener(getBtn, OnGetShareClick);
                    
                    ToolsFunctions.SetActive(getBtn.gameObject, true);
                    break;
                case 2:
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, true);
                    AddUIClickListener(shareVeBtn, OnShareClick);
                    
                    ToolsFunctions.SetActive(getBtn.gameObject, false);
                    ToolsFunctions.SetBtnText(shareVeBtn.gameObject, "分享");
                    break;
                case 3:
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, false);
                    AddUIClickListener(getBtn, OnGetShareClick);
                    
                    ToolsFunctions.SetActive(getBtn.gameObject, true);
                    break;
                case 4:
                    ToolsFunctions.SetActive(shareVeBtn.gameObject, true);
                    AddUIClickListener(shareVeBtn, OnShareClick);

                    ToolsFunctions.SetActive(getBtn.gameObject, false);
                    ToolsFunctions.SetBtnText(shareVeBtn.gameObject, "分享");
                    break;
            }
        }

        public void InitUI()
        {
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // An out-of-range index or a null entry yields null, and no row is created for it.
            if (index < 0 || index >= taskItemDataList.Count)
                return null;
            TaskItemData itemData = taskItemDataList[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            TaskListItem itemMail = item.GetComponent<TaskListItem>();
            // The init flag is set once per pooled item, while the data is bound on every call.
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
            }
            itemMail.SetItemData(itemData, index, this);
            return item;
        }
        private LoopListViewItem2 OnGetItemByIndexEX(LoopListView2 listView, int index)
        {
            if (index < 0 || index >= m_atalist.Count)
                return null;
            LifeProductData itemData = m_atalist[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab0");
            CardExchangeItem itemMail = item.GetComponent<CardExchangeItem>();
            // Each product row is bound as a life exchange with map id 0, and nouseText is passed
            // on to the row.
            itemMail.SetData(itemData, new ExchangeParam() { cardType = CARDEXCHANGTYPE.LIFE, mapId = 0 }, index, nouseText);
            return item;
        }
        public void Timer()
        {
            if (GameData.lifeData.MylifeResData != null)
            {
                // lifeCountDown is the remaining time in seconds, formatted by SecondToHour.
                int count = GameData.lifeData.MylifeResData.lifeCountDown;
                // Zero or below means no countdown is running, so task info is requested again and
                // the max-life text is shown.
                if (count <= 0)
                {
                    TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(true);
                    if (m_timeText!=null)
                        m_timeText.text = string.Format("生命值满{0}点,不自动增长体力", GameData.lifeData.MylifeResData.maxLifeCount);
                }
                else
                {
                    // Task info is also refreshed whenever the remaining time falls on a whole
                    // hour. For example, 7200 triggers a request, while 7199 only updates the
                    // text.
                    if (count % 3600 == 0)
                        TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(true);
                    // The builder is reused on every tick and emptied first so that texts do not
                    // pile up.
                    timebuilder.Remove(0, timebuilder.Length);
                    timebuilder.Append("生命值在 ");
                    timebuilder.Append("<color=#B2681FFF>");
                    timebuilder.Append(ToolsFunctions.SecondToHour(count, true));
                    timebuilder.Append("</color> 后+1");
                    if (m_timeText != null)
                        m_timeText.text = timebuilder.ToString();
                }
            }
        }

        /// <summary>
        /// Sharing from this panel only shows a toast.
        /// </summary>
        public void OnShareClick()
        {
            Toast.Show("功能更新 敬请期待!");
        }

        public void OnGetShareClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_EVERYDAYSHARE_GET_CLICK);
            // Claims the share prize from the server.
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.SHARE);
        }
        public void OnEvaluationClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_REVIEW_CLICK);
        }
        public void OnGetEvaluationRewardClick()
        {
            TSingleton<CommonNetRequest>.Singleton.REQGetPrizeByType(PRIZETYPE.IOSEVAL);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_REVIEW_GET_CLICK);
        }

        protected override void OnDestroy()
        {
            // The subscriptions are dropped by key before the base teardown.
            this.Unsubscribe<int>("update_lifeCountDown");
            this.Unsubscribe<int>("update_life_ui");
            base.OnDestroy();
        }

        private void ExchangeLifeREQ()
        {
            LifeProductReq req = new LifeProductReq();
            req.callback = sender =>
            {
                // On a failed receive the list is left as it is, which after Show means empty.
                if (!sender.recevieSuccess)
                {
                    return;
                }
                if (m_atalist == null)
                {
                    m_atalist = new List<LifeProductData>();
                }
                m_atalist.Clear();
                // The list becomes the response's own list. An empty list is allowed; a null list
                // makes the read of m_atalist.Count fail.
                m_atalist = req.receiver.lifeProduct;
                m_loopListViewEX.SetListItemCount(m_atalist.Count, false);
                // Rebinds the rows already on screen to the new product data.
                m_loopListViewEX.RefreshAllShownItem();
            };
            NLoader.Send(req);
        }
    }
}
