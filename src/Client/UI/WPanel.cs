using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// A part of the UI that is shown with a param and hidden again. Show shows the object (after
    /// Init, if it has not woken yet) and calls OnShow; Hide calls OnHide, whose base hides the
    /// object.
    /// </summary>
    public class WPanel : WObject
    {
        /// <summary>
        /// The param of the last Show(object); Show() keeps it.
        /// </summary>
        protected object m_Param_;

        /// <summary>
        /// How long a shown item stays, in seconds (the Toast's life time).
        /// </summary>
        [SerializeField]
        protected float m_MaxShowTimeTweenerTime_ = 2f;

        private bool m_HideForPosition;
        private Vector3 m_ShowPosition;

        /// <summary>
        /// Far outside any screen, where a panel hidden by position waits.
        /// </summary>
        private static readonly Vector3 s_HidePosition = new Vector3(100000f, 100000f, 0f);

        public virtual void Show(object param)
        {
            m_Param_ = param;
            Show();
        }

        public override void Show()
        {
            if (!IsStart())
            {
                Init();
            }
            Display(true);
            TweenStartShow();
        }

        public override void Hide()
        {
            OnHide();
        }

        /// <summary>
        /// Starts the show; the panel is shown at once, so OnShow follows straight away.
        /// </summary>
        protected virtual void TweenStartShow()
        {
            OnShow();
        }

        protected virtual void OnShow()
        {
        }

        /// <summary>
        /// The end of a hide: the object is hidden. An override that skips the base call keeps
        /// the panel on screen.
        /// </summary>
        protected virtual void OnHide()
        {
            Display(false);
        }

        public void Display(bool display)
        {
            SetActive(display);
        }

        /// <summary>
        /// Hides the panel by moving it off screen while it stays active (its coroutines go on);
        /// true puts it back where it was.
        /// </summary>
        public void SetActiveForPosition(bool active)
        {
            if (!active && !m_HideForPosition)
            {
                m_ShowPosition = cachedTransform.localPosition;
                cachedTransform.localPosition = s_HidePosition;
            }
            else if (active && m_HideForPosition)
            {
                cachedTransform.localPosition = m_ShowPosition;
            }
            m_HideForPosition = !active;
        }
    }
}
