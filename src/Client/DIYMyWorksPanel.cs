/*
 * Shows the course grid. Each Show replaces the course cache and asks the server for the course
 * list and the player's join flag, then sets up or refreshes a three-column grid. Each visible
 * cell becomes a DIYMyWorksItem that receives its course and the shared isPay flag. That flag
 * decides whether a special course opens for creation or sends the player to the pay window. The
 * empty area shows whenever the reply leaves no courses.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Client.UI;
using Client.Resource;
using Client.Framework;
using System;
using SuperScrollView;
using UnityEngine.UI;

namespace Client
{
/// <summary>
/// 二级页面-我的创作
/// </summary>
public class DIYMyWorksPanel : WObject
{
    /// <summary>
    /// 所有课程列表
    /// </summary>
    LoopStaggeredGridView mLoopListView;

    /// <summary>
    /// 无课程区域
    /// </summary>
    GameObject emptyArea;


    /// <summary>
    /// 缓存数据列表
    /// </summary>
    List<CourseListData> courseInfoList;

    /// <summary>
    /// Set from isJoinCodeWeb == 1 on each successful reply and passed to every card built
    /// afterwards.
    /// </summary>
    private bool isPay;

    protected override void Init()
    {
        base.Init();
        mLoopListView = transform.Find("parents/Scroll View").GetComponent<LoopStaggeredGridView>();
        emptyArea = transform.Find("emptyArea").gameObject;
    }

    public override void Show()
    {
        base.Show();
        //获取列表
        courseInfoList = new List<CourseListData>();

        GetWorkFactoryReq req = new GetWorkFactoryReq();
        req.callback = (NHSender sender) => {
            // A failed reply leaves the grid and the empty area as they were.
            if (!sender.recevieSuccess)
            {
                return;
            }
            GetWorkFactoryData rsp = req.receiver.data;
            this.isPay = rsp.isJoinCodeWeb == 1;
            if (rsp.CourseVoList != null)
            {
                courseInfoList.AddRange(rsp.CourseVoList);
            }

            // The grid is first set up only when there are courses; an already set-up grid is
            // refreshed to the current count, and the empty area is shown when there are none.
            if(courseInfoList.Count > 0 || mLoopListView.IsInited)
            {
                InitScrollView();
            }
            emptyArea.SetActive(courseInfoList.Count == 0);
        };

        NLoader.Send(req);
    }



    private void InitScrollView()
    {
        if (!mLoopListView.IsInited)
        {
            // Three cells per row, each 333 wide, with both paddings set to 50.
            GridViewLayoutParam param = new GridViewLayoutParam();
            param.mPadding1 = 50;
            param.mPadding2 =    50;                       
            param.mColumnOrRowCount = 3;                    //一行3个
            param.mItemWidthOrHeight = 333;
            mLoopListView.InitListView(courseInfoList.Count, param, OnGetItemByIndex, null);
        }
        else
        {
            // Later replies resize the grid to the new course count and redraw the cells on
            // screen.
            mLoopListView.SetListItemCount(courseInfoList.Count, true);
            mLoopListView.RefreshAllShownItem();
        }
    }



    private LoopStaggeredGridViewItem OnGetItemByIndex(LoopStaggeredGridView listView, int index)
    {
        // Indices past the cached courses get no cell.
        if (index < 0 || index >= courseInfoList.Count)
        {
            return null;
        }
        LoopStaggeredGridViewItem item = listView.NewListViewItem("ItemPrefab0");
        DIYMyWorksItem itemScript = WObject.Create<DIYMyWorksItem>(item.gameObject);
        if (itemScript != null)
        {
            itemScript.Show();
        }
        // Each card gets the payment flag that is current when the cell is built.
        itemScript.SetContent(courseInfoList[index], isPay);
        return item;
    }
}
}
