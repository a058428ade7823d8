/*
 * Runs the my-works screen with two tabs, works and homework, each a paged list of rows holding
 * three works. Show resets both caches and requests the first page of each. Every successful reply
 * appends to its cache, clears the tab's has-more flag on a short page and rebuilds that list's
 * row count. OnGetItemByIndex builds rows on demand through DIYMyWorksManageAllItem and adds a
 * final drag-tip row while more pages exist. OnDrag, OnEndDrag and OnDataSourceLoadMoreFinished
 * move mLoadingTipStatus through None, WaitRelease and WaitLoad to fetch the selected tab's next
 * page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client;
using Client.UI;
using Client.Resource;
using Client.Framework;
using System;
using SuperScrollView;

namespace Client
{
/// <summary>
/// 二级页面-我的创作
/// </summary>
public class DIYMyWorksManagePanel : WObject
{
    public LoopListView2 workListView;
    public LoopListView2 homeworkListView;
    /// <summary>
    /// Outline colours for the tab labels: selectColor marks the active tab and unSelectColor the
    /// inactive one.
    /// </summary>
    private UnityEngine.Color selectColor = new UnityEngine.Color(230f / 255f, 141f / 255f, 0);
    private UnityEngine.Color unSelectColor = new UnityEngine.Color(181f / 255f, 175f / 255f, 162f / 255f);

    private Toggle myWork;
    private Text myWorkText;
    private Toggle myHomework;
    private Text myHomeworkText;
    /// <summary>
    /// True while the server may still hold more works. It is cleared once a page comes back
    /// shorter than workNumPerPage, which also drops the drag-tip row from the works list.
    /// </summary>
    private bool hasNextData;
    private bool hasNextHomeworkData;
    /// <summary>
    /// Flat caches of every loaded work per tab, in reply order; rows index into them three at a
    /// time.
    /// </summary>
    private List<WorkInfoData> cachedWorkInfoList;
    private List<WorkInfoData> cachedHomeworkInfoList;

    //列表单行每页数量
    int workNumPerPage = 10;

    /// <summary>
    /// One drag state shared by both lists. While a load from one tab is in WaitLoad, drags on
    /// either list are ignored.
    /// </summary>
    private LoadingTipStatus mLoadingTipStatus = LoadingTipStatus.None;
    /// <summary>
    /// Height of the visible drag tip, and also how far the last data row must be pulled before
    /// releasing starts a load.
    /// </summary>
    float mLoadingTipItemHeight = 50.0f;

    /// <summary>
    /// Keeps Show from being registered on the back-to-Unity event more than once.
    /// </summary>
    private bool addEvent;


    protected override void Init()
    {
        base.Init();
        workListView = transform.Find("parents/workScrollView").GetComponent<LoopListView2>();
        homeworkListView = transform.Find("parents/homeworkScrollView").GetComponent<LoopListView2>();

        myWork = transform.Find("parents/toggle/myWork").GetComponent<Toggle>();
        myWorkText = transform.Find("parents/toggle/myWork/Label").GetComponent<Text>();
        myHomework = transform.Find("parents/toggle/myHomework").GetComponent<Toggle>();
        myHomeworkText = transform.Find("parents/toggle/myHomework/Label").GetComponent<Text>();

        myWork.isOn = true;

        addEvent = false;

        // Both lists share the same drag handlers, which pick their list from the works toggle
        // rather than from the list that was dragged.
        workListView.mOnDragingAction = OnDrag;
        workListView.mOnEndDragAction = OnEndDrag;
        homeworkListView.mOnDragingAction = OnDrag;
        homeworkListView.mOnEndDragAction = OnEndDrag;

        myWork.onValueChanged.AddListener(OnMyWorkValueChanged);
        myHomework.onValueChanged.AddListener(OnMyHomeworkValueChanged);
    }

    private void OnMyHomeworkValueChanged(bool arg0)
    {
        // Each toggle handler sets both lists' visibility, so either handler firing on its own
        // still leaves one consistent view.
        homeworkListView.gameObject.SetActive(arg0);
        workListView.gameObject.SetActive(!arg0);
        myHomeworkText.GetComponent<Outline>().effectColor = arg0 ? selectColor : unSelectColor;
    }

    private void OnMyWorkValueChanged(bool arg0)
    {
        homeworkListView.gameObject.SetActive(!arg0);
        workListView.gameObject.SetActive(arg0);
        myWorkText.GetComponent<Outline>().effectColor = arg0 ? selectColor : unSelectColor;
    }

    public override void Show()
    {
        base.Show();

        // Fresh caches replace the old ones. A reply still pending from an earlier Show appends to
        // the list it was given, which this panel no longer reads.
        cachedWorkInfoList = new List<WorkInfoData>();
        cachedHomeworkInfoList = new List<WorkInfoData>();
        hasNextData = true;
        hasNextHomeworkData = true;

        // Both first-page requests use lastId 0 and run independently; each reply rebuilds only
        // its own list.
        RequestInfoList(cachedWorkInfoList, (int)Framework.WorkType.DIY_WORK, workNumPerPage, 0, OnWorkReqComplete);
        RequestInfoList(cachedHomeworkInfoList, (int)Framework.WorkType.DIY_HOMEWORK, workNumPerPage, 0, OnHomeworkReqComplete);

        if (!addEvent)
        {
            // Registering Show here makes a return to Unity reload both tabs from their first
            // page.
            GlobalEvent.OnBackToUnityEvent.AddListener(Show, false);
            addEvent = true;
        }
    }

    public override void Hide()
    {
        base.Hide();
        // This removal pairs with the add in Show, and resetting addEvent lets the next Show
        // register again.
        GlobalEvent.OnBackToUnityEvent.RemoveListener(Show);
        addEvent = false;
    }

    /// <summary>
    /// Sends one page request and, on success, appends the reply to dataList before calling
    /// OnComplete. lastId is 0 for the first page or the last cached workId for later pages.
    /// </summary>
    private void RequestInfoList(List<WorkInfoData> dataList, int type, int reqNum, int lastId, Action OnComplete)
    {
        GetMyWorkReq req = new GetMyWorkReq(1, reqNum, lastId, type);
        req.callback = (NHSender sender) => {
            // On a failed request OnComplete does not run; a pending load-more is still finished so
            // its loading tip leaves WaitLoad.
            if (!sender.recevieSuccess)
            {
                if (OnComplete == (Action)OnDataSourceLoadMoreFinished)
                {
                    OnDataSourceLoadMoreFinished();
                }
                return;
            }

            GetMyWorkRsp rsp = req.receiver;
            // A short page marks the end of the data; e.g. asking for 10 and getting 7, or a null
            // data list counted as 0, clears the tab's has-more flag.
            if ((rsp.data == null ? 0 : rsp.data.Count) < reqNum)
            {
                if (type == (int)Framework.WorkType.DIY_HOMEWORK)
                {
                    hasNextHomeworkData = false;
                }
                else
                {
                    hasNextData = false;
                }
            }
            if (rsp.data != null)
            {
                dataList.AddRange(rsp.data);
            }

            // OnComplete runs after the cache and flag are updated, so its row count already
            // includes the new page.
            if (OnComplete != null)
            {
                OnComplete();
            }

        };

        NLoader.Send(req);
    }

    private void OnWorkReqComplete()
    {
        InitScrollView(workListView, cachedWorkInfoList,(int)Framework.WorkType.DIY_WORK);
    }

    private void OnHomeworkReqComplete()
    {
        InitScrollView(homeworkListView, cachedHomeworkInfoList, (int)Framework.WorkType.DIY_HOMEWORK);
    }


    /// <summary>
    /// Sets a list's row count from its cache and has-more flag. The list is initialised on first
    /// use and resized and refreshed afterwards.
    /// </summary>
    private void InitScrollView(LoopListView2 loopList, List<Framework.WorkInfoData> dataList,int type)
    {
        int itemNum = 0;
        if (type == (int)Framework.WorkType.DIY_HOMEWORK)
        {
            loopList.gameObject.SetActive(myHomework.isOn);
            // Homework rows hold three works each, plus one drag-tip row while more data may
            // exist; e.g. 10 works with more pending gives ceil(10/3)+1 = 5 rows.
            itemNum = Mathf.CeilToInt(dataList.Count / 3.0f) + (hasNextHomeworkData ? 1 : 0);
        }
        else if (type == (int)Framework.WorkType.DIY_WORK)
        {
            loopList.gameObject.SetActive(myWork.isOn);
            // The works tab reserves the first cell for the self slot, hence Count+1. For example,
            // 10 works with more pending gives ceil(11/3)+1 = 5 rows, and 0 works with nothing
            // pending gives 1 row.
            itemNum = Mathf.CeilToInt((dataList.Count+1) / 3.0f) + (hasNextData ? 1 : 0);
        }

        // Scrolling stays off when there is nothing to scroll. The works list always has at least
        // its first row, so it needs two rows to scroll; homework needs one.
        loopList.GetComponent<ScrollRect>().enabled = (type == (int)Framework.WorkType.DIY_HOMEWORK && itemNum > 0) || (type == (int)Framework.WorkType.DIY_WORK && itemNum > 1);
        // At least one row is kept so an empty tab can still show its EmptyPrefab.
        itemNum = (itemNum <= 0) ? 1 : itemNum;

        // Each list is initialised once. Later calls only resize and redraw, and passing true to
        // SetListItemCount also moves the list back to its start.
        if (!loopList.mListViewInited)
        {
            LoopListViewInitParam initParam = LoopListViewInitParam.CopyDefaultInitParam();
            initParam.mSnapVecThreshold = 99999;
            loopList.InitListView(itemNum, OnGetItemByIndex, initParam);
        }
        else
        {
            loopList.SetListItemCount(itemNum, true);
            loopList.RefreshAllShownItem();
        }
    }

    /// <summary>
    /// 拖拽中调用
    /// </summary>
    void OnDrag()
    {
        // Nothing is loaded once the selected tab has no more pages.
        if (myWork.isOn ? !hasNextData : !hasNextHomeworkData)
        {
            return;
        }
        LoopListView2 loopListView = myWork.isOn ? workListView : homeworkListView;

        if (loopListView.ShownItemCount == 0)
        {
            return;
        }


        // A drag during WaitLoad is ignored, so at most one load-more request is in flight.
        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }

        int itemIndex;
        if (myWork.isOn)
        {
            // Uses the same row count as InitScrollView: itemIndex - 1 is the drag-tip row and
            // itemIndex - 2 the last data row. E.g. 10 works gives itemIndex 5, tip row 4 and last
            // data row 3.
            itemIndex = Mathf.CeilToInt((cachedWorkInfoList.Count + 1) / 3.0f) + 1;
        }else
        {
            itemIndex = Mathf.CeilToInt(cachedHomeworkInfoList.Count / 3.0f) + 1;
        }

        LoopListViewItem2 loadingTipItem = loopListView.GetShownItemByItemIndex(itemIndex - 1);
        // Both rows must currently be on screen, otherwise the list has not been pulled to its
        // end.
        if (loadingTipItem == null)
        {
            return;
        }
        LoopListViewItem2 prevLoadingTipItem = loopListView.GetShownItemByItemIndex(itemIndex - 2);
        if (prevLoadingTipItem == null)
        {
            return;
        }

        // Adding the viewport size turns the last data row's bottom-corner y into a pull distance
        // that is compared against the tip height.
        float dist = loopListView.GetItemCornerPosInViewPort(prevLoadingTipItem, ItemCornerEnum.LeftBottom).y;
        dist = dist + loopListView.ViewPortSize;
        if (dist >= mLoadingTipItemHeight)
        {
            // The state checks make each branch act only on a change, so the tip is redrawn once
            // per crossing of the threshold.
            if (mLoadingTipStatus != LoadingTipStatus.None)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.WaitRelease;
            UpdateLoadingTip(loadingTipItem);
        }
        else
        {
            if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
            {
                return;
            }
            mLoadingTipStatus = LoadingTipStatus.None;
            UpdateLoadingTip(loadingTipItem);
        }
    }

    /// <summary>
    /// 拖拽结束后的回调方法
    /// </summary>
    void OnEndDrag()
    {
        if (myWork.isOn ? !hasNextData : !hasNextHomeworkData)
        {
            return;
        }

        LoopListView2 loopListView = myWork.isOn ? workListView : homeworkListView;

        if (loopListView.ShownItemCount == 0)
        {
            return;
        }

        if (mLoadingTipStatus != LoadingTipStatus.None && mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }

        int itemIndex;
        if (myWork.isOn)
        {
            itemIndex = Mathf.CeilToInt((cachedWorkInfoList.Count + 1) / 3.0f) + 1;
        }
        else
        {
            itemIndex = Mathf.CeilToInt(cachedHomeworkInfoList.Count / 3.0f) + 1;
        }


        LoopListViewItem2 loadingTipItem = loopListView.GetShownItemByItemIndex(itemIndex - 1);
        if (loadingTipItem == null)
        {
            return;
        }

        // The tip row's height may have changed during the drag, so the list re-lays it out before
        // the release is handled.
        loopListView.OnItemSizeChanged(loadingTipItem.ItemIndex);

        if (mLoadingTipStatus != LoadingTipStatus.WaitRelease)
        {
            return;
        }

        // WaitLoad shows the loading text and blocks further drags until
        // OnDataSourceLoadMoreFinished clears it.
        mLoadingTipStatus = LoadingTipStatus.WaitLoad;
        UpdateLoadingTip(loadingTipItem);

        List<WorkInfoData> cachedList = myWork.isOn ? cachedWorkInfoList : cachedHomeworkInfoList;

        // The next page starts after the last cached workId, and the request type follows the tab
        // selected at release time.
        RequestInfoList(cachedList, myWork.isOn ? (int)Framework.WorkType.DIY_WORK : (int)Framework.WorkType.DIY_HOMEWORK, workNumPerPage, cachedList[cachedList.Count -1].workId, OnDataSourceLoadMoreFinished);
    }

    /// <summary>
    /// 请求数据成功后调用，为scrollView设置数据
    /// </summary>
    void OnDataSourceLoadMoreFinished()
    {
        LoopListView2 loopListView = myWork.isOn ? workListView : homeworkListView;

        if (loopListView.ShownItemCount == 0)
        {
            return;
        }

        int newDataCount;

        if (myWork.isOn)
        {
            // Uses the same row count as InitScrollView, so the tip row disappears once the last
            // page has arrived.
            newDataCount = Mathf.CeilToInt((cachedWorkInfoList.Count + 1) / 3.0f) + (hasNextData ? 1 : 0);
        }
        else
        {
            newDataCount = Mathf.CeilToInt((cachedHomeworkInfoList.Count) / 3.0f) + (hasNextHomeworkData ? 1 : 0);
        }

        newDataCount = (newDataCount <= 0) ? 1 : newDataCount;

        // Only a load started by OnEndDrag is applied here; passing false keeps the current scroll
        // position while the new rows are added.
        if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            mLoadingTipStatus = LoadingTipStatus.None;
            loopListView.SetListItemCount(newDataCount, false);
            //刷新显示中的item的数据，刷新后OnGetItemByIndex会被调用
            loopListView.RefreshAllShownItem();
        }

    }


    /// <summary>
    /// Restyles a drag-tip row for the current mLoadingTipStatus; None hides it and collapses it to
    /// zero height so it takes no space.
    /// </summary>
    void UpdateLoadingTip(LoopListViewItem2 item)
    {
        if (item == null)
        {
            return;
        }
        // Wraps the row's game object in a DragItem to reach its root, text, arrow and waiting
        // icon.
        DragItem itemScript = WObject.Create<DragItem>(item.gameObject);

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
            // Release state: the arrow and the text "松开拖拽拉取更多～" (release to load more) at full tip
            // height.
            itemScript.mRoot.SetActive(true);
            itemScript.mText.text = "松开拖拽拉取更多～";
            itemScript.mArrow.SetActive(true);
            itemScript.mWaitingIcon.SetActive(false);
            item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
        }
        else if (mLoadingTipStatus == LoadingTipStatus.WaitLoad)
        {
            // Loading state: the waiting icon replaces the arrow.
            itemScript.mRoot.SetActive(true);
            itemScript.mArrow.SetActive(false);
            itemScript.mWaitingIcon.SetActive(true);
            itemScript.mText.text = "加载中 ...";
            item.CachedRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mLoadingTipItemHeight);
        }
    }

    /// <summary>
    /// Builds one row of either list. With no works it returns the empty prefab, for the last row
    /// while more pages exist it returns the drag tip, and otherwise it returns a row of three
    /// works.
    /// </summary>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        int type = (listView == workListView ? (int)Framework.WorkType.DIY_WORK : (int)Framework.WorkType.DIY_HOMEWORK);
        bool hasNext = type == (int)Framework.WorkType.DIY_HOMEWORK ? hasNextHomeworkData : hasNextData;
        var cacheList = (type == (int)Framework.WorkType.DIY_WORK ? cachedWorkInfoList : cachedHomeworkInfoList);

        int itemNums = 0;
        if (type == (int)Framework.WorkType.DIY_HOMEWORK)
        {
            itemNums = Mathf.CeilToInt((cacheList.Count) / 3.0f) + (hasNext ? 1 : 0);
        }
        else if (type == (int)Framework.WorkType.DIY_WORK)
        {
            itemNums = Mathf.CeilToInt((cacheList.Count+1) / 3.0f) + (hasNext ? 1 : 0);
        }
        itemNums = (itemNums <= 0) ? 1 : itemNums;

        if (index < 0 || index >= itemNums)
        {
            return null;
        }

        // With no cached works, every row, including a drag-tip row, is drawn as the empty prefab.
        if (cacheList.Count == 0)
        {
           return listView.NewListViewItem("EmptyPrefab"); 
        }

        if (index == itemNums - 1 && hasNext)
        {
            LoopListViewItem2 item = listView.NewListViewItem("DragPrefab");
            UpdateLoadingTip(item);
            return item;
        }
        var itemPrefabName = "AllltemPrefab0";
        LoopListViewItem2 item2 = listView.NewListViewItem(itemPrefabName);

        var item2Comp = WObject.Create<DIYMyWorksManageAllItem>(item2.gameObject);

        if (item2Comp != null)
        {
            item2Comp.Show();     
            if (type == (int)Framework.WorkType.DIY_HOMEWORK)
            {
                // Homework row n shows cache items 3n, 3n+1 and 3n+2, with missing trailing items
                // passed as null; e.g. 7 works make row 2 show item 6 alone.
                var secondWork = cacheList.Count > index * 3 + 1 ? cacheList[index * 3 + 1] : null;
                var thirdWork = cacheList.Count > index * 3 + 2 ? cacheList[index * 3 + 2] : null;
                item2Comp.SetContent(index == 0, false, cacheList[index * 3], secondWork, thirdWork);
            }
            else if(type == (int)Framework.WorkType.DIY_WORK)
            {
                // The works tab is shifted one cell by the self slot. Row 0 shows the self slot
                // and then items 0 and 1; row n from 1 on shows items 3n-1, 3n and 3n+1.
                var firstWork = index * 3 - 1 > 0 ? cacheList[index * 3 - 1] : null;
                var secondWork = cacheList.Count > index * 3 ? cacheList[index * 3] : null;
                var thirdWork = cacheList.Count > index * 3 + 1 ? cacheList[index * 3 + 1] : null;
                // index == 0 marks the first row, which makes DIYMyWorksManageAllItem show its
                // self slot in place of slot 0.
                item2Comp.SetContent(index == 0, true, firstWork, secondWork, thirdWork);
            }
        }

        return item2;
    }
}
}
