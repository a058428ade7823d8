using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client.UI
{
    /// <summary>
    /// A window opened by UIManager from its prefab path. Showing puts it on top of the window
    /// stack, hiding takes it off, so ToBack and Esc lead to the window below.
    /// </summary>
    public class WWindow : WPanel
    {
        /// <summary>
        /// When set, a click on the window's own background goes back.
        /// </summary>
        [SerializeField]
        protected bool m_ClickToBack = false;

        /// <summary>
        /// Called with the window the next time it hides, then cleared.
        /// </summary>
        public Action<WWindow> OnHideAction;

        public new RectTransform cachedTransform
        {
            get { return base.cachedTransform as RectTransform; }
        }

        /// <summary>
        /// Clicks that no child takes reach OnPointerClick through the window's own object.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ListenerEvent(cachedGameObject, EventTriggerType.PointerClick, OnPointerClick);
        }

        public override void Show()
        {
            TSingleton<UIManager>.Singleton.OnWindowShow(this);
            base.Show();
        }

        protected override void OnHide()
        {
            TSingleton<UIManager>.Singleton.OnWindowHide(this);
            base.OnHide();
            Action<WWindow> onHide = OnHideAction;
            OnHideAction = null;
            if (onHide != null)
            {
                onHide(this);
            }
        }

        /// <summary>
        /// Closes the window; the one below it is on top again.
        /// </summary>
        public virtual void ToBack()
        {
            Hide();
        }

        /// <summary>
        /// Esc on the top window goes back. An override that returns false leaves the window as
        /// it is, or handles Esc itself.
        /// </summary>
        public virtual bool OnEscPress()
        {
            ToBack();
            return true;
        }

        public virtual void OnPointerClick(BaseEventData eventData)
        {
            PointerEventData pointerData = eventData as PointerEventData;
            if (m_ClickToBack && pointerData != null && pointerData.pointerEnter == cachedGameObject)
            {
                ToBack();
            }
        }
    }
}
