/*
 * Shows a four-column staggered grid of works, filled with either the newest works or the praise
 * rank list depending on the TypeData passed as the window parameter. Init finds the title, grid
 * and close button and registers OnGetItemByIndex as the grid's item builder. Show sets the title
 * and sends the matching request. Each request callback points m_RecommendedListData at the list
 * now held in GameData.DIYClassData and resets the grid count, so the grid pulls items back
 * through OnGetItemByIndex. Closing by button or Esc goes through ToBack.
 */
using SuperScrollView;
using System.Collections.Generic;
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class DIYWorksCollectionWindowMore : Client.UI.WWindow
    {
        private UnityEngine.GameObject m_WCBannerPanel;
        /// <summary>
        /// Creates the WCBannerPanel wrapper around m_WCBannerPanel on first read and caches it in
        /// _wCBannerPanel, so every later read returns the same wrapper; the three panel properties
        /// below work the same way.
        /// </summary>
        public WCBannerPanel wCBannerPanel
        {
            get
            {
                if (_wCBannerPanel == null)
                {
                    _wCBannerPanel = Client.UI.WObject.Create<WCBannerPanel>(m_WCBannerPanel);
                }
                return _wCBannerPanel;
            }
        }

        private UnityEngine.GameObject m_WCRecommendedPanel;
        public WCRecommendedPanel wCRecommendedPanel
        {
            get
            {
                if (_wCRecommendedPanel == null)
                {
                    _wCRecommendedPanel = Client.UI.WObject.Create<WCRecommendedPanel>(m_WCRecommendedPanel);
                }
                return _wCRecommendedPanel;
            }
        }

        private UnityEngine.GameObject m_WCNewProPanel;
        public WCNewProPanel wCNewProPanel
        {
            get
            {
                if (_wCNewProPanel == null)
                {
                    _wCNewProPanel = Client.UI.WObject.Create<WCNewProPanel>(m_WCNewProPanel);
                }
                return _wCNewProPanel;
            }
        }

        private UnityEngine.GameObject m_WCRankPanel;
        public WCRankPanel wCRankPanel
        {
            get
            {
                if (_wCRankPanel == null)
                {
                    _wCRankPanel = Client.UI.WObject.Create<WCRankPanel>(m_WCRankPanel);
                }
                return _wCRankPanel;
            }
        }

        private Text text_TitleText;

        private WCBannerPanel _wCBannerPanel;
        private WCRecommendedPanel _wCRecommendedPanel;
        private WCNewProPanel _wCNewProPanel;
        private WCRankPanel _wCRankPanel;
        private GameObject emptyArea;
        private DIYWCTYPE dIYWCTYPE;
        public LoopStaggeredGridView mLoopListView;

        private UnityEngine.UI.GridLayoutGroup glg;       

        private UIButtonExtension returnBtn;

        //是否推荐页面
        public bool IsRecommended;

        //是否最新页面
        public bool IsNewPro;

        //是否作品排行页面
        public bool IsRank;

        /// <summary>
        /// Data source for OnGetItemByIndex. The request callbacks replace it by reference with the
        /// GameData.DIYClassData lists rather than copying them.
        /// </summary>
        private List<WorkInfoData> m_RecommendedListData = new List<WorkInfoData>();

        protected override void Init()
        {
            base.Init();
            text_TitleText = transform.Find("parents/title").GetComponent<UnityEngine.UI.Text>();
            mLoopListView = transform.Find("parents/WCRecommendedPanel/RecommendedScollView").GetComponent<LoopStaggeredGridView>();
            // Grid layout: paddings of 5 and 4, items 252 wide or high, four per row or column. It
            // is set up once here, and no item count is set until a request returns.
            GridViewLayoutParam param = new GridViewLayoutParam();
            param.mPadding1 = 5;
            param.mPadding2 = 4;
            param.mItemWidthOrHeight = 252;
            param.mColumnOrRowCount = 4;
            mLoopListView.InitListView(4, param, OnGetItemByIndex);

            returnBtn = transform.Find("parents/closeBtn").GetComponent<UIButtonExtension>();
            // Clearing the listeners first keeps OnCloseClick registered only once on this button,
            // even if Init runs again.
            returnBtn.onClick.RemoveAllListeners();
            returnBtn.onClick.AddListener(OnCloseClick);
        }

        public override void Show()
        {
            base.Show();

            // m_Param_ must be a TypeData: `as` yields null for any other type, and the next line
            // would then throw on data.name.
            var data = m_Param_ as TypeData;
            text_TitleText.text = data.name + "更多";

            // Only NewPro and Rank send a request. Any other type keeps whatever the grid last
            // showed, with only the title changed.
            switch (data.dIYWCTYPE)
            {
                case DIYWCTYPE.NewPro:
                    ReqTopNewList();
                    break;
                case DIYWCTYPE.Rank:
                    ReqRankList();
                    break;
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        private void ReqTopNewList()
        {
            // Both requests are sent with the arguments 50 and 0. The callback runs later, after
            // Show has returned.
            TSingleton<CommonNetRequest>.Singleton.ReqTopNewListData(50, 0, () =>
            {
                // The count goes to zero before the list is swapped. This way the grid holds no
                // items tied to the old list when the new count makes it build items again from
                // the new one.
                mLoopListView.SetListItemCount(0);
                m_RecommendedListData = GameData.DIYClassData.TopNewListData;
                mLoopListView.SetListItemCount(m_RecommendedListData.Count);
            });
        }

        private void ReqRankList()
        {
            TSingleton<CommonNetRequest>.Singleton.ReqTopPraiseRankListData(50,0, () =>
            {
                mLoopListView.SetListItemCount(0);
                m_RecommendedListData = GameData.DIYClassData.TopPraiseRankListData;
                mLoopListView.SetListItemCount(m_RecommendedListData.Count);
            });
        }

        LoopStaggeredGridViewItem OnGetItemByIndex(LoopStaggeredGridView listView, int index)
        {
            // Returns null for any index outside the list or for a null entry; the grid takes this
            // to mean there is no item at that index.
            if (index < 0 || index >= m_RecommendedListData.Count || m_RecommendedListData == null)
            {
                return null;
            }
            if (m_RecommendedListData == null || m_RecommendedListData.Count <= 0)
            {
                return null;
            }
            var elemData = m_RecommendedListData[index];
            if (elemData == null)
            {
                return null;
            }

            // Takes an instance of the grid's "ItemPrefab0" template, wraps it as a
            // WCWorksBaseItem and fills it with the entry and its index.
            LoopStaggeredGridViewItem item = listView.NewListViewItem("ItemPrefab0");

            WCWorksBaseItem itemScript = Client.UI.WObject.Create<WCWorksBaseItem>(item.gameObject);
            itemScript.SetItemData(elemData,index);

            return item;
        }

        public void OnCloseClick()
        {
            ToBack();
        }

        /// <summary> 页面返回Esc按键 </summary>
        public override bool OnEscPress()
        {
            // Esc acts the same as the close button.
            OnCloseClick();
            return false;
        }
    }
}
