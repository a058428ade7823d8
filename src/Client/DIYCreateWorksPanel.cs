/*
 * Lists created works under four tabs (all, unpublished, published, drafts), each with its own
 * cached list, scroll view and has-more flag, four works per row. Show resets the flags and
 * fetches per-state counts, whose arrival updates the tab labels and empty view and loads the
 * first page of all works. Selecting a tab clears its cache and loads its first page, and each
 * load rebuilds that tab's view. One loading-tip state, shared by all tabs, drives paging: OnDrag
 * arms it, OnEndDrag requests the page after the last cached work id, and
 * OnDataSourceLoadMoreFinished resets it and grows the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using SuperScrollView;
using DG.Tweening;
namespace Client
{
    public class DIYCreateWorksPanel : WObject
    {

        /// <summary>
        /// Label colours for the selected and unselected tab; each toggle handler picks one from
        /// its toggle state.
        /// </summary>
        private Color selectColor = new Color(59.0f / 255.0f, 185.0f / 255.0f, 248.0f / 255.0f);
        private Color unSelectColor = new Color(83.0f / 255.0f, 113.0f / 255.0f, 140.0f / 255.0f);

        /// <summary>
        /// Page size sent with every list request; a response with fewer items than this marks that
        /// tab as having no further pages.
        /// </summary>
        private int workNumPerPage = 10;

        /// <summary>
        /// Per-tab caches of loaded works, filled page by page; row r of a tab's view shows items
        /// 4r to 4r+3 of its list.
        /// </summary>
        private List<CreateWorkListData> cachedAllWorkInfoList = new List<CreateWorkListData>();
        private List<CreateWorkListData> cachedUnpublishworkInfoList = new List<CreateWorkListData>();
        private List<CreateWorkListData> cachedPublishedInfoList = new List<CreateWorkListData>();
        private List<CreateWorkListData> cachedDraftInfoList = new List<CreateWorkListData>();

        public LoopListView2 allWorkListView;
        public LoopListView2 unPublishListView;
        public LoopListView2 publishedListView;
        public LoopListView2 draftListView;

        private Toggle myAllWork;
        private Text myAllWorkText;
        private Image allArrow;
        private Toggle myUnpublishedwork;
        private Text unPublishworkText;
        private Text unPublishworkNumText;
        private Image unpublishArrow;
        private Toggle publishedwork;
        private Text publishedworkText;
        private Text publishedworkNumText;
        private Image publishedArrow;
        private Toggle draftwork;
        private Text draftText;
        private Text draftNumText;
        private Image draftArrow;
        /// <summary>
        /// Whether the server may hold another page for each tab; while true, the tab's view gets
        /// an extra loading-tip row after the work rows.
        /// </summary>
        private bool hasNextAllworkData = false;
        private bool hasNextUnpublishData = false;
        private bool hasNextPublishedData = false;
        private bool hasNextDraftData = false;

        private GameObject EmptyPrefab;

        /// <summary>
        /// Height of the loading-tip row while it is visible, and also the drag distance OnDrag
        /// needs before it arms the tip.
        /// </summary>
        private float mLoadingTipItemHeight = 50.0f;
        /// <summary>
        /// Pull-to-load state shared by all four tabs: None, then WaitRelease after a far enough
        /// drag, then WaitLoad while the next page is requested.
        /// </summary>
        private LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;

        PlayerSetting _playerSetting;
        /// <summary>
        /// Finds the widgets, gives the all-works tab its selected look, and wires the drag and
        /// toggle handlers. Turning the all-works toggle on comes last, so if that changes its
        /// value, the handler finds every widget and list already in place.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _playerSetting = DataManager.Singleton.GetData<PlayerSetting>();

            EmptyPrefab = transform.Find("parents/BottomPanel/EmptyPrefab").gameObject;
            mEmptyItemScript = WObject.Create<DIYMyWorkManageEmptyItem>(EmptyPrefab);
            // section
            allWorkListView = transform.Find("parents/BottomPanel/AllWorksScrollView").GetComponent<LoopListView2>();
            unPublishListView = transform.Find("parents/BottomPanel/UnpublishScrollView").GetComponent<LoopListView2>();
            publishedListView = transform.Find("parents/BottomPanel/PublishedScrollView").GetComponent<LoopListView2>();
            draftListView = transform.Find("parents/BottomPanel/DraftScrollView").GetComponent<LoopListView2>();

            // title
            myAllWork = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle1").GetComponent<Toggle>();
            myAllWorkText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle1/Label").GetComponent<Text>();
            allArrow = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle1/Arrow").GetComponent<Image>();
            myUnpublishedwork = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle2").GetComponent<Toggle>();
            unPublishworkText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle2/Label").GetComponent<Text>();
            unPublishworkNumText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle2/Label/textNum").GetComponent<Text>();
            unpublishArrow = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle2/Arrow").GetComponent<Image>();
            publishedwork = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle3").GetComponent<Toggle>();
            publishedworkText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle3/Label").GetComponent<Text>();
            publishedworkNumText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle3/Label/textNum").GetComponent<Text>();
            publishedArrow = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle3/Arrow").GetComponent<Image>();
            draftwork = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle4").GetComponent<Toggle>();
            draftText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle4/Label").GetComponent<Text>();
            draftNumText = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle4/Label/textNum").GetComponent<Text>();
            draftArrow = transform.Find("parents/TopPanel/TitleToggleGroud/Toggle4/Arrow").GetComponent<Image>();


            myAllWorkText.color = selectColor;
            allArrow.gameObject.SetActive(true);
            unpublishArrow.gameObject.SetActive(false);
            publishedArrow.gameObject.SetActive(false);
            draftArrow.gameObject.SetActive(false);

            // Cleared so that the first Show registers its back-to-Unity listener.
            addEvent = false;

            // dreagevent
            allWorkListView.mOnDragingAction = OnDrag;
            allWorkListView.mOnEndDragAction = OnEndDrag;
            unPublishListView.mOnDragingAction = OnDrag;
            unPublishListView.mOnEndDragAction = OnEndDrag;
            publishedListView.mOnDragingAction = OnDrag;
            publishedListView.mOnEndDragAction = OnEndDrag;
            draftListView.mOnDragingAction = OnDrag;
            draftListView.mOnEndDragAction = OnEndDrag;
            //toggleEvent
            myAllWork.onValueChanged.AddListener(OnAllWorkValueChanged);
            myUnpublishedwork.onValueChanged.AddListener(OnUnpublishworkValueChanged);
            publishedwork.onValueChanged.AddListener(OnPublishedworkValueChanged);
            draftwork.onValueChanged.AddListener(OnDraftworkValueChanged);

            myAllWork.isOn = true;
        }

        /// <summary>
        /// The four toggle handlers differ only in their widgets, cache and type code: 0
        /// unpublished, 1 published, 2 all, 3 drafts. On selection the cache is cleared and page
        /// one (lastId 0) is requested, and the completion callback rebuilds the view.
        /// </summary>
        private void OnPublishedworkValueChanged(bool arg0)
        {

            publishedListView.gameObject.SetActive(arg0);
            publishedArrow.gameObject.SetActive(arg0);
            publishedworkText.color = arg0 ? selectColor : unSelectColor;
            if (arg0)
            {
                cachedPublishedInfoList.Clear();
                RequestInfoList(cachedPublishedInfoList, 1, workNumPerPage, 0, OnPublishedReqComplete);
            }
        }

        private void OnUnpublishworkValueChanged(bool arg0)
        {
            unPublishListView.gameObject.SetActive(arg0);
            unpublishArrow.gameObject.SetActive(arg0);
            unPublishworkText.color = arg0 ? selectColor : unSelectColor;
            if (arg0)
            {
                cachedUnpublishworkInfoList.Clear();
                RequestInfoList(cachedUnpublishworkInfoList, 0, workNumPerPage, 0, OnUnpublishworkReqComplete);
            }

        }

        private void OnDraftworkValueChanged(bool arg0)
        {
            draftListView.gameObject.SetActive(arg0);
            draftArrow.gameObject.SetActive(arg0);
            draftText.color = arg0 ? selectColor : unSelectColor;
            if (arg0)
            {
                cachedDraftInfoList.Clear();
                RequestInfoList(cachedDraftInfoList, 3, workNumPerPage, 0, OnDraftReqComplete);
            }

        }

        private void OnAllWorkValueChanged(bool arg0)
        {
            allWorkListView.gameObject.SetActive(arg0);
            allArrow.gameObject.SetActive(arg0);
            myAllWorkText.color = arg0 ? selectColor : unSelectColor;
            if (arg0)
            {
                cachedAllWorkInfoList.Clear();
                RequestInfoList(cachedAllWorkInfoList, 2, workNumPerPage, 0, OnAllWorkReqComplete);
            }
        }

        /// <summary>
        /// Lets other views ask for a refresh: it refetches the counts, and their arrival reloads
        /// the first page of all works.
        /// </summary>
        public void OnDataChanged()
        {
            RequestWorkCountInfoList(OnWorkCountReqComplete);
        }
        /// <summary>
        /// Each show assumes that more pages may exist again and refetches the counts. Show is also
        /// registered on the back-to-Unity event, so returning to the app reruns it; the addEvent
        /// flag keeps that registration to one.
        /// </summary>
        public override void Show()
        {
            base.Show();
            hasNextAllworkData = true;
            hasNextUnpublishData = true;
            hasNextPublishedData = true;
            hasNextDraftData = true;
            RequestWorkCountInfoList(OnWorkCountReqComplete);


            if (!addEvent)
            {
                GlobalEvent.OnBackToUnityEvent.AddListener(Show, false);
                addEvent = true;
            }
        }

        /// <summary>
        /// Removes the Show listener and clears the flag so that the next Show registers it again.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            GlobalEvent.OnBackToUnityEvent.RemoveListener(Show);
            addEvent = false;
        }
        private bool addEvent;
        /// <summary>
        /// Fetches one page of works of the given type, starting after lastId (0 for the first
        /// page), into dataList, then runs OnComplete. First-page callers pass a callback that
        /// rebuilds the view, and the load-more path passes OnDataSourceLoadMoreFinished.
        /// </summary>
        private void RequestInfoList(List<CreateWorkListData> dataList, int type, int reqNum, int lastId, Action OnComplete)
        {
            GetCreateWorkListReq req = new GetCreateWorkListReq(reqNum, lastId, type);
            req.callback = (NHSender sender) =>
            {
                // A failed request leaves the list as it is. If a load-more is in flight, OnComplete
                // still runs so the loading tip is reset.
                if (!sender.recevieSuccess)
                {
                    if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
                    {
                        OnComplete?.Invoke();
                    }
                    return;
                }
                GetCreateWorkListRsp resp = req.receiver;

                // A short page ends paging for that type. For example, asking for 10 and getting
                // 7, or getting null data (counted as 0), clears the type's has-more flag.
                if ((resp.data?.Count ?? 0) < reqNum)
                {
                    switch (type)
                    {
                        case 0:
                            hasNextUnpublishData = false;
                            break;
                        case 2:
                            hasNextAllworkData = false;
                            break;
                        case 1:
                            hasNextPublishedData = false;
                            break;
                        case 3:
                            hasNextDraftData = false;
                            break;
                    }
                }
                // The first page (lastId 0) replaces the list's contents, and later pages are
                // appended to it.
                if (lastId == 0)
                {
                    dataList.Clear();
                }

                if (resp.data != null)
                {
                    dataList.AddRange(resp.data);
                }
                OnComplete?.Invoke();
            };
            NLoader.Send(req);
        }

        int mAllCount;
        int mUnpublishCount;
        int mPublishCount;
        int mCraftCount;
        DIYMyWorkManageEmptyItem mEmptyItemScript;
        /// <summary>
        /// Fetches the per-state work counts with the user token and stores them. OnComplete runs
        /// only when the request succeeds and carries data, so a failure leaves the labels and
        /// lists as they were.
        /// </summary>
        private void RequestWorkCountInfoList(Action OnComplete)
        {
            PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();
            GetWorkStateCountReq req = new GetWorkStateCountReq(playerSetting.playerData.UserToken);
            req.callback = (NHSender sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                GetWorkStateCountRsp resp = req.receiver;
                if (resp.data == null)
                {
                    return;
                }
                mAllCount = resp.data.totalCount;
                mUnpublishCount = resp.data.unPublishCount;
                mPublishCount = resp.data.publishCount;
                mCraftCount = resp.data.draftCount;
                OnComplete?.Invoke();
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Shows the empty view when there are no works at all and writes the tab labels with
        /// counts in brackets (a count of 3 shows as [3], and the all tab shows none). It then
        /// loads the first page of all works, whichever tab is selected.
        /// </summary>
        void OnWorkCountReqComplete()
        {
            if (mAllCount <= 0)
            {//空界面出现
                mEmptyItemScript.Show();
                mEmptyItemScript.SetContent(this, true);
            }
            else
            {
                mEmptyItemScript.Hide();
            }
            myAllWorkText.text = "全部";

            unPublishworkText.text = "未发布";
            unPublishworkNumText.text = "[" + mUnpublishCount + "]";

            publishedworkText.text = "已发布";
            publishedworkNumText.text = "[" + mPublishCount + "]";

            draftText.text = "草稿";
            draftNumText.text = "[" + mCraftCount + "]";

            RequestInfoList(cachedAllWorkInfoList, 2, workNumPerPage, 0, OnAllWorkReqComplete);
        }

        /// <summary>
        /// Each completion callback rebuilds the view of its own tab from that tab's cache.
        /// </summary>
        void OnAllWorkReqComplete()
        {
            InitScrollView(allWorkListView, cachedAllWorkInfoList);
        }

        void OnUnpublishworkReqComplete()
        {
            InitScrollView(unPublishListView, cachedUnpublishworkInfoList);
        }
        void OnPublishedReqComplete()
        {
            InitScrollView(publishedListView, cachedPublishedInfoList);
        }

        void OnDraftReqComplete()
        {
            InitScrollView(draftListView, cachedDraftInfoList);
        }

        /// <summary>
        /// Rows hold four works each, plus a tip row while more pages remain, so 10 works with
        /// more to come give ceil(10/4) + 1 = 4 rows.
        /// </summary>
        void InitScrollView(LoopListView2 loopList, List<CreateWorkListData> dataList)
        {
            // The has-more flag is picked by comparing the passed view with the four list fields.
            bool hasNext = loopList == allWorkListView ? hasNextAllworkData : loopList == unPublishListView ? hasNextUnpublishData : loopList == publishedListView ? hasNextPublishedData : hasNextDraftData;
            int itemTotalCount = Mathf.CeilToInt(dataList.Count / 4.0f);
            // Scrolling is enabled only when there is at least one row of works.
            loopList.GetComponent<UnityEngine.UI.ScrollRect>().enabled = itemTotalCount > 0;
            // A tab with no works still gets one row, and the tip row is added only when works
            // exist.
            itemTotalCount = itemTotalCount <= 0 ? 1 : itemTotalCount + (hasNext ? 1 : 0);
            // The first call creates the view with OnGetItemByIndex as its row factory and
            // returns, since initialising builds the rows. Later calls set the new count and
            // redraw the shown rows.
            if (!loopList.mListViewInited)
            {
                LoopListViewInitParam param = LoopListViewInitParam.CopyDefaultInitParam();
                param.mSnapVecThreshold = 99999;
                loopList.InitListView(itemTotalCount, OnGetItemByIndex, param);
                return;
            }
            // Unlike the load-more path, this passes true, so a freshly loaded first page starts
            // from the top.
            loopList.SetListItemCount(itemTotalCount, true);
            loopList.RefreshAllShownItem();

        }

        /// <summary>
        /// Arms or disarms the loading tip while the user drags. It bails out when the active tab
        /// has no more pages, when nothing is shown, or when a load is already waiting (WaitLoad).
        /// </summary>
        void OnDrag()
        {
            bool hasNext = myAllWork.isOn ? hasNextAllworkData : myUnpublishedwork.isOn ? hasNextUnpublishData : publishedwork.isOn ? hasNextPublishedData : hasNextDraftData;
            if (!hasNext)
            {
                return;
            }
            LoopListView2 loopListView = myAllWork.isOn ? allWorkListView : myUnpublishedwork.isOn ? unPublishListView : publishedwork.isOn ? publishedListView : draftListView;
            if (loopListView.ShownItemCount == 0)
            {
                return;
            }
            if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            // index equals the row count including the tip, so index - 1 is the tip row and index
            // - 2 the last row of works. For example, 10 works give 3 work rows, index 4, tip row
            // 3 and last work row 2.
            int index = 0;
            if (myAllWork.isOn)
            {
                index = Mathf.CeilToInt(cachedAllWorkInfoList.Count / 4.0f) + 1;
            }
            else if (myUnpublishedwork.isOn)
            {
                index = Mathf.CeilToInt(cachedUnpublishworkInfoList.Count / 4.0f) + 1;
            }
            else if (publishedwork.isOn)
            {
                index = Mathf.CeilToInt(cachedPublishedInfoList.Count / 4.0f) + 1;
            }
            else
            {
                index = Mathf.CeilToInt(cachedDraftInfoList.Count / 4.0f) + 1;
            }
            LoopListViewItem2 item = loopListView.GetShownItemByItemIndex(index - 1);
            if (item == null)
            {
                return;
            }
            // With no works there is no row above the tip, so nothing is armed.
            LoopListViewItem2 pre = loopListView.GetShownItemByItemIndex(index - 2);
            if (pre == null)
            {
                return;
            }
            // The last work row's bottom corner, offset by the viewport size, is compared with the
            // tip height. Reaching it arms the tip (WaitRelease), and dropping back below it while
            // in WaitRelease collapses the tip to None.
            Vector3 localPos = loopListView.GetItemCornerPosInViewPort(pre, ItemCornerEnum.LeftBottom);
            if (localPos.y + loopListView.ViewPortSize >= mLoadingTipItemHeight)
            {
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }

                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(item);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(item);
            }
        }

        /// <summary>
        /// On release, this re-lays out the tip row after its height change. Only if the tip was
        /// armed does it switch to WaitLoad, show the loading look and request the active tab's
        /// next page.
        /// </summary>
        void OnEndDrag()
        {
            bool hasNext = myAllWork.isOn ? hasNextAllworkData : myUnpublishedwork.isOn ? hasNextUnpublishData : publishedwork.isOn ? hasNextPublishedData : hasNextDraftData;
            if (!hasNext)
            {
                return;
            }
            LoopListView2 loopListView = myAllWork.isOn ? allWorkListView : myUnpublishedwork.isOn ? unPublishListView : publishedwork.isOn ? publishedListView : draftListView;
            if (loopListView.ShownItemCount == 0)
            {
                return;
            }
            if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            int index;
            List<CreateWorkListData> loopList;
            int mType;
            if (myAllWork.isOn)
            {
                index = Mathf.CeilToInt((cachedAllWorkInfoList.Count) / 4.0f) + 1;
                loopList = cachedAllWorkInfoList;
                mType = 2;
            }
            else if (myUnpublishedwork.isOn)
            {
                index = Mathf.CeilToInt(cachedUnpublishworkInfoList.Count / 4.0f) + 1;
                loopList = cachedUnpublishworkInfoList;
                mType = 0;
            }
            else if (publishedwork.isOn)
            {
                index = Mathf.CeilToInt(cachedPublishedInfoList.Count / 4.0f) + 1;
                loopList = cachedPublishedInfoList;
                mType = 1;
            }
            else
            {
                index = Mathf.CeilToInt(cachedDraftInfoList.Count / 4.0f) + 1;
                loopList = cachedDraftInfoList;
                mType = 3;
            }
            LoopListViewItem2 item = loopListView.GetShownItemByItemIndex(index - 1);
            if (item == null)
            {
                return;
            }
            // The tip row's height may have changed during the drag, so the view must recompute
            // its layout from that row.
            loopListView.OnItemSizeChanged(item.ItemIndex);
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }

            mLoadingTipStatus = LoadingTipStatus.WaitLoad;
            UpdateLoadingTip(item);

            // The next page starts after the id of the last cached work, and
            // OnDataSourceLoadMoreFinished handles the reply.
            RequestInfoList(loopList, mType, workNumPerPage, loopList[loopList.Count - 1].workId, OnDataSourceLoadMoreFinished);
        }

        /// <summary>
        /// Runs after a load-more request, whether it succeeded or not. It recomputes the active
        /// tab's row count from its cache and has-more flag as they are when the reply arrives.
        /// Only in WaitLoad does it reset the status to None and resize the view, keeping the
        /// scroll position. For example, 10 cached works plus a short page of 6 give 16 works with
        /// no more pages: 4 rows and no tip.
        /// </summary>
        void OnDataSourceLoadMoreFinished()
        {
            LoopListView2 loopListView;
            bool hasNext = myAllWork.isOn ? hasNextAllworkData : hasNextUnpublishData;
            int itemTotalCount;
            if (myAllWork.isOn)
            {
                loopListView = allWorkListView;
                hasNext = hasNextAllworkData;
                itemTotalCount = Mathf.CeilToInt(cachedAllWorkInfoList.Count / 4.0f) + (hasNext ? 1 : 0);
            }
            else if (myUnpublishedwork.isOn)
            {
                loopListView = unPublishListView;
                hasNext = hasNextUnpublishData;
                itemTotalCount = Mathf.CeilToInt(cachedUnpublishworkInfoList.Count / 4.0f) + (hasNext ? 1 : 0);
            }
            else if (publishedwork.isOn)
            {
                loopListView = publishedListView;
                hasNext = hasNextPublishedData;
                itemTotalCount = Mathf.CeilToInt(cachedPublishedInfoList.Count / 4.0f) + (hasNext ? 1 : 0);
            }
            else
            {
                loopListView = draftListView;
                hasNext = hasNextDraftData;
                itemTotalCount = Mathf.CeilToInt(cachedDraftInfoList.Count / 4.0f) + (hasNext ? 1 : 0);
            }
            if (loopListView.ShownItemCount == 0)
            {
                return;
            }
            itemTotalCount = itemTotalCount <= 0 ? 1 : itemTotalCount;
            if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                loopListView.SetListItemCount(itemTotalCount, false);
                loopListView.RefreshAllShownItem();
            }
        }

        /// <summary>
        /// Draws the tip row for the current status. None hides its content and shrinks it to
        /// height 0. WaitRelease shows the arrow and the release prompt. WaitLoad swaps the arrow
        /// for the waiting icon and the loading text. Both visible states use the tip height.
        /// </summary>
        void UpdateLoadingTip(LoopListViewItem2 item)
        {
            if (item == null)
            {
                return;
            }
            DragItem itemScript = WObject.Create<DragItem>(item.gameObject);
            if (itemScript == null)
            {
                return;
            }
            switch (mLoadingTipStatus)
            {
                case LoadingTipStatus.None:
                    {
                        itemScript.mRoot.SetActive(false);
                        item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
                        break;
                    }
                case LoadingTipStatus.WaitRelease:
                    {
                        itemScript.mRoot.SetActive(true);
                        itemScript.mText.text = "松开拖拽拉取更多～";
                        itemScript.mArrow.SetActive(true);
                        itemScript.mWaitingIcon.SetActive(false);
                        item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
                        break;
                    }
                case LoadingTipStatus.WaitLoad:
                    {
                        itemScript.mRoot.SetActive(true);
                        itemScript.mArrow.SetActive(false);
                        itemScript.mWaitingIcon.SetActive(true);
                        itemScript.mText.text = "加载中 ...";
                        item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
                        break;
                    }
            }
        }

        /// <summary>
        /// Row factory for all four views. It finds the view's cache and has-more flag and returns
        /// null outside the row range. The last row, while more pages remain, is a tip row from the
        /// DragPrefab template; any other row holds up to four works.
        /// </summary>
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            int itemTotalCount = 0;
            bool hasNext;
            List<CreateWorkListData> loopList;
            if (listView == allWorkListView)
            {
                hasNext = hasNextAllworkData;
                loopList = cachedAllWorkInfoList;
            }
            else if (listView == unPublishListView)
            {
                hasNext = hasNextUnpublishData;
                loopList = cachedUnpublishworkInfoList;
            }
            else if (listView == publishedListView)
            {
                hasNext = hasNextPublishedData;
                loopList = cachedPublishedInfoList;
            }
            else
            {
                hasNext = hasNextDraftData;
                loopList = cachedDraftInfoList;
            }
            itemTotalCount = Mathf.CeilToInt(loopList.Count / 4.0f) + (hasNext ? 1 : 0);
            if (index < 0 || index >= itemTotalCount)
            {
                return null;
            }
            if (index == itemTotalCount - 1 && hasNext)
            {
                LoopListViewItem2 dragPrefab = listView.NewListViewItem("DragPrefab");
                // The new tip row is drawn for the current status, so with status None it starts
                // hidden at height 0.
                UpdateLoadingTip(dragPrefab);
                return dragPrefab;
            }

            LoopListViewItem2 allItem = listView.NewListViewItem("AllltemPrefab0");
            var allItemScript = WObject.Create<DIYCreateWorksManageAllItem>(allItem.gameObject);

            if (allItemScript != null)
            {
                allItemScript.Show();
                // Row index covers works index*4 to index*4+3, and missing slots are passed as
                // null. For example, with 10 works, row 2 gets works 8 and 9 and two nulls.
                CreateWorkListData secondData = loopList.Count > (index * 4 + 1) ? loopList[index * 4 + 1] : null;
                CreateWorkListData threeData = loopList.Count > (index * 4 + 2) ? loopList[index * 4 + 2] : null;
                CreateWorkListData fourData = loopList.Count > (index * 4 + 3) ? loopList[index * 4 + 3] : null;
                allItemScript.SetContent(this, loopList[index * 4], secondData, threeData, fourData);
            }
            return allItem;
        }


    }
}
