/*
 * Shows a list of works in a LoopListView2, with a button that fetches more works of the latest
 * type and opens them in the full works panel. SetData stores the list and empties the view. The
 * rows are created only when Show sets the item count. The list view then calls OnItemByIndex for
 * each index it needs, and that method binds a WCWorksBaseItem to a row taken from the view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections.Generic;
using Client;
using Client.UI;
using Client.Framework;
using Client.Resource;
using SuperScrollView;
using System;

namespace Client
{
    public class WCNewProPanel : WObject
    {
        private LoopListView2 m_LoopListView;
        private UIButtonExtension ButtonEx;
        private List<WorkInfoData> m_ListData = new List<WorkInfoData>();

        protected override void Init()
        {
            base.Init();
            m_LoopListView = transform.Find("NewProScollView").GetComponent<LoopListView2>();
            ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            if (m_ListData == null)
            {
                m_ListData = new List<WorkInfoData>();
            }
            // The count given here is replaced in Show by the size of m_ListData.
            m_LoopListView.InitListView(4, OnItemByIndex);
            UITools.AddListenerAndVoice(ButtonEx, OnClickMoreNewData);
        }

        public void SetData(List<WorkInfoData> datas)
        {
            m_ListData = datas;
            if (m_ListData == null)
                return;
            // Clearing to zero makes the next Show rebuild every row from the new list instead of
            // keeping rows bound to the old data.
            m_LoopListView.SetListItemCount(0, true);
        }

        public override void Show()
        {
            base.Show();
            m_LoopListView.SetListItemCount(m_ListData.Count, true);
        }

        LoopListViewItem2 OnItemByIndex(LoopListView2 listView, int index)
        {
            if (m_ListData == null)
            {
                return null;
            }
            // Returning null for an out-of-range or null entry tells the list view there is no row
            // at that index.
            if (index < 0 || index >= m_ListData.Count)
            {
                return null;
            }
            WorkInfoData itemData = m_ListData[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = listView.NewListViewItem("ltemPrefab0");
            WCWorksBaseItem WCNewWorksItem = WObject.Create<WCWorksBaseItem>(item.gameObject);
            if (!item.IsInitHandlerCalled)
            {
                item.IsInitHandlerCalled = true;
            }
            WCNewWorksItem.SetItemData(itemData, index);
            return item;
        }

        public void OnClickMoreNewData()
        {
            TSingleton<CommonNetRequest>.Singleton.ReqMoreWorksDataByType(WorkType.LATEST, (datas) =>
            {
                TSingleton<UIManager>.Singleton.ShowWindow<DIYWorksPanel>("Prefabs/UI/Main/DIYClass/DIYWorksPanel", new WorkTypeData { workType = WorkType.LATEST, WorkInfoDatas = datas });
            });
        }
    }
}
