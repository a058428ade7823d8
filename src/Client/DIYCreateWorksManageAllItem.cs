/*
 * Manages one page of four work-list slots. Init binds the child objects ItemPrefab0 to
 * ItemPrefab3 into mItemList. SetContent takes up to four CreateWorkListData records, shows or
 * hides each slot depending on which records are non-null, and then passes each record to its
 * slot. Init must run before SetContent, because SetContent indexes slots 0 to 3 directly.
 */
using Client.Framework;
using Client.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    public class DIYCreateWorksManageAllItem : WObject
    {
        /// <summary>
        /// 项列表
        /// </summary>
        public List<DIYCreateWorksManageItem> mItemList;

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void Init()
        {
            base.Init();

            //项4(因为每页只有4个，4个的数据从后端传过来的)
            if (mItemList == null)
            {
                // The list is created once and then reused; the Clear below keeps a repeated Init
                // from stacking more than four slots.
                mItemList = new List<DIYCreateWorksManageItem>();
            }
            mItemList.Clear();

            // The order of these Adds fixes the index mapping, so ItemPrefab0 becomes index 0 and
            // receives the first record in SetContent.
            mItemList.Add(Create<DIYCreateWorksManageItem>(transform.Find("ItemPrefab0").gameObject));
            mItemList.Add(Create<DIYCreateWorksManageItem>(transform.Find("ItemPrefab1").gameObject));
            mItemList.Add(Create<DIYCreateWorksManageItem>(transform.Find("ItemPrefab2").gameObject));
            mItemList.Add(Create<DIYCreateWorksManageItem>(transform.Find("ItemPrefab3").gameObject));
        }
        public void SetContent(DIYCreateWorksPanel parent, CreateWorkListData firstWork, CreateWorkListData secondWork, CreateWorkListData thirdWork, CreateWorkListData thudWork)
        {
            if (firstWork != null) mItemList[0].Show(); else { mItemList[0].Hide(); mItemList[1].Hide(); mItemList[2].Hide(); mItemList[3].Hide(); }

            // Because of the nesting, a slot is shown only while every earlier record is non-null.
            // For example, with second and third records set and the fourth null, slots 1 and 2
            // are shown and slot 3 is hidden.
            if (secondWork != null)
            {
                mItemList[1].Show();
                if (thirdWork != null)
                {
                    mItemList[2].Show();
                    if (thudWork != null)
                    {
                        mItemList[3].Show();
                    }
                    else
                    {
                        mItemList[3].Hide();
                    }
                }
                else
                {
                    mItemList[2].Hide();
                    mItemList[3].Hide();
                }
            }
            else
            {
                mItemList[1].Hide();
                mItemList[2].Hide();
                mItemList[3].Hide();
            }
            // Show and Hide must run before these calls, because the item's SetContent returns
            // early when the item is inactive. Null records also return early there, so a hidden
            // slot keeps its earlier data and listeners.
            mItemList[0].SetContent(parent, firstWork);
            mItemList[1].SetContent(parent, secondWork);
            mItemList[2].SetContent(parent, thirdWork);
            mItemList[3].SetContent(parent, thudWork);

        }
    }
}
