/*
 * A button-like child of a draggable item: it forwards pointer-down, drag and pointer-up events to
 * the DragObject found on itself or a parent. It also scales itself up while pressed and raises
 * onClick with a click sound only for a left click during which no drag happened. The pressed
 * scale is the scale read in Start times scaleRate; it is restored when the pointer leaves or is
 * released, and reapplied when the pointer comes back while still pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Client.UI;

namespace Client
{
    public class DragItemButton : WObject, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private DragObject m_DragItem;

        private bool m_Draged;

        /// <summary>
        /// Lets other code cancel the click of the press in progress; OnPointerDown clears it on
        /// every new press.
        /// </summary>
        private bool m_DisableCurrentClick;

        /// <summary>
        /// Multiplier on the resting scale while pressed; 1.2 turns scale 1 into 1.2.
        /// </summary>
        public float scaleRate = 1.2f;
        Vector3 from = Vector3.one;
        public DragObject dragItem
        {
            get
            {
                // Looked up lazily and cached; while no DragObject is found the lookup repeats on
                // each access and all forwarding is skipped.
                if (m_DragItem == null)
                    m_DragItem = GetComponentInParent<DragObject>();
                return m_DragItem;
            }
        }

        public bool disableCurrentClick
        {
            get { return m_DisableCurrentClick; }
            set { m_DisableCurrentClick = value; }
        }

        void Start()
        {
            // Resting scale, read once; later changes to localScale are not picked up.
            from = cachedGameObject.transform.localScale;
        }

        [FormerlySerializedAs("onClick")]
        [SerializeField]
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        void DoClick()
        {
            SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.COMMOM_CLICK);
        }

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

#region 鼠标事件

        public void OnPointerDown(PointerEventData eventData)
        {
            if (cachedGameObject != null)
            {
                cachedGameObject.transform.DOScale(from * scaleRate, 0.1f);
            }

            m_DisableCurrentClick = false;
            m_Draged = false;
            if (dragItem != null)
            {
                dragItem.OnPointerDown(eventData);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (dragItem != null)
            {
                dragItem.OnBeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragItem != null)
            {
                dragItem.OnDrag(eventData);
            }

            // Set after forwarding, so any drag during this press suppresses the click.
            m_Draged = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (dragItem != null)
            {
                dragItem.OnEndDrag(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Scale is restored only if this object received the press.
            if (eventData.pointerPress == this.cachedGameObject)
            {
                cachedGameObject.transform.DOScale(from, 0.1f);
            }

            if (dragItem != null)
            {
                dragItem.OnPointerUp(eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // A click fires only when no drag happened since pointer down and nothing disabled it
            // for this press.
            if (!m_DisableCurrentClick && !m_Draged)
            {
                onClick.Invoke();
                //调用按钮音效播放
                DoClick();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (eventData.pointerPress == this.cachedGameObject)
            {
                // Shrinks back when the pointer leaves while pressed; OnPointerEnter scales up
                // again if it returns before release.
                if (eventData.pointerCurrentRaycast.gameObject != this.cachedGameObject)
                {
                    cachedGameObject.transform.DOScale(from, 0.1f);
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (eventData.pointerPress == this.cachedGameObject)
            {
                if (eventData.pointerCurrentRaycast.gameObject == this.cachedGameObject)
                {
                    cachedGameObject.transform.DOScale(from * scaleRate, 0.1f);
                }
            }
        }
#endregion

    }
}
