/*
 * Side panel that lists command types as toggles and opens UICmdSelectPanel with the commands of
 * the selected type. Show stores the init data with an "all" entry prepended, then builds the list
 * from config sorted by order. The list holds either every configured type or only the types that
 * appear in the init data. Several things close the current selection: a mouse press outside the
 * select panel and type items, a press or drag start on the list, an expand toggle change, or a
 * long press that creates a command. The expand toggle slides the panel off to the right by its
 * own width. Two bool messages control the destroy area and its open or closed icon.
 */
using System;
using System.Collections.Generic;
using Client.Framework;
using Client.Game.Code;
using Client.Game.Map;
using Client.Messaging.Extensions;
using Client.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 命令类型面板
    /// </summary>
    public class UICmdTypePanel : WPanel
    {
        /// <summary>
        /// 各种类型
        /// </summary>
        public ScrollRect scrollRect;
        /// <summary>
        /// 命令脚本右侧选择区域
        /// </summary>
        public GameObject cmdTypeContent;
        /// <summary>
        /// 动作区域
        /// </summary>
        public UICmdSelectPanel selectPanel;
        /// <summary>
        /// 展开按钮
        /// </summary>
        public Toggle expandToggle;
        /// <summary>
        /// 当前选择的是那一项
        /// </summary>
        public UICmdTypeContent selected;

        /// <summary>
        /// Shown while the "coding_active_des_mask" handling passes true.
        /// </summary>
        public GameObject cmdDestroy;
        public GameObject imageDestroy;
        public GameObject imageDestroy_open;

        UICodingWindow m_CodingWindow;
        /// <summary>
        /// 初始化数据
        /// </summary>
        List<TypeBaseData> m_InitData;
        /// <summary>
        /// 命令种类
        /// </summary>
        List<CmdTypeData> m_TypeDatas;
        ToggleGroup m_ToggleGroup;
        /// <summary>
        /// 当前选择的是那一项
        /// </summary>
        CmdTypeData m_CurData;
        /// <summary>
        /// 当前选择的开关
        /// </summary>
        Toggle m_CurToggle;
        /// <summary>
        /// 创建的物体
        /// </summary>
        List<GameObject> m_CreateGo;

        RectTransform m_RectTrans;
        /// <summary>
        /// Resting x from Init; the panel slides between this and this plus its width.
        /// </summary>
        float m_DragZoneX;

        /// <summary>
        /// Null when there is no init data, no selection or no matching entry; the select panel
        /// then lists all configured commands of the type.
        /// </summary>
        TypeBaseData initCmdData
        {
            get
            {
                if (m_InitData == null)
                    return null;
                if (m_CurData == null)
                    return null;
                var type = m_InitData.Find(item => {
                    return item.type == m_CurData.type;
                });
                if (type == null)
                    return null;
                return type;
            }
        }

        void Start()
        {
            // Init runs from Start only when IsStart returns false.
            if (!IsStart())
            {
                Init();
            }
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!IsSelectPanel())
                {
                    ResetSelectPanel();
                }
            }
        }

        bool IsSelectPanel()
        {
            if (EventSystem.current == null)
                return false;
            PointerEventData pointerEvent = new PointerEventData(EventSystem.current);
            // -1 is the pointer id Unity uses for the left mouse button.
            pointerEvent.pointerId = -1;
            pointerEvent.position = Input.mousePosition;
            List<RaycastResult> list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEvent, list);
            // A hit counts only on the select panel's own object, while any object below a
            // UICmdTypeContent counts as a type item.
            if (list.FindIndex(item => { return item.gameObject == selectPanel.cachedGameObject; }) >= 0)
            {
                return true;
            }
            if (list.FindIndex(item => { return item.gameObject.GetComponentInParent<UICmdTypeContent>() != null; }) >= 0)
            {
                return true;
            }
            return false;
        }
        protected override void Init()
        {
            base.Init();
            m_CreateGo = new List<GameObject>();
            m_ToggleGroup = scrollRect.GetComponentInChildren<ToggleGroup>();
            m_CodingWindow = GetComponentInParent<UICodingWindow>();
            m_RectTrans = transform as RectTransform;
            m_DragZoneX = m_RectTrans.localPosition.x;
            // On means collapsed. Setting isOn false afterwards fires this listener only if the
            // toggle was on.
            expandToggle.onValueChanged.AddListener((isOn) => {
                ShowCmdZone(!isOn);
                ResetSelectPanel();
            });
            expandToggle.isOn = false;
            selectPanel.SetActiveForPosition(false);
            selectPanel.onLongPressed = ResetSelectPanel;
            m_CurToggle = null;
            ListenerEvent(scrollRect.gameObject, EventTriggerType.BeginDrag, (eventData) => {
                ResetSelectPanel();
            });
            ListenerEvent(scrollRect.gameObject, EventTriggerType.PointerDown, (eventData) => {
                ResetSelectPanel();
            });
            this.Subcribe<bool>("coding_active_des_mask");
            // The handler dispatches by key: the mask key toggles the destroy area, and the other
            // key swaps the destroy icons.
            this.Subcribe<bool>("coding_can_destroy_cmd", (key, message) => {
                if (key.Equals("coding_active_des_mask"))
                {
                    OnActiveDestroyMask(message);
                }
                if (key.Equals("coding_can_destroy_cmd"))
                {
                    OnDragedCmd(message);
                }
            });
            cmdDestroy.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.Unsubscribe<bool>("coding_active_des_mask");
            this.Unsubscribe<bool>("coding_can_destroy_cmd");
        }

        /// <summary>
        /// True collapses the panel. Exceptions are logged and not rethrown.
        /// </summary>
        public void OnUpdateUI(bool isExecute)
        {
            try
            {
                if (isExecute)
                {
                    expandToggle.isOn = true;
                }
                else
                {
                    expandToggle.isOn = false;
                }
                this.ResetSelectPanel();
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }
        }

        void OnActiveDestroyMask(bool active)
        {
            cmdDestroy.SetActive(active);
        }

        void OnDragedCmd(bool canDestroy)
        {
            if (canDestroy)
            {
                imageDestroy.SetActive(false);
                imageDestroy_open.SetActive(true);
            }
            else
            {
                imageDestroy.SetActive(true);
                imageDestroy_open.SetActive(false);
            }
        }

        public void Show(List<TypeBaseData> initData)
        {
            SaveInitData(initData);
            Show();
            ShowList();
            ResetSelectPanel();
        }

        /// <summary>
        /// Changes the caller's list in place by inserting a type-0 entry that gathers every
        /// entry's list. For example, entries [1,2] and ["x"] give an "all" entry [1,2,"x"] at
        /// index 0.
        /// </summary>
        void SaveInitData(List<TypeBaseData> initData)
        {
            m_InitData = initData;
            if (m_InitData == null)
                return;

            CmdTypeAllData cmdTypeAllData = new CmdTypeAllData();
            cmdTypeAllData.type = 0;
            cmdTypeAllData.cmdList = new List<object>();
            for (int i = 0; i < m_InitData.Count; i++)
            {
                cmdTypeAllData.cmdList.AddRange(m_InitData[i].GetList());
            }
            m_InitData.Insert(0, cmdTypeAllData);
        }

        void ShowList()
        {
            ClearItem();

            if (m_InitData == null)
            {
                m_TypeDatas = TSingleton<CmdTypeConfig>.Singleton.GetDatas();
            }
            else
            {
                m_TypeDatas = new List<CmdTypeData>();
                for (int i = 0; i < m_InitData.Count; i++)
                {
                    // An init entry matches a config item when its type equals that item's id or
                    // type; entries without a match are dropped.
                    CmdTypeData data = TSingleton<CmdTypeConfig>.Singleton.GetDatas().Find(item => { return item.id == m_InitData[i].type || item.type == m_InitData[i].type; });
                    if (data != null)
                    {
                        m_TypeDatas.Add(data);
                    }
                }
            }
            // Sorts ascending by order; List.Sort is unstable, so items with equal orders may
            // appear in any order.
            m_TypeDatas.Sort((left, right) =>
            {
                return left.order < right.order ? -1 : (left.order == right.order ? 0 : 1);
            });

            for (int i = 0; i < m_TypeDatas.Count; i++)
            {
                OnGetItemByIndex(scrollRect.content, m_TypeDatas[i], i);
            }
        }

        void ClearItem()
        {
            for (int i = 0; i < m_CreateGo.Count; i++)
            {
                Destroy(m_CreateGo[i]);
            }
        }

        void OnGetItemByIndex(Transform parent, CmdTypeData itemData, int index)
        {
            if (itemData == null)
                return;
            // Index 0 reuses the cmdTypeContent template itself. Later indices are clones renamed
            // "_<id>" and tracked in m_CreateGo for ClearItem, so the template is never destroyed.
            GameObject go = cmdTypeContent;
            if (index > 0)
            {
                go = TSingleton<Resource.RPrefab>.Singleton.Instantiate(cmdTypeContent, parent);
                go.name = go.name.Replace("(Clone)", "_" + itemData.id);
                m_CreateGo.Add(go);
            }
            UICmdTypeContent itemScript = go.GetComponent<UICmdTypeContent>();
            itemScript.SetContent(itemData);
            if (itemScript.toggleGroup == null)
            {
                itemScript.toggleGroup = m_ToggleGroup;
            }
            // ResetSelectPanel turns m_CurToggle off, which enters this listener again with isOn
            // false. The nested reset finds the toggle already off, so no further events fire and
            // m_CurToggle ends up null.
            itemScript.AddListener(isOn =>
            {
                if (itemScript.toggle == m_CurToggle && !isOn)
                {
                    this.ResetSelectPanel();
                }
                if (isOn)
                {
                    m_CurData = itemData;
                    ShowCmd(itemData);
                    m_CurToggle = itemScript.toggle;
                    selected.SetContent(itemData);
                    selected.FollowPosition(itemScript.cachedTransform);
                }
                itemScript.OnSelectChanged(isOn);
            });
        }

        protected void ShowCmd(CmdTypeData cmdTypeData)
        {
            selectPanel.SetActiveForPosition(true);
            selectPanel.Show(cmdTypeData, initCmdData, m_CodingWindow.curEditFunc);
        }

        /// <summary>
        /// Hiding moves the panel right by its own width in a 0.2 s tween; showing returns it to
        /// the resting x.
        /// </summary>
        private void ShowCmdZone(bool show)
        {
            if (show == false)
            {
                m_RectTrans.DOLocalMoveX((m_DragZoneX + m_RectTrans.rect.width), 0.2f);
            }
            else
            {
                m_RectTrans.DOLocalMoveX((m_DragZoneX), 0.2f);
            }
        }

        /// <summary>
        /// Hides the select panel and clears the current toggle, which also resets that item's
        /// animated part through its listener.
        /// </summary>
        public void ResetSelectPanel()
        {
            selectPanel.SetActiveForPosition(false);
            if (m_CurToggle != null)
            {
                m_CurToggle.isOn = false;
                m_CurToggle = null;
            }
        }
    }
}
