/*
 * Lets a code block be long-pressed and dragged into a code list, picking the target list and
 * insertion index while it moves, then dropping or destroying it on release. OnLongPress lifts the
 * block into its free layer and OnDrag moves it with the pointer. Each long-pressed move runs
 * HandleDragAction: Raycast finds the list bands under the block, SwitchDrop chooses between the
 * hit list, its enclosing list and its seamless neighbours, and CaleDropIndex picks the sibling
 * index and moves the shared placeholder. A drag that starts before the long press fires is passed
 * to the scroll rect instead, and OnPointerUp then skips the drop. The chosen target and index are
 * exposed through dropCodeState and dropIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Client;
using Client.UI;
using Client.Resource;

namespace Client
{
    public class DragCodeState : DragObject
    {
        /// <summary>
        /// Vertical margin used three ways: the zone below a block's top edge in SwitchDrop, the
        /// raise of a block's lower bound when it has a bottomSeamless, and the distance below each
        /// child's y that the block must rise above in CaleDropIndex.
        /// </summary>
        private static int HALF_HEIGHT = 29;
        /// <summary>
        /// Smaller raise applied to a block's lower bound when it has no bottomSeamless, in both
        /// Raycast and SwitchDrop.
        /// </summary>
        private static int HEIGHT_OFFSET = 8;

        /// <summary>
        /// Static, so one placeholder object is shared by every DragCodeState; this class creates
        /// it once, then moves it between lists and only hides it.
        /// </summary>
        private static GameObject m_Paceholder;
        private DropCodeState m_DropCodeState;
        /// <summary>
        /// Sibling index the block should take inside m_DropCodeState; CaleDropIndex refreshes it
        /// on each move, and a created block released without moving sets it to the last index.
        /// </summary>
        private int m_DropIndex;

        /// <summary>
        /// Typed view over the base property: the setter stores through the base, and the getter
        /// yields null when the current expression is not a UICodeState.
        /// </summary>
        public new UICodeState curExpression
        {
            set { base.curExpression = value; }
            get { return m_CurExpression as UICodeState; }
        }

        public DropCodeState dropCodeState
        {
            get { return m_DropCodeState; }
        }

        public int dropIndex
        {
            get { return m_DropIndex; }
        }

        /// <summary>
        /// Clears the per-press flags so each press starts with no drag and no scroll hand-off
        /// recorded.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            m_Draged = false;
            m_NoticeScrollRect = false;
        }

        protected override void OnLongPress(PointerEventData eventData)
        {
            base.OnLongPress(eventData);
            // The expression may not be assigned yet, so fall back to the UICodeState on this
            // object.
            if (m_CurExpression == null)
            {
                m_CurExpression = transform.GetComponent<UICodeState>();
            }
            if(!isCreate)
            {
                // For a block taken from a list, the offset is the negated pointer position inside
                // the block, so adding it later keeps the grabbed point under the pointer;
                // HandleDragAction runs at once so a target and placeholder exist before the first
                // move.
                m_DragOffset = -ConvertEventPositonToLocalPosition(eventData, m_CurExpression.cachedTransform);
                HandleDragAction(eventData);
            }

            // Stops the block catching raycasts, so pointerCurrentRaycast during the drag reports
            // what lies beneath it, which Raycast depends on.
            m_CurExpression.GetComponent<CanvasGroup>().blocksRaycasts = false;
            // Reparented with worldPositionStays false, so the local position set below is in
            // freeTrans space.
            m_CurExpression.cachedTransform.SetParent(m_CurExpression.freeTrans, false);
            curExpression.activeCodeLineNum = false;

            m_CurExpression.RebuilderTransform();

            m_CurExpression.transform.localPosition = ConvertEventPositonToLocalPosition(eventData, m_CurExpression.freeTrans) + m_DragOffset;
            if(!isCreate)
            {
                // Slight enlargement while held; OnPointerUp scales back to 1 when the block is
                // dropped.
                m_CurExpression.cachedTransform.DOScale(new Vector3(1.05f, 1.05f, 1), 0.1f);
            }
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_FINISHE);
            this.AddMessage("coding_active_des_mask", true);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            m_Draged = true;
            // Only after the long press does the block follow the pointer; otherwise the motion is
            // treated as scrolling.
            if (m_IsLongPressed)
            {
                m_NoticeScrollRect = false;
                if (m_CurExpression == null)
                    return;

                m_CurExpression.transform.localPosition = ConvertEventPositonToLocalPosition(eventData, m_CurExpression.freeTrans) + m_DragOffset;
                HandleDragAction(eventData);
            }
            else if (m_ScrollRect != null)
            {
                // Cancels the pending long press and marks the gesture as a scroll, so OnPointerUp
                // returns early without dropping or destroying.
                m_IsStartLongPress = false;
                m_NoticeScrollRect = true;
                m_ScrollRect.OnDrag(eventData);
            }
        }

        /// <summary>
        /// 拖拽时自动切换
        /// </summary>
        private void HandleDragAction(PointerEventData eventData)
        {
            DropCodeState current, parent;
            Raycast(eventData, out current, out parent);
            // A missing hit clears the target, and a first hit is taken as is; an existing target
            // is otherwise kept for SwitchDrop to replace.
            if (current == null || m_DropCodeState == null)
                m_DropCodeState = current;

            // Tells listeners whether releasing now would destroy the block, which is true when
            // there is no target.
            this.AddMessage("coding_can_destroy_cmd", m_DropCodeState == null);
            if (m_DropCodeState == null)
            {
                DestoryPaceHolder();
                return;
            }
            SwitchDrop(eventData, current, parent);

            // CreatePlaceHolder must run before CaleDropIndex, which moves m_Paceholder and needs
            // it to exist.
            CreatePlaceHolder(curExpression.curEditFunc.parentContent);
            CaleDropIndex(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (activeInHierarchy == false ||
                m_CurExpression == null ||
                m_NoticeScrollRect || !m_IsLongPressed)
            {
                base.OnPointerUp(eventData);
                return;
            }
            this.AddMessage("coding_active_des_mask", false);

            // A created block released by long press without moving is appended: the target is the
            // edited function's own DropCodeState and the index its last sibling index.
            if (isCreate && !m_Draged)
            {
                m_DropCodeState = curExpression.curEditFunc.GetComponent<DropCodeState>();
                m_DropIndex = m_DropCodeState.GetLastSiblingIndex();
            }

            // No target means the block was let go outside any list, so it is destroyed and
            // OnCmdDel runs.
            if (m_DropCodeState == null)
            {
                Destroy(m_CurExpression.gameObject);
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_DESTORY);
                OnCmdDel();
            }
            else
            {
                // When the pointer moved, this method does not call OnDrop; only the unmoved case
                // drops here.
                if (!m_Draged)
                {
                    m_DropCodeState.OnDrop(eventData);
                }

                m_CurExpression.transform.DOScale(new Vector3(1, 1, 1), 0.1f);
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_FINISHE);
            }

            // Hidden after every long-pressed release, whether the block was dropped or destroyed.
            DestoryPaceHolder();
            base.OnPointerUp(eventData);
        }

        //生成一个占位符
        public void CreatePlaceHolder(Transform parent)
        {
            if (m_Paceholder == null)
            {
                // Instantiated from the prefab path under the given parent only once; later calls
                // just reparent and reactivate it.
                m_Paceholder = TSingleton<RPrefab>.Singleton.Instantiate(PathUtils.CombinePath("Prefabs/UI", "Game/exe_placeholder"), parent);
            }
            if (m_Paceholder.transform.parent != parent)
            {
                m_Paceholder.transform.SetParent(parent);
            }
            m_Paceholder.gameObject.SetActive(true);
            // The placeholder takes the dragged block's width so the gap it leaves fits; its
            // height stays as in the prefab.
            if (curExpression != null)
            {
                RectTransform trans = m_Paceholder.GetComponent<RectTransform>();
                Vector2 size = trans.sizeDelta;
                size.x = curExpression.width;
                trans.sizeDelta = size;
            }
        }

        //获取当前区间的积木以及父容器
        private void Raycast(PointerEventData eventData, out DropCodeState curent, out DropCodeState parent)
        {
            curent = null;
            parent = null;
            if (eventData == null)
                return;

            GameObject go = eventData.pointerCurrentRaycast.gameObject;
            // Nothing is reported unless the pointer is over something inside some DropCodeState.
            if (go == null || go.GetComponentInParent<DropCodeState>() == null)
            {
                return;
            }

            // Every DropCodeState under the edited function in hierarchy order, including one on
            // curEditFunc itself.
            DropCodeState[] drops = curExpression.curEditFunc.GetComponentsInChildren<DropCodeState>();
            var canvas = WindowRoot.s_Current.canvas;
            Vector3 currentPos = curExpression.cachedTransform.position;
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, currentPos);//拿到当前物体的屏幕坐标
            // The probe takes x from the mouse but y from the dragged block's own screen position,
            // so bands are tested at the block's height; it is then mapped into curEditFunc's
            // local space.
            currentPos = Input.mousePosition;
            currentPos.y = screenPos.y;
            Vector2 currentLocalPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(curExpression.curEditFunc.rectTransform, currentPos, canvas.worldCamera, out currentLocalPos);
            // Walking backwards visits drops later in the hierarchy first; the first band holding
            // the probe becomes curent, the next becomes parent, and the loop stops there.
            for (int i = drops.Length - 1; i >= 0; i--)
            {
                Vector2 pos2d = curExpression.curEditFunc.cachedTransform.InverseTransformPoint(drops[i].cachedTransform.position);
                // A band runs from the drop's y down by its rect height, raised by HEIGHT_OFFSET
                // when there is no bottomSeamless; for example y -100 and height 200 give [-300,
                // -100), or [-292, -100) without one.
                float dropMaxY = pos2d.y - drops[i].rectTransform.rect.height;
                if (drops[i].bottomSeamless == null)
                {
                    dropMaxY += HEIGHT_OFFSET;
                }
                if (currentLocalPos.y < pos2d.y && currentLocalPos.y >= dropMaxY)
                {
                    if (curent == null)
                        curent = drops[i];
                    else
                    {
                        parent = drops[i];
                        if (parent != null)
                            break;
                    }
                }
            }
        }

        //切换
        private void SwitchDrop(PointerEventData eventData, DropCodeState current, DropCodeState parent)
        {
            // With no enclosing list there is nothing to choose between, so the hit list is the
            // target.
            if (parent == null)
            {
                m_DropCodeState = current;
                return;
            }
             
            // Adding the drag offset's y turns the pointer y into the block's own origin in parent
            // space, so the zones test the block rather than the grab point.
            Vector3 pos = ConvertEventPositonToLocalPosition(eventData, parent.transform);
            pos.y += m_DragOffset.y;
            Vector3 pos2d = parent.cachedTransform.InverseTransformPoint(current.cachedTransform.position);//得到的位置是该物体的下边中点
            
            //为了判断方便 减去当前块的高度
            float dropMaxY = pos2d.y - current.rectTransform.rect.height;
            // The bottom zone is larger (HALF_HEIGHT) when a seamless block follows current, and
            // HEIGHT_OFFSET otherwise.
            if (current.bottomSeamless != null)
            {
                dropMaxY += HALF_HEIGHT;
            }
            else
            {
                dropMaxY += HEIGHT_OFFSET;
            }

            //判断拖拽物体所处区域
            if (pos.y >= pos2d.y - HALF_HEIGHT)
            {
                // In the top zone the block stays in current only if it has a topSeamless;
                // otherwise the enclosing list takes it.
                if (current.topSeamless != null)
                {
                    m_DropCodeState = current;
                }
                else
                {
                    m_DropCodeState = parent;
                }
            }
            else if (pos.y < dropMaxY)
            {
                // In the bottom zone a seamless block below takes the drop, else the enclosing
                // list.
                if (current.bottomSeamless != null)
                {
                    m_DropCodeState = current.bottomSeamless;
                }
                else
                {
                    m_DropCodeState = parent;
                }
            }
            else
            {
                m_DropCodeState = current;
            }
        }

        //计算插入下标
        private void CaleDropIndex(PointerEventData eventData)
        {
            //记录当前物体下边中点坐标
            Vector3 pos = ConvertEventPositonToLocalPosition(eventData, m_DropCodeState.cachedTransform);
            // Same offset correction as SwitchDrop, so the index follows the block's position
            // inside the target.
            pos.y += m_DragOffset.y;
            // Default is appending after the last child, kept when no child's threshold is passed.
            m_DropIndex = m_DropCodeState.GetLastSiblingIndex();
            m_Paceholder.transform.position = m_DropCodeState.GetLastChildPos();
            for (int i = 0; i < m_DropCodeState.cachedTransform.childCount; ++i)
            {
                RectTransform child = m_DropCodeState.cachedTransform.GetChild(i) as RectTransform;
                // The block goes before a child once its y is above that child's y minus
                // HALF_HEIGHT.
                float cy = child.localPosition.y - HALF_HEIGHT;
                LayoutElement ignoreLayout = child.GetComponent<LayoutElement>();
                // Children with LayoutElement.ignoreLayout set are outside the list order and are
                // skipped.
                if (ignoreLayout == null || !ignoreLayout.ignoreLayout)
                {
                    if (pos.y > cy)
                    {
                        m_DropIndex = child.GetSiblingIndex();
                        m_Paceholder.transform.position = m_DropCodeState.GetChildPos(child);
                        break;
                    }
                    // At the last child with no threshold passed, the block is appended.
                    if (i == m_DropCodeState.cachedTransform.childCount - 1)
                    {
                        m_DropIndex = m_DropCodeState.GetLastSiblingIndex();
                        m_Paceholder.transform.position = m_DropCodeState.GetLastChildPos();
                        break;
                    }
                    // Otherwise the child GetNextChild returns is tested; if there is none the
                    // default stays. Example: children at -10, -70, -130 and the block at -80,
                    // with GetNextChild returning the second child: -80 is not above -39 but is
                    // above -99, so the second child's index is used.
                    RectTransform next = m_DropCodeState.GetNextChild(i) as RectTransform;
                    if (next == null)
                        break;
                    float cy1 = next.localPosition.y - HALF_HEIGHT;
                    if (pos.y > cy1)
                    {
                        m_DropIndex = next.GetSiblingIndex();
                        m_Paceholder.transform.position = m_DropCodeState.GetChildPos(next);
                        break;
                    }
                }
            }
        }

        //销毁
        private void DestoryPaceHolder()
        {
            if (m_Paceholder != null)
            {
                m_Paceholder.gameObject.SetActive(false);
            }
        }
    }
}
