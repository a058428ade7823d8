/*
 * Lays out one row of the my-works list as three work slots plus one extra self slot. Init builds
 * all four slots once and keeps them in mItemList by position. The five-argument SetContent
 * decides which slots are visible and hands each work slot its data. The six-argument overload
 * only fills slots.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Client.Framework;
using Client.UI;

namespace Client
{
public class DIYMyWorksManageAllItem : WObject
{
    /// <summary>
    /// Positions are fixed by Init: indices 0 to 2 are DIYMyWorksManageItem slots and index 3 is
    /// the DIYMyWorkManageSelfItem. SetContent casts by these positions.
    /// </summary>
    public List<WObject> mItemList;

    protected override void Init()
    {
        base.Init();

        if (mItemList == null)
        {
            mItemList = new List<WObject>();
        }
        // Clearing first keeps a repeated Init from adding a second set of four slots.
        mItemList.Clear();

        mItemList.Add(WObject.Create<DIYMyWorksManageItem>(transform.Find("ItemPrefab0").gameObject));
        mItemList.Add(WObject.Create<DIYMyWorksManageItem>(transform.Find("ItemPrefab1").gameObject));
        mItemList.Add(WObject.Create<DIYMyWorksManageItem>(transform.Find("ItemPrefab2").gameObject));

        mItemList.Add(WObject.Create<DIYMyWorkManageSelfItem>(transform.Find("SelfPrefab").gameObject));
    }


    public void SetContent(bool isFirst, bool isWork, WorkInfoData firstWork, WorkInfoData secondWork, WorkInfoData thirdWork)
    {
        // Only the first row of the works tab swaps slot 0 for the self slot; for that row the
        // panel passes a null firstWork.
        if(isWork && isFirst)
        {
            mItemList[0].Hide();
            mItemList[3].Show();
        }else
        {
            mItemList[0].Show();
            mItemList[3].Hide();
        }

        // Slot 2 is shown only when slot 1 has data, so a row fills from left to right; e.g. a row
        // holding one work shows slot 0 alone.
        if (secondWork != null)
        {
            mItemList[1].Show();

            if (thirdWork != null)
            {
                mItemList[2].Show();
            }else
            {
                mItemList[2].Hide();
            }
        } else
        {
            mItemList[1].Hide();
            mItemList[2].Hide();
        }

        (mItemList[0] as DIYMyWorksManageItem).SetContent(isWork,firstWork);
        (mItemList[1] as DIYMyWorksManageItem).SetContent(isWork, secondWork);
        (mItemList[2] as DIYMyWorksManageItem).SetContent(isWork, thirdWork);
    }

    /// <summary>
    /// Unlike the five-argument overload, this one ignores isFirst and shows or hides no slot.
    /// </summary>
    public void SetContent(bool isFirst,bool isWork, WorkInfoData firstWork, WorkInfoData secondWork, WorkInfoData thirdWork, WorkInfoData thudWork)
    {
        (mItemList[0] as DIYMyWorksManageItem).SetContent(isWork, firstWork);
        (mItemList[1] as DIYMyWorksManageItem).SetContent(isWork, secondWork);
        (mItemList[2] as DIYMyWorksManageItem).SetContent(isWork, thirdWork);
        (mItemList[2] as DIYMyWorksManageItem).SetContent(isWork, thudWork);
    }


}
}
