/*
 * Runs a two-tab notice window that lists received likes or received reviews in one recycled
 * scroll list. Showing the window or picking a tab clears that tab's rows, resets the shared page
 * counters and calls RequestLoadMoreDataList. That method fetches a page from the newer interface,
 * appends a separator row, then chains to the older interface, whose callback rebuilds the list
 * view and runs the completion callback. The view is sized one slot past the data for a pull-up
 * loading tip, which dragging moves through None, WaitRelease and WaitLoad. Unread badges come
 * from a separate count request.
 */
using Ookii.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using Client.Framework;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIMessageNoticePanel : UI.WWindow
    {
        /// <summary>
        /// 1.收到点赞通知 2.收到作品点评
        /// </summary>
        public enum NOTICEPANELTYPE
        {
            /// <summary>
            /// Chosen by the two toggles; the request callbacks compare against it to decide
            /// whether a reply still belongs to the shown tab.
            /// </summary>
            RECIVEW = 0,
            GIVEGOOD = 1,
        }

        /// <summary>
        /// 收货数据
        /// </summary>
        List<PraiseListData> mPraiseListDatas = new List<PraiseListData>();
        /// <summary>
        /// Rows of the review tab. Like mPraiseListDatas, it mixes rows from both interfaces with
        /// separator rows whose workId is -1.
        /// </summary>
        List<CommentMsgListData> mCommentMsgListDatas = new List<CommentMsgListData>();

        /// <summary>
        /// 标题类型
        /// </summary>
        public NOTICEPANELTYPE mCurrenNoticePanelType = NOTICEPANELTYPE.GIVEGOOD;

        private Transform parent;

        UIButtonExtension mCloseBtn;

        Toggle mGoodToggle;
        Toggle mRecivewToggle;

        LoopListView2 mLoopListView;

        LoadingTipStatus mLoadingTipStatus;

        /// <summary>
        /// Height of the loading tip in its visible states, and the pull distance OnDraging needs
        /// before it offers release.
        /// </summary>
        private float mLoadingTipItemHeight = 100.0f;

        Text mNumTxt1;
        Text mNumTxt2;
        GameObject mNumTxt1GO;
        GameObject mNumTxt2GO;
        GameObject mbg;
        Text mbgText;

        /// <summary>
        /// Separators are included in this count. The loading tip sits at exactly this index, so
        /// the list view is sized to this value plus one.
        /// </summary>
        private int mTotalItemCount
        {
            get
            {
                if (mCurrenNoticePanelType == NOTICEPANELTYPE.GIVEGOOD)
                {
                    return mPraiseListDatas.Count;
                }
                return mCommentMsgListDatas.Count;
            }
        }

        protected override void Init()
        {
            base.Init();

            if (mPraiseListDatas == null)
            {
                mPraiseListDatas = new List<PraiseListData>();
            }

            if (mCommentMsgListDatas == null)
            {
                mCommentMsgListDatas = new List<CommentMsgListData>();
            }


            parent = transform.Find("Animation");
            mCloseBtn = parent.Find("bg/closeBtn").GetComponent<UIButtonExtension>();
            mGoodToggle = parent.Find("bg/group/Toggle1").GetComponent<Toggle>();
            mRecivewToggle = parent.Find("bg/group/Toggle2").GetComponent<Toggle>();

            mCloseBtn.onClick.AddListener(ToBack);
            mGoodToggle.onValueChanged.AddListener(OnGoodToggleChanged);
            mRecivewToggle.onValueChanged.AddListener(OnRecivewToggleChanged);

            mLoopListView = parent.Find("ScrollView").GetComponent<LoopListView2>();
            mNumTxt1 = parent.Find("bg/group/numImg1/NumText").GetComponent<Text>();
            mNumTxt2 = parent.Find("bg/group/numImg2/NumText").GetComponent<Text>();
            mNumTxt1GO = parent.Find("bg/group/numImg1").gameObject;
            mNumTxt2GO = parent.Find("bg/group/numImg2").gameObject;
            mbg = parent.Find("bg/NumBg").gameObject;
            mbgText = parent.Find("bg/NumText").GetComponent<Text>();
            // Badges stay hidden until REQGetNewMsgNum replies with a count above zero.
            mNumTxt1GO.gameObject.SetActive(false);
            mNumTxt2GO.gameObject.SetActive(false);
            // The view's toggle is already on, so this fires nothing: Show asks for the unread
            // counts and loads the first page, once.
            mGoodToggle.isOn = true;
        }

        public void OnGoodToggleChanged(bool isSelect)
        {
            if (isSelect)
            {
                // Clearing the rows, selecting the tab and resetting the pages all happen before
                // the request. The callbacks check mCurrenNoticePanelType, so they append to the
                // emptied list starting from page 1, while SetListItemCount(0) empties the view in
                // the meantime.
                REQGetNewMsgNum();
                mLoopListView.SetListItemCount(0, true);
                mCurrenNoticePanelType = NOTICEPANELTYPE.GIVEGOOD;
                mPraiseListDatas.Clear();
                this.mNewCurrenPage = 1;
                mOldCurrenPage = 1;
                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished);
            }
        }
        public void OnRecivewToggleChanged(bool isSelect)
        {
            // Mirror of OnGoodToggleChanged for the review tab. Only the selected tab's rows are
            // cleared, but both page counters are shared, so both are reset.
            if (isSelect)
            {
                REQGetNewMsgNum();
                mLoopListView.SetListItemCount(0, true);
                mCurrenNoticePanelType = NOTICEPANELTYPE.RECIVEW;
                mCommentMsgListDatas.Clear();
                this.mNewCurrenPage = 1;
                mOldCurrenPage = 1;
                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished);
            }
        }

        public override void Show()
        {
            base.Show();

            // The empty-state background and text stay hidden until an older-interface reply
            // leaves the tab with no rows.
            mbg.SetActive(false);
            mbgText.gameObject.SetActive(false);

            REQGetNewMsgNum();

            // Rows of both tabs are dropped, so reopening the window starts again from page 1 of
            // whichever tab was last selected.
            mPraiseListDatas.Clear();
            mCommentMsgListDatas.Clear();
            mNewCurrenPage = 1;
            mOldCurrenPage = 1;
            // Both branches make the same call, because RequestLoadMoreDataList picks the
            // interface from mCurrenNoticePanelType itself.
            if (mCurrenNoticePanelType == NOTICEPANELTYPE.GIVEGOOD)
            {

                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished);
            }
            else
            {
                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished);
            }
        }

        /// <summary>
        /// 每次拉取20条
        /// </summary>
        int LOADMORECOUNT = 20;

        /// <summary>
        /// 新接口当前页码
        /// </summary>
        int mNewCurrenPage = 1;
        /// <summary>
        /// 旧接口当前页码
        /// </summary>
        int mOldCurrenPage = 1;

        /// <summary>
        /// 请求刷新数据
        /// </summary>
        void RequestLoadMoreDataList(Action OnComplete, int praiseId = 0)
        {
            // Each load is a two-step chain: the newer-interface page, then the older-interface
            // page whatever the first step returned. Only the older step calls OnComplete.
            // praiseId reaches only the older likes request, and the review chain always passes 0.
            if (mCurrenNoticePanelType == NOTICEPANELTYPE.GIVEGOOD)
            {
                GetNewPraiseListReq reqNewP = new GetNewPraiseListReq(mNewCurrenPage);
                reqNewP.callback = (NHSender sender) =>
                 {
                     // A reply that lands after a switch to the other tab is dropped, so it moves
                     // neither that tab's rows nor the shared page counters.
                     if (mCurrenNoticePanelType != NOTICEPANELTYPE.GIVEGOOD)
                     {
                         return;
                     }
                     // A failed newer request still goes on to the older page, so the older rows
                     // load regardless.
                     if (!sender.recevieSuccess)
                     {
                         ReqGetPraiseList(mOldCurrenPage, OnComplete, praiseId);
                         return;
                     }
                     // Example: page 1 returns 3 likes. Rows 0–2 become those likes, row 3 becomes
                     // a separator with StudentId -1, drawn as ItemPrefab3, and mNewCurrenPage
                     // becomes 2. A null payload adds no separator and leaves the page unchanged.
                     if (reqNewP.receiver.data != null)
                     {
                         mPraiseListDatas.AddRange(reqNewP.receiver.data);

                         //每次插入一个空数据间隔
                         var data = new PraiseListData();
                         data.StudentId = -1;
                         mPraiseListDatas.Add(data);
                         mNewCurrenPage++;
                     }
                     ReqGetPraiseList(mOldCurrenPage, OnComplete, praiseId);
                 };
                NLoader.Send(reqNewP);
               
            }
            else
            {
                // Same chain for reviews; the separator row is marked by workId -1 instead.
                GetNewCommentMsgListReq msgListReq = new GetNewCommentMsgListReq(mNewCurrenPage);
                msgListReq.callback = (NHSender sender) =>
                 {
                     if (mCurrenNoticePanelType != NOTICEPANELTYPE.RECIVEW)
                     {
                         return;
                     }
                     if (!msgListReq.recevieSuccess)
                     {
                         ReqGetCommentMsgList(mOldCurrenPage, OnComplete, 0);
                         return;
                     }
                     if (msgListReq.receiver.data != null)
                     {
                         mCommentMsgListDatas.AddRange(msgListReq.receiver.data);
                         //每次插入一个空数据间隔
                         var data = new CommentMsgListData();
                         data.workId = -1;
                         mCommentMsgListDatas.Add(data);
                         mNewCurrenPage++;
                     }
                     ReqGetCommentMsgList(mOldCurrenPage, OnComplete, 0);
                 };
                NLoader.Send(msgListReq);
            }  
        }
        /// <summary>
        /// 老接口请求评论数据
        /// </summary>
        void ReqGetCommentMsgList(int currenPages, Action OnComplete, int praiseId = 0)
        {
            // Appends one older-interface review page. The view is rebuilt and mOldCurrenPage
            // advanced only when data came back.
            GetCommentMsgListReq req = new GetCommentMsgListReq(currenPages);
            req.callback = (NHSender sender) =>
             {
                 if (mCurrenNoticePanelType != NOTICEPANELTYPE.RECIVEW)
                 {
                     return;
                 }
                 if (!req.recevieSuccess)
                 {
                    // On failure OnComplete still runs, so a pending pull-up leaves WaitLoad.
                    OnComplete?.Invoke();
                    return;
                 }
                 // A null payload leaves both the view and the page number as they were, but
                 // OnComplete below still runs.
                 if (req.receiver.data != null)
                 {
                     mCommentMsgListDatas.AddRange(req.receiver.data);
                     InitLoopView();
                     mOldCurrenPage++;
                 }
                 // Separators count as rows here. A newer page that came back empty but not null
                 // still adds a separator, which keeps the empty-state message hidden.
                 if (mCommentMsgListDatas.Count > 0)
                 {
                     mbg.SetActive(false);
                     mbgText.gameObject.SetActive(false);
                 }
                 else
                 {
                     mbg.SetActive(true);
                     mbgText.gameObject.SetActive(true);
                     mbgText.text = "还没有老师点评哦！快去创作作品吧！";
                 }

                 OnComplete?.Invoke();
             };
            NLoader.Send(req);
        }

        /// <summary>
        /// 老接口请求点赞数据
        /// </summary>
        void ReqGetPraiseList(int currenPages, Action OnComplete, int praiseId = 0)
        {
            // Older-interface likes page. praiseId is 0 on a first load, or the last row's
            // PraiseId when the load comes from a pull-up.
            GetPraiseListReq req = new GetPraiseListReq(currenPages,praiseId);
            req.callback = (NHSender hsender) =>
            {
                if (mCurrenNoticePanelType != NOTICEPANELTYPE.GIVEGOOD)
                {
                    return;
                }
                if (!hsender.recevieSuccess)
                {
                    OnComplete?.Invoke();
                    return;
                }
                // Same handling as the review branch: only a non-null payload rebuilds the view
                // and advances mOldCurrenPage.
                if (req.receiver.data != null)
                {
                    mPraiseListDatas.AddRange(req.receiver.data);
                    InitLoopView();
                    mOldCurrenPage++;
                }
                if (mPraiseListDatas.Count > 0)
                {
                    mbg.SetActive(false);
                    mbgText.gameObject.SetActive(false);
                }
                else
                {
                    mbg.SetActive(true);
                    mbgText.gameObject.SetActive(true);
                    mbgText.text = "还没有人点赞哦！快去创作作品吧！";
                }

                OnComplete?.Invoke();
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// 初始化滚动刷新
        /// </summary>
        void InitLoopView()
        {
            // The first call sets up the item callback and the drag hooks. Later calls drop the
            // count to 0 and set it again, so every shown item is rebuilt from the current rows.
            if (!mLoopListView.mListViewInited)
            {
                var initVLVParam = LoopListViewInitParam.CopyDefaultInitParam();
                initVLVParam.mSnapVecThreshold = 99999f;
                // Example: 3 new likes, 1 separator and 20 older rows make 24 rows and 25 list
                // items, the last being the loading tip.
                mLoopListView.InitListView(mTotalItemCount + 1, OnGetItemByIndex, null);
                mLoopListView.mOnBeginDragAction = OnBeginDrag;
                mLoopListView.mOnDragingAction = OnDraging;
                mLoopListView.mOnEndDragAction = OnEndDrag;
            }
            else
            {
                mLoopListView.SetListItemCount(0, true);
                // As in the first-time branch, the +1 is the loading tip slot that OnEndDrag
                // pulls from.
                mLoopListView.SetListItemCount(mTotalItemCount + 1, true);
                mLoopListView.RefreshAllShownItem();
            }
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            if (index < 0)
            {
                return null;
            }
            LoopListViewItem2 item = null;
            // The slot just past the data is the loading tip. It gets the load-item script and is
            // sized by the current mLoadingTipStatus.
            if (index == mTotalItemCount)
            {
                item = listView.NewListViewItem("DragPrefab");
                var loaddata = UI.WObject.Create<UIMessageMoreLoadItem>(item.gameObject);
                UpdateLoadingTip(item);
                return item;
            }
            if (mCurrenNoticePanelType == NOTICEPANELTYPE.GIVEGOOD)
            {
                if (mPraiseListDatas == null)
                {
                    return null;
                }
                if (index > this.mPraiseListDatas.Count - 1)
                {
                    return null;
                }
                PraiseListData itemData = this.mPraiseListDatas[index];
                if (itemData == null)
                {
                    return null;
                }
                // A separator uses a plain prefab with no script and no data.
                if (itemData.StudentId == -1)
                {
                    item = listView.NewListViewItem("ItemPrefab3");
                    return item;
                }
                item = listView.NewListViewItem("ItemPrefab1");
                var giveGoodItemScript = UI.WObject.Create<UIGiveGoodItem>(item.gameObject);
                // Recycled items keep IsInitHandlerCalled, so InitUI, which caches children and
                // sizes, runs once per item object rather than on every reuse.
                if (!item.IsInitHandlerCalled)
                {
                    item.IsInitHandlerCalled = true;
                    giveGoodItemScript.InitUI();
                }
                //最后一条
                if (index == mTotalItemCount - 1)
                {
                    item.Padding = 0;
                }
                giveGoodItemScript.SetConten(itemData, index);
            }
            else
            {
                if (mCommentMsgListDatas == null)
                {
                    return null;
                }
                if (index > this.mCommentMsgListDatas.Count - 1)
                {
                    return null;
                }
                CommentMsgListData itemDataCmt = mCommentMsgListDatas[index];
                if (itemDataCmt == null)
                {
                    return null;
                }
                if (itemDataCmt.workId == -1)
                {
                    item = listView.NewListViewItem("ItemPrefab3");
                    return item;
                }
                item = listView.NewListViewItem("ItemPrefab2");
                var reviewItemScript = UI.WObject.Create<UIReviewItem>(item.gameObject);
                if (!item.IsInitHandlerCalled)
                {
                    item.IsInitHandlerCalled = true;
                    reviewItemScript.InitUI();
                }
                //最后一条
                if (index == mTotalItemCount - 1)
                {
                    item.Padding = 0;
                }
                reviewItemScript.SetConten(itemDataCmt, index);
                // SetConten resets mIsExpand to false, and this call then applies the collapsed
                // sizes. A recycled item that was expanded for another row therefore doesn't keep
                // its old height.
                reviewItemScript.OnExpandChanged();
            }
            return item;
        }

        void UpdateLoadingTip(LoopListViewItem2 item)
        {
            // None hides the tip and gives it zero height. WaitRelease shows the arrow and
            // WaitLoad the waiting icon, both at mLoadingTipItemHeight.
            if (item == null)
            {
                return;
            }
            UIMessageMoreLoadItem itemScript = item.GetComponent<UIMessageMoreLoadItem>();
            if (itemScript == null)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.None)
            {
                itemScript.mRoot.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitRelease)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mText.text = "Release to Load More";
                itemScript.mArrow.SetActive(true);
                itemScript.mWaitingIcon.SetActive(false);
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
            else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                itemScript.mRoot.SetActive(true);
                itemScript.mArrow.SetActive(false);
                itemScript.mWaitingIcon.SetActive(true);
                itemScript.mText.text = "Loading ...";
                item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
            }
        }

        void OnBeginDrag()
        {

        }

        void OnDraging()
        {
            // Only moves between None and WaitRelease. In WaitLoad it returns at once, so dragging
            // can't disturb a pending load.
            if (mLoopListView.ShownItemCount == 0)
            {
                return;
            }
            if ((mLoadingTipStatus != LoadingTipStatus.None) && (mLoadingTipStatus != LoadingTipStatus.WaitRelease))
            {
                return;
            }
            // Both the tip and the last data row must be on screen, since the distance is measured
            // from the last row's bottom corner.
            LoopListViewItem2 lastItem = mLoopListView.GetShownItemByItemIndex(mTotalItemCount);
            if (lastItem == null)
            {
                return;
            }
            LoopListViewItem2 lastItemTmp = mLoopListView.GetShownItemByItemIndex(mTotalItemCount - 1);
            if (lastItemTmp == null)
            {
                return;
            }
            Vector3 pos = mLoopListView.GetItemCornerPosInViewPort(lastItemTmp, ItemCornerEnum.LeftBottom);
            // Example: in an 800-high viewport, a last-row bottom corner at y = -650 gives a dist
            // of 150. That is at least 100, so the tip switches to WaitRelease; at -750 the dist
            // is 50, which goes back to None.
            float dist = mLoopListView.ViewPortSize + pos.y;
            if (dist >= mLoadingTipItemHeight)
            {
                // The state changes, and the tip is redrawn, only on a transition, not on every
                // drag frame.
                if (mLoadingTipStatus != LoadingTipStatus.None)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.WaitRelease;
                UpdateLoadingTip(lastItem);
            }
            else
            {
                if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
                {
                    return;
                }
                mLoadingTipStatus = LoadingTipStatus.None;
                UpdateLoadingTip(lastItem);
            }
        }
        void OnEndDrag()
        {
            if (mLoopListView.ShownItemCount == 0)
            {
                return;
            }
            if ((mLoadingTipStatus != LoadingTipStatus.None) && (mLoadingTipStatus != LoadingTipStatus.WaitRelease))
            {
                return;
            }
            LoopListViewItem2 lastItem = mLoopListView.GetShownItemByItemIndex(mTotalItemCount);
            if (lastItem == null)
            {
                return;
            }
            // The tip's height may have changed during the drag, so the view re-measures it. In
            // None, this is all that happens.
            mLoopListView.OnItemSizeChanged(lastItem.ItemIndex);
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            // WaitLoad stops OnDraging and this method from starting another load until
            // OnDataSourceLoadMoreFinished clears it.
            mLoadingTipStatus = LoadingTipStatus.WaitLoad;
            UpdateLoadingTip(lastItem);
            // start async data loading
            if (mCurrenNoticePanelType == NOTICEPANELTYPE.GIVEGOOD)
            {
                // Rows are indexed from 0, so this reads the PraiseId of the last row, which may
                // be a separator, and passes it to the older likes request.
                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished, mPraiseListDatas[mTotalItemCount - 1].PraiseId);
            }
            else
            {
                RequestLoadMoreDataList(OnDataSourceLoadMoreFinished);
            }
        }

        void OnDataSourceLoadMoreFinished()
        {
            // Runs as OnComplete after every older-interface reply, first loads included. Only a
            // pending pull-up (WaitLoad) is cleared. The count is then updated with false, unlike
            // the resets elsewhere that pass true.
            if (mLoopListView.ShownItemCount == 0)
            {
                return;
            }
            if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
            {
                mLoadingTipStatus = LoadingTipStatus.None;
                mLoopListView.SetListItemCount(mTotalItemCount + 1, false);
                mLoopListView.RefreshAllShownItem();
            }
        }

        /// <summary>
        /// Unread counts: the praiseNum badge sits on numImg1 beside the likes toggle, and
        /// commentNum on numImg2 beside the review toggle.
        /// </summary>
        public void REQGetNewMsgNum()
        {
            GetNewMsgNumReq req = new GetNewMsgNumReq();
            req.callback = (NHSender sender) =>
            {
                // A failed request leaves both badges as they were.
                if (!req.recevieSuccess)
                {
                    return;
                }
                // A count of zero or less hides the badge instead of showing a number.
                if (req.receiver.data.praiseNum > 0)
                {
                    mNumTxt1.text = req.receiver.data.praiseNum.ToString();
                    mNumTxt1GO.gameObject.SetActive(true);
                }
                else
                {
                    mNumTxt1GO.gameObject.SetActive(false);
                }
                if (req.receiver.data.commentNum > 0)
                {
                    mNumTxt2.text = req.receiver.data.commentNum.ToString();
                    mNumTxt2GO.gameObject.SetActive(true);
                }
                else
                {
                    mNumTxt2GO.gameObject.SetActive(false);
                }
            };
            NLoader.Send(req);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }



    }
}
