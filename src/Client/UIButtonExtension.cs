/*
 * A Button that also raises onDown and onUp with the pointer data on press and release, besides
 * its click, and holds the click sound type; WObject.AddUIClickListener adds it to Images and
 * Texts so they can take clicks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// A button that also reports press and release, and carries the sound of its click.
    /// </summary>
    public class UIButtonExtension : Button
    {
        /// <summary>
        /// A concrete Serializable subclass lets Unity store this event and show it in the
        /// Inspector, which it does not do for a generic UnityEvent type.
        /// </summary>
        [Serializable]
        public class ButtonPointerEvent : UnityEvent<PointerEventData> { }

        /// <summary>
        /// The sound of a click.
        /// </summary>
        public AUDIO_TYPE clickAuidoType = AUDIO_TYPE.COMMOM_CLICK;

        [SerializeField]
        private ButtonPointerEvent m_OnDown = new ButtonPointerEvent();

        [SerializeField]
        private ButtonPointerEvent m_OnUp = new ButtonPointerEvent();

        public ButtonPointerEvent onDown
        {
            get { return m_OnDown; }
            set { m_OnDown = value; }
        }

        public ButtonPointerEvent onUp
        {
            get { return m_OnUp; }
            set { m_OnUp = value; }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // The base call runs first, and the press is reported only while the button is active
            // and interactable, so a disabled button raises neither onDown nor onUp.
            if (IsActive() && IsInteractable())
            {
                m_OnDown.Invoke(eventData);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (IsActive() && IsInteractable())
            {
                m_OnUp.Invoke(eventData);
            }
        }
    }
}
