/*
 * Turns a pointer press into either a long press or a scroll. OnPointerDown records the time and
 * the event, and Update fires OnLongPress once onLongWaitTime of unscaled time has passed. A drag
 * that comes earlier is forwarded to the ScrollRect above the object and cancels the wait. The
 * flags m_IsLongPressed, m_IsStartLongPress and m_NoticeScrollRect carry one press's state between
 * these handlers and are reset at each press down. Raycasted and GetDropComponet let a subclass
 * find the slot under the pointer when it drops.
 */
using System;
using System.Collections.Generic;
using Client.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 可拖拽的代码块
    /// A press held for onLongWaitTime seconds becomes a long press: onLongPressed fires and the
    /// subclass picks up curExpression to carry it. A drag that starts before the long press
    /// scrolls the parent ScrollRect instead. A bare DragObject only reports the long press.
    /// </summary>
    public class DragObject : WObject, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Serializable so the event can be wired up in the Inspector.
        /// </summary>
        [Serializable]
        public class LongPressEvent : UnityEvent<PointerEventData> { }

        /// <summary>
        /// 长按时间(秒); 0 starts the long press at the press itself
        /// </summary>
        public float onLongWaitTime = 0.5f;

        public LongPressEvent onLongPressed = new LongPressEvent();

        /// <summary>
        /// 拖拽的是新建的指令(指令面板中的)
        /// </summary>
        public bool isCreate = false;

        protected UIExpression m_CurExpression;
        protected Vector3 m_DragOffset;
        protected ScrollRect m_ScrollRect;
        //本次按下后是否拖动过.
        protected bool m_Draged;
        //本次拖动交给了ScrollRect.
        protected bool m_NoticeScrollRect;
        //已触发长按.
        protected bool m_IsLongPressed;
        //正在等待长按.
        protected bool m_IsStartLongPress;

        /// <summary>
        /// Unscaled time, so the long press still fires while Time.timeScale is 0.
        /// </summary>
        private float m_PressTime;
        /// <summary>
        /// Kept so the long press fired later from Update gets the position of the press itself.
        /// </summary>
        private PointerEventData m_PressEventData;

        public UIExpression curExpression
        {
            get { return m_CurExpression; }
            set { m_CurExpression = value; }
        }

        /// <summary>
        /// 拖拽物体相对于触点的偏移
        /// </summary>
        public Vector3 dragOffset
        {
            get { return m_DragOffset; }
            set { m_DragOffset = value; }
        }

        /// <summary>
        /// 触点在trans中的本地坐标
        /// </summary>
        public static Vector3 ConvertEventPositonToLocalPosition(PointerEventData eventData, Transform trans)
        {
            Vector2 localPosition;
            // pressEventCamera is null for a Screen Space Overlay canvas; the returned Vector3 has
            // z equal to 0.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(trans as RectTransform, eventData.position, eventData.pressEventCamera, out localPosition);
            return localPosition;
        }

        /// <summary>
        /// 停止等待本次长按
        /// </summary>
        public void DisableLongPressed()
        {
            m_IsStartLongPress = false;
        }

        void Update()
        {
            // For example, pressed at 10.0 s with a 0.5 s wait, the first frame at or after 10.5 s
            // fires it, and only once, because the flag is cleared first.
            if (m_IsStartLongPress && Time.unscaledTime - m_PressTime >= onLongWaitTime)
            {
                m_IsStartLongPress = false;
                OnLongPress(m_PressEventData);
            }
        }

        #region 事件

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // The search starts at the parent, so a ScrollRect on this object itself is not used.
            m_ScrollRect = cachedTransform.parent != null ? cachedTransform.parent.GetComponentInParent<ScrollRect>() : null;
            m_Draged = false;
            m_NoticeScrollRect = false;
            m_IsLongPressed = false;
            m_IsStartLongPress = true;
            m_PressTime = Time.unscaledTime;
            m_PressEventData = eventData;
            // A zero or negative wait fires the long press inside this call, leaving Update
            // nothing to wait for.
            if (onLongWaitTime <= 0)
            {
                m_IsStartLongPress = false;
                OnLongPress(eventData);
            }
        }

        /// <summary>
        /// 长按; the listeners run first, so a subclass finds what they set.
        /// </summary>
        protected virtual void OnLongPress(PointerEventData eventData)
        {
            m_IsLongPressed = true;
            onLongPressed.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // After a long press the drag belongs to the carried block, so the ScrollRect is not
            // told.
            if (!m_IsLongPressed && m_ScrollRect != null)
            {
                m_ScrollRect.OnBeginDrag(eventData);
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            m_Draged = true;
            if (!m_IsLongPressed && m_ScrollRect != null)
            {
                // Moving before the long press cancels it, and m_NoticeScrollRect records that the
                // ScrollRect got this drag so it also gets the end.
                m_IsStartLongPress = false;
                m_NoticeScrollRect = true;
                m_ScrollRect.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // The scroll is ended only when OnDrag forwarded at least one move to it.
            if (m_NoticeScrollRect && m_ScrollRect != null)
            {
                m_ScrollRect.OnEndDrag(eventData);
            }
        }

        /// <summary>
        /// A carried block takes raycasts again; it stays curExpression for the drop that comes
        /// after the pointer up.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            // Releasing before the wait is over cancels the long press.
            m_IsStartLongPress = false;
            if (m_IsLongPressed && m_CurExpression != null)
            {
                CanvasGroup canvasGroup = m_CurExpression.GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    canvasGroup.blocksRaycasts = true;
                }
            }
            m_IsLongPressed = false;
        }

        #endregion

        /// <summary>
        /// 删除了指令, for the guide
        /// </summary>
        protected void OnCmdDel()
        {
            if (m_CurExpression != null)
            {
                // Tells the guide which block was deleted, by its id.
                AddMessage<GuideConfig.GuideDragMessage>(MessageKey.GUIDE_DRAGCMD, new GuideConfig.GuideDragMessage((int)GuideConfig.GuideDragEnum.DelCmd, m_CurExpression.id));
            }
        }

        /// <summary>
        /// 触点下是否有TDrop
        /// </summary>
        protected bool Raycasted<TDrop>(PointerEventData eventData) where TDrop : DropObject
        {
            GameObject go = eventData.pointerCurrentRaycast.gameObject;
            // GetComponentInParent checks the hit object itself too, so hitting a child of the
            // drop counts.
            return go != null && go.GetComponentInParent<TDrop>() != null;
        }

        /// <summary>
        /// 获取触点下可以放入的TDrop: the slot under the pointer, else the nearest slot of the
        /// block under it. A locked block (GetDropComponets gives null) takes nothing.
        /// </summary>
        protected TDrop GetDropComponet<TDrop, TIface>(PointerEventData eventData) where TDrop : DropObject where TIface : class, IDropComponet<TDrop>
        {
            List<RaycastResult> results = new List<RaycastResult>();
            // Without an EventSystem, only the pointer's current hit is tried.
            if (EventSystem.current != null)
            {
                EventSystem.current.RaycastAll(eventData, results);
            }
            else
            {
                results.Add(eventData.pointerCurrentRaycast);
            }
            // Hits are tried in RaycastAll order; the first block with any active slot decides the
            // result.
            for (int i = 0; i < results.Count; i++)
            {
                GameObject go = results[i].gameObject;
                if (go == null)
                {
                    continue;
                }
                TIface iface = go.GetComponentInParent<TIface>();
                if (iface == null)
                {
                    continue;
                }
                TDrop[] drops = iface.GetDropComponets();
                if (drops == null)
                {
                    continue;
                }
                TDrop nearest = null;
                float distance = float.MaxValue;
                for (int j = 0; j < drops.Length; j++)
                {
                    TDrop drop = drops[j];
                    // Missing and inactive slots are skipped, so a block whose slots are all
                    // hidden passes the hit on to the next result.
                    if (drop == null || !drop.isActiveAndEnabled)
                    {
                        continue;
                    }
                    // A hit inside a slot's own hierarchy wins outright, without a distance check.
                    if (go.transform.IsChildOf(drop.cachedTransform))
                    {
                        return drop;
                    }
                    Vector2 screen = RectTransformUtility.WorldToScreenPoint(eventData.pressEventCamera, drop.cachedTransform.position);
                    // The squared screen distance is enough for comparing; for example, a slot 3
                    // px right and 4 px up scores 25.
                    float d = (screen - eventData.position).sqrMagnitude;
                    if (d < distance)
                    {
                        distance = d;
                        nearest = drop;
                    }
                }
                if (nearest != null)
                {
                    return nearest;
                }
            }
            // Null when nothing under the pointer offers a slot.
            return null;
        }
    }
}
