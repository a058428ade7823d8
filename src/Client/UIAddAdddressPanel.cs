/*
 * Collects a shipping address for a course prize and submits it to the server. Three cascading
 * dropdowns hold province, city and county. Picking a province or a city sends a GetCityInfoReq,
 * and the matching Get*Data callback fills the next dropdown. currenCityData holds the most
 * specific region chosen so far, and its id is the region sent on submit. Show must receive a
 * UIAddAdddressPanelData parameter, or no province request is made. ISExpand makes the panel
 * taller while a dropdown list is open.
 */
using Client;
using Client.Framework;
using Client.Resource;
using Client.UI;
using Coffee.UIEffects;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEngine.UI.Dropdown;
using UnityEngine;
using Chinar;

namespace Client
{
    /// <summary>
    /// Window parameter read in Show. Its three ints are copied unchanged into the
    /// SubmitCoursePrizeAddressReq built on submit.
    /// </summary>
    public class UIAddAdddressPanelData
    {
        public int courseId;
        public int coursePrizeId;
        public int index;
    }

    public class UIAddAdddressPanel : Client.UI.WWindow
    {
        /// <summary>
        /// Set from m_Param_ in Show, and OnNextClick reads its ids into the request.
        /// </summary>
        UIAddAdddressPanelData mUIAddAdddressPanelData;

        private InputField mParentNameInputField;
        private InputField mChildNameInputField;
        private InputField mPhoneInputField;
        private InputField mDetailedAddressInputField;


        private UIButtonExtension SubimBtn;
        private ChinarDropdown mDropList1;
        private ChinarDropdown mDropList2;
        private ChinarDropdown mDropList3;
        private Transform mDropRarentRT;
        /// <summary>
        /// Regions keyed by their id string, so a repeated id in a response replaces the earlier
        /// entry. The city and county maps are cleared at each response; the province map is
        /// cleared only in Show.
        /// </summary>
        private Dictionary<string, CityInfoData> mProvinceDic = new Dictionary<string, CityInfoData>();
        private Dictionary<string, CityInfoData> mCityDic = new Dictionary<string, CityInfoData>();
        private Dictionary<string, CityInfoData> mCountyDic = new Dictionary<string, CityInfoData>();

        /// <summary>
        /// Each list is filled in the same loop as its dropdown's options, so dropdown index i maps
        /// straight to list[i].
        /// </summary>
        List<CityInfoData> mProvinceList = new List<CityInfoData>();
        List<CityInfoData> mCityList = new List<CityInfoData>();
        List<CityInfoData> mCountyList = new List<CityInfoData>();
        List<string[]> listArray;
        /// <summary>
        /// Panel size captured once in Init, before any expansion, so ISExpand always sizes from
        /// the collapsed height.
        /// </summary>
        Vector2 mShipV2;
        /// <summary>
        /// Deepest region chosen or auto-picked so far. It stays null until a selection or a
        /// response sets it, and OnNextClick refuses to submit while it is null.
        /// </summary>
        private CityInfoData currenCityData;

        protected override void Init()
        {
            base.Init();
            // These paths must match the prefab hierarchy. A missing child makes Find return null,
            // and the chained call then throws.
            mDropRarentRT = transform.Find("BackGround/AddressPanel/ShipAddressPanel");
            mDropList1 = mDropRarentRT.Find("Dropdown1").GetComponent<ChinarDropdown>();
            mDropList2 = mDropRarentRT.Find("Dropdown2").GetComponent<ChinarDropdown>();
            mDropList3 = mDropRarentRT.Find("Dropdown3").GetComponent<ChinarDropdown>();
            SubimBtn = transform.Find("BackGround/AddressPanel/Submit").GetComponent<UIButtonExtension>();
            mDropList1.onValueChanged.AddListener(ListenValueChanged);
            mDropList2.onValueChanged.AddListener(ListenValueChanged2);
            mDropList3.onValueChanged.AddListener(ListenValueChanged3);
            // Read before any ISExpand call, so it records the collapsed height.
            mShipV2 = mDropRarentRT.GetComponent<RectTransform>().rect.size;
            SubimBtn.onClick.AddListener(OnNextClick);
            // OnShow passes whether the list is opening, and the panel grows or shrinks to match.
            // Each of the three dropdowns is wired the same way.
            mDropList1.OnShow += (isSelet) =>
            {
                mDropList1.transform.Find("Arrow").localRotation = new Quaternion(0, 0, isSelet?180:0, 0);
                ISExpand(isSelet);
            };
            mDropList2.OnShow += (isSelet) =>
            {
                mDropList2.transform.Find("Arrow").localRotation = new Quaternion(0, 0, isSelet ? 180 : 0, 0);
                ISExpand(isSelet);
            };
            mDropList3.OnShow += (isSelet) =>
            {
                mDropList3.transform.Find("Arrow").localRotation = new Quaternion(0, 0, isSelet ? 180 : 0, 0);
                ISExpand(isSelet);
            };
            var rt =transform.Find("BackGround/AddressPanel") ;
            mParentNameInputField = rt.Find("ParentNameInputField").GetComponent<InputField>();
            mChildNameInputField = rt.Find("ChildNameInputField").GetComponent<InputField>();
            mPhoneInputField = rt.Find("PhoneInputField").GetComponent<InputField>();
            mDetailedAddressInputField = rt.Find("DetailedAddressInputField").GetComponent<InputField>();
        }

        public override void Show()
        {
            base.Show();
            if (mProvinceDic == null)
            {
                mProvinceDic = new Dictionary<string, CityInfoData>();
            }
            // Cleared on every Show, so reopening the window does not keep regions from an earlier
            // session.
            mProvinceDic.Clear();
            if (mCityDic == null)
            {
                mCityDic = new Dictionary<string, CityInfoData>();
            }
            mCityDic.Clear();
            if (mCountyDic == null)
            {
                mCountyDic = new Dictionary<string, CityInfoData>();
            }
            mCountyDic.Clear();

            mUIAddAdddressPanelData = m_Param_ as UIAddAdddressPanelData;
            // Without the expected parameter the window shows, but no region request is sent.
            if (mUIAddAdddressPanelData == null)
            {
                return;
            }
            // id defaults to 1, so only regions whose parentId is "1" become provinces.
            ReqCityInfoData(GetProvinceData, null);
        }
        public void OnNextClick()
        {
            int courseId = mUIAddAdddressPanelData.courseId;
            int coursePrizeId = mUIAddAdddressPanelData.coursePrizeId;
            int index = mUIAddAdddressPanelData.index;
            // Checks run in order. The first failing check shows a toast and returns, so only one
            // message appears. The phone is checked for emptiness first, then for format.
            if (string.IsNullOrEmpty(mParentNameInputField.text))
            {
                Toast.Show("收件人名字不能为空");
                return;
            }
            if (string.IsNullOrEmpty(mChildNameInputField.text))
            {
                Toast.Show("孩子名字不能为空");
                return;
            }
            if (string.IsNullOrEmpty(mPhoneInputField.text))
            {
                Toast.Show("手机号码不能为空");
                return;
            }
            if (!ToolsFunctions.IsPhoneNumberValid(mPhoneInputField.text))
            {
                Toast.Show("请输入正确的手机号码");
                return;
            }
            if (string.IsNullOrEmpty(mDetailedAddressInputField.text))
            {
                Toast.Show("详细地址不能为空");
                return;
            }
            if (currenCityData == null)
            {
                Toast.Show("请选择区域");
                return;
            }
            // currenCityData.id is parsed with int.Parse, which throws on a non-numeric id.
            // Because GetCityDicData auto-picks the first city, picking a province alone usually
            // submits a city id.
            SubmitCoursePrizeAddressReq req = new SubmitCoursePrizeAddressReq(courseId, index, coursePrizeId, int.Parse(currenCityData.id), mDetailedAddressInputField.text, mPhoneInputField.text, mParentNameInputField.text, mChildNameInputField.text);

            // On success the window closes, and if the gift panel is currently loaded it is told
            // to fetch the next chapter's gift data. On failure nothing happens and the window
            // stays open.
            req.callback = (message) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                Toast.Show("提交成功");
                ToBack();
                UIShowGiftPanel tempUI = TSingleton<UI.UIManager>.Singleton.GetWindow("Prefabs/UI/Main/UIShowGiftPanel") as UIShowGiftPanel;
                if (tempUI != null)
                {
                    tempUI.GetNextChapterGiftData();
                }
            };
            NLoader.Send(req);
        }
        public void ListenValueChanged(int index)
        {
            // -1 is the reset value this class gives the dropdowns and names no region, so
            // returning here avoids indexing the list with -1.
            if (index == -1)
            {
                return;
            }
            // Stored before the request, so the province id is what gets submitted if no city
            // response arrives.
            currenCityData = mProvinceList[index];
            mDropList3.captionText.text = "区县";
            // GetCityDicData and GetCountyData only append options, so the lower dropdowns must be
            // emptied here or old entries would pile up.
            mDropList2.options.Clear();
            mDropList3.options.Clear();
            mDropList3.value = -1;
            mDropList2.value = -1;
            // Passes the province id, and GetCityDicData keeps only the entries whose parentId
            // equals it.
            ReqCityInfoData(GetCityDicData, null, int.Parse(mProvinceList[index].id));
            ISExpand(false);
        }

        public void ListenValueChanged2(int index)
        {
            if (index == -1)
            {
                return;
            }
            currenCityData = mCityList[index];
            // County options are cleared because GetCountyData appends to them.
            mDropList3.options.Clear();
            mDropList3.value = -1;
            ReqCityInfoData(GetCountyData, null, int.Parse(mCityList[index].id));
            ISExpand(false);
        }

        public void ListenValueChanged3(int index)
        {
            // The county is the last level, so no request follows; the choice only becomes the
            // submitted region. This handler has no -1 check.
            currenCityData = mCountyList[index];
            ISExpand(false);
        }

        void InitDropOne()
        {

            // Options and mProvinceList are rebuilt together in the map's enumeration order, which
            // keeps dropdown indices aligned with the list.
            mDropList1.options.Clear();
            if (mProvinceList == null)
                mProvinceList = new List<CityInfoData>();
            mProvinceList.Clear();
            foreach (KeyValuePair<string, CityInfoData> item in mProvinceDic)
            {
                OptionData op = new OptionData();
                op.text = item.Value.name;
                mDropList1.options.Add(op);
                mProvinceList.Add(item.Value);
            }
        }

        /// <summary>
        /// Forwards the response data, the same id and the callback to action. A failed reply or
        /// null data ends the chain silently, leaving the dropdowns as cleared. Example:
        /// ReqCityInfoData(GetCityDicData, null, 12) sends GetCityInfoReq(12) and, on success,
        /// calls GetCityDicData(data, 12, null).
        /// </summary>
        public void ReqCityInfoData(Action<List<CityInfoData>, int, Action> action, Action callback, int id = 1)
        {
            GetCityInfoReq req = new GetCityInfoReq(id);
            req.callback += (message) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                if (req.receiver.data == null)
                {
                    return;
                }
                action?.Invoke(req.receiver.data, id, callback);
            };
            NLoader.Send(req);
        }

        public void GetProvinceData(List<CityInfoData> data, int id, Action action)
        {

            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                string parentId = data[i].parentId;
                string selfId = data[i].id;
                // Keeps only the direct children of id. Using ContainsKey plus an indexer means a
                // duplicate id overwrites the entry instead of making Add throw.
                if (parentId.Equals(id.ToString()))
                {
                    if (mProvinceDic.ContainsKey(selfId))
                    {

                        mProvinceDic[selfId] = data[i];
                    }
                    else
                    {
                        mProvinceDic.Add(selfId, data[i]);
                    }
                }
            }
            // The province dropdown is rebuilt only after the whole response has been merged into
            // the map.
            InitDropOne();
            if (action != null)
            {
                action();
            }
        }
        public void GetCityDicData(List<CityInfoData> data, int id, Action action)
        {
            int count = data.Count;
            CityInfoData currentCityInfo = null;
            mCityDic.Clear();
            // A response with at most one entry holds no usable children, so the panel is
            // collapsed.
            if(count<=1)
            {
                ISExpand(false);
            }
            for (int i = 0; i < count; i++)
            {
                string parentId = data[i].parentId;
                string selfId = data[i].id;
                // The entry whose own id equals the requested id is the parent province; its name
                // goes into the first dropdown's caption. The else-if stops the parent from also
                // being listed as one of its own cities.
                if (selfId.Equals(id.ToString()))
                {
                    currentCityInfo = data[i];
                }
                else if (parentId.Equals(id.ToString()))
                {
                    if (mCityDic.ContainsKey(selfId))
                    {

                        mCityDic[selfId] = data[i];
                    }
                    else
                    {
                        mCityDic.Add(selfId, data[i]);
                    }
                }
            }
            mCityList.Clear();

            foreach (KeyValuePair<string, CityInfoData> item in mCityDic)
            {
                OptionData op = new OptionData();
                op.text = item.Value.name;
                mDropList2.options.Add(op);
                mCityList.Add(item.Value);

            }

            if(currentCityInfo!=null)
            {
                mDropList1.captionText.text = currentCityInfo.name;
            }
            // Auto-picks the first city. Only the caption and currenCityData change, so a submit
            // right after picking a province sends this city's id.
            if(mCityList.Count>0)
            {
                mDropList2.captionText.text = mCityList[0].name;
                currenCityData = mCityList[0];
            }
            
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Same shape as GetCityDicData, one level down: the parent city's name goes into the
        /// second caption and the first county is auto-picked.
        /// </summary>
        public void GetCountyData(List<CityInfoData> data, int id,Action action)
        {
            int count = data.Count;
            CityInfoData currentCityInfo = null;
            mCountyDic.Clear();
            if (count <= 1)
            {
                ISExpand(false);
            }
            for (int i = 0; i < count; i++)
            {
                string parentId = data[i].parentId;
                string selfId = data[i].id;
                if (selfId.Equals(id.ToString()))
                {
                    currentCityInfo = data[i];
                }
                else if (parentId.Equals(id.ToString()))
                {
                    if (mCountyDic.ContainsKey(selfId))
                    {

                        mCountyDic[selfId] = data[i];
                    }
                    else
                    {
                        mCountyDic.Add(selfId, data[i]);
                    }
                }
            }
            mCountyList.Clear();
            foreach (KeyValuePair<string, CityInfoData> item in mCountyDic)
            {
                OptionData op = new OptionData();
                op.text = item.Value.name;
                mDropList3.options.Add(op);
                mCountyList.Add(item.Value);

            }
            if (currentCityInfo != null)
            {
                mDropList2.captionText.text = currentCityInfo.name;
            }
            if (mCountyList.Count > 0)
            {
                mDropList3.captionText.text = mCountyList[0].name;
                currenCityData = mCountyList[0];
            }
            else
            {
                ISExpand(false);
            }
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Sets an absolute height: 160 above the collapsed height when open, the collapsed height
        /// otherwise. Repeated calls therefore never grow the panel further.
        /// </summary>
        public void ISExpand(bool expand)
        {
            if (expand)
            {
                mDropRarentRT.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mShipV2.y + 160);
            }
            else
            {
                mDropRarentRT.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mShipV2.y);
            }
        }
    }
}
