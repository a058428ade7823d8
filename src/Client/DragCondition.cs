/*
 * Long-press drag for a condition expression: it lifts the expression into its free layer, moves
 * it with the pointer, and highlights the DropCondition under it as it moves. A drag that starts
 * before the long press fires scrolls the scroll rect instead. On a long-pressed release the
 * expression is destroyed when no DropCondition was found; otherwise it is handed to that target's
 * OnDrop when the pointer never moved or is no longer over a DropCondition.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Client;
using DG.Tweening;

namespace Client
{
    public class DragCondition : DragObject
    {
        private DropCondition m_DropCondition;

        /// <summary>
        /// Typed view over the base property; the getter yields null when the expression is not a
        /// UICondition.
        /// </summary>
        public new UICondition curExpression
        {
            set { base.curExpression = value; }
            get { return m_CurExpression as UICondition; }
        }

        public DropCondition dropCondition
        {
            get { return m_DropCondition; }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            m_Draged = false;
            m_NoticeScrollRect = false;
        }

        protected override void OnLongPress(PointerEventData eventData)
        {
            base.OnLongPress(eventData);
            if (curExpression == null)
            {
                curExpression = transform.GetComponent<UICondition>();
            }
            if (!isCreate)
            {
                // Negated pointer position inside the expression, so the grabbed point stays under
                // the pointer; a created expression keeps whatever offset is already set.
                m_DragOffset = -ConvertEventPositonToLocalPosition(eventData, curExpression.rectTransform);
            }
            // Disabling raycasts lets the lookup in HandleDragAction see the target beneath the
            // dragged expression.
            curExpression.GetComponent<CanvasGroup>().blocksRaycasts = false;
            curExpression.cachedTransform.SetParent(curExpression.freeTrans, false);
            curExpression.transform.localPosition = ConvertEventPositonToLocalPosition(eventData, curExpression.freeTrans) + m_DragOffset;
            if (!isCreate)
            {
                curExpression.cachedTransform.DOScale(new Vector3(1.05f, 1.05f, 1), 0.1f);
            }
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_FINISHE);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            m_Draged = true;
            if (m_IsLongPressed)
            {
                m_NoticeScrollRect = false;
                curExpression.transform.localPosition = ConvertEventPositonToLocalPosition(eventData, curExpression.freeTrans) + m_DragOffset;
                HandleDragAction(eventData);
            }
            else if(m_ScrollRect != null)
            {
                m_IsStartLongPress = false;
                m_NoticeScrollRect = true;
                m_ScrollRect.OnDrag(eventData);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Releases that were scrolls, were never long-pressed or have no expression go only to
            // the base handler.
            if(activeInHierarchy == false ||
                curExpression == null || 
                m_NoticeScrollRect || !m_IsLongPressed)
            {
                base.OnPointerUp(eventData);
                return;
            }
            bool destory = false;
            if (m_DropCondition == null)
            {
                destory = true;
            }
            if (destory)
            {
                Destroy(curExpression.cachedGameObject);
                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_DESTORY);
                OnCmdDel();
            }
            else
            {
                // OnDrop is called here when the pointer never moved, or when Raycasted finds no
                // DropCondition under it at release, so the last highlighted target still receives
                // the expression.
                if (!m_Draged || !this.Raycasted<DropCondition>(eventData))
                {
                    m_DropCondition.OnDrop(eventData);
                }

                curExpression.transform.DOScale(new Vector3(1, 1, 1), 0.1f);

                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_FINISHE);
            }    
            base.OnPointerUp(eventData);
        }

        public void HandleDragAction(PointerEventData eventData)
        {
            // The previous target's highlight is cleared before looking again, so this drag leaves
            // at most one DropCondition selected.
            if (m_DropCondition != null)
            {
                m_DropCondition.selected = false;
            }
            // A null result leaves no target, which makes a release destroy the expression.
            m_DropCondition = this.GetDropComponet<DropCondition, IDropCondition>(eventData);
            if (m_DropCondition == null)
            {
                m_DropCondition = null;
                return;
            }
            if (m_DropCondition != null)
            {
                m_DropCondition.selected = true;
            }
        }
    }
}
