/*
 * Generic base for selection pop-ups whose parameter is an ISelectParam. Show casts the window
 * parameter, destroys the items from the last showing and calls the virtual ShowParam to build new
 * content. Clicks on the bg node, or on any of its direct children, close the window when
 * m_ClickToBack is set and the click landed on that node itself. ColorForCmd returns the
 * configured colour of a command type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Client.UI;

namespace Client
{
    public class UISelectBaseWindow<T> : WWindow where T : ISelectParam
    {
        public UIPopFrameControl popFrameControl;  // 绘制背景框架
        // 原型节点
        public GameObject prefab;
        // 背景节点
        private Transform m_Bg;
        protected T m_CurParam;
        /// <summary>
        /// Items recorded here are destroyed by Clear on each Show and on hide.
        /// </summary>
        protected List<GameObject> m_Childs;

        protected override void Init()
        {
            base.Init();
            popFrameControl.parent = cachedTransform as RectTransform;
            m_Childs = new List<GameObject>();
            m_Bg = cachedTransform.Find("bg");
            for (int i = 0, iMax = m_Bg.childCount; i < iMax; i++)
            {
                Transform trans = m_Bg.GetChild(i);
                // Each child gets its own click listener that passes itself, so a click closes the
                // window only when pointerEnter is that child and not one of its descendants.
                ListenerEvent(trans.gameObject, EventTriggerType.PointerClick, (BaseEventData eventData) =>
                {
                    OnClickToBack(trans, (PointerEventData)eventData);
                });
            }
        }

        public override void Show()
        {
            m_CurParam = (T)m_Param_;
            // A null parameter returns before base.Show, so the window is not shown.
            if (m_CurParam == null)
            {
                return;
            }
            // Items from the last showing are destroyed before ShowParam builds new ones, in the
            // shown window, where the items' labels are found.
            Clear();
            base.Show();
            ShowParam();
        }

        protected override void OnHide()
        {
            base.OnHide();
            // 隐藏清除参数
            Clear();
        }

        private void Clear()
        {
            for (int i = 0, iMax = m_Childs.Count; i < iMax; i++)
            {
                Destroy(m_Childs[i]);
            }
            m_Childs.Clear();
        }

        // 点击事件
        public override void OnPointerClick(BaseEventData eventData)
        {
            OnClickToBack(m_Bg, (PointerEventData)eventData);
        }

        private void OnClickToBack(Transform trans, PointerEventData eventData)
        {
            // 点击同一个物体就关闭界面
            if (m_ClickToBack && trans != null 
                && trans.gameObject.Equals(eventData.pointerEnter))
            {
                ToBack();
            }
        }

        // 显示参数
        protected virtual void ShowParam()
        { 
        }

        // 根据命令类型颜色
        public static Color ColorForCmd(CmdType cmdType)
        {
            int nCmdType = (int)cmdType;
            CmdTypeData data = TSingleton<CmdTypeConfig>.Singleton.GetDataByType(nCmdType);
            if (data == null)
            {
                // Command types with no config entry fall back to white.
                return Color.white;
            }
            return (Color)ToolsFunctions.HexToColor(data.pointColor);
        }
    }
}
