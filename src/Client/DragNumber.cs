/*
 * Long-press drag for an integer value expression, following the same pattern as the condition
 * drag but targeting DropNumber slots. Once long-pressed, the value sits in its free layer,
 * follows the pointer, and the DropNumber beneath it is marked selected; an earlier drag is
 * forwarded to the scroll rect. A long-pressed release destroys the value when no slot was found,
 * and otherwise calls the slot's OnDrop when the pointer did not move or left every DropNumber.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Client;
using DG.Tweening;

namespace Client
{
    public class DragNumber : DragObject
    {
        private DropNumber m_DropNumber;

        /// <summary>
        /// Typed view over the base property; the getter yields null when the expression is not a
        /// UIIntVal.
        /// </summary>
        public new UIIntVal curExpression
        {
            set { base.curExpression = value; }
            get { return m_CurExpression as UIIntVal; }
        }

        public DropNumber dropNumber
        {
            get { return m_DropNumber; }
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
            if(curExpression == null)
            {
                curExpression = transform.GetComponent<UIIntVal>();
            }
            if (!isCreate)
            {
                // Keeps the grabbed point under the pointer by storing the negated pointer
                // position inside the value; created values keep the offset already set.
                m_DragOffset = -ConvertEventPositonToLocalPosition(eventData, curExpression.rectTransform);
            }
            // With raycasts off, GetDropComponet in HandleDragAction finds the slot under the
            // value rather than the value itself.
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
                if(curExpression == null)
                    return;

                curExpression.transform.localPosition = ConvertEventPositonToLocalPosition(eventData, curExpression.freeTrans) + m_DragOffset;
                HandleDragAction(eventData);
            }
            else if (m_ScrollRect != null)
            {
                m_IsStartLongPress = false;
                m_NoticeScrollRect = true;
                m_ScrollRect.OnDrag(eventData);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // Scroll gestures, presses that never reached the long press, and a missing expression
            // skip the drop logic.
            if (activeInHierarchy == false ||
                curExpression == null ||
                m_NoticeScrollRect || !m_IsLongPressed)
            {
                base.OnPointerUp(eventData);
                return;
            }
            bool destory = false;
            if (m_DropNumber == null)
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
                // Falls back to OnDrop on the last selected slot when the pointer never moved or
                // Raycasted finds no DropNumber at release.
                if (!m_Draged || !this.Raycasted<DropNumber>(eventData))
                {
                    m_DropNumber.OnDrop(eventData);
                }

                curExpression.transform.DOScale(new Vector3(1, 1, 1), 0.1f);

                SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.CMD_FINISHE);    
            }
            
            base.OnPointerUp(eventData);
        }

        public void HandleDragAction(PointerEventData eventData)
        {
            // Unselects the old slot first so only the newest one found stays highlighted.
            if (m_DropNumber != null)
            {
                m_DropNumber.selected = false;
            }
            // A null result means a release now would destroy the value.
            m_DropNumber = this.GetDropComponet<DropNumber, IDropNumber>(eventData);
            if (m_DropNumber == null)
            {
                m_DropNumber = null;
                return;
            }
            if (m_DropNumber != null)
            {
                m_DropNumber.selected = true;
            }
        }
    }
}
