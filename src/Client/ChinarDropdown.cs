using System;
using UnityEngine.UI;

namespace Chinar
{
    /// <summary>
    /// A Dropdown that reports opening and closing its list through OnShow (true when opened,
    /// false when closed), so the window can turn its arrow and make room.
    /// </summary>
    public class ChinarDropdown : Dropdown
    {
        public event Action<bool> OnShow;

        private bool m_IsShow;

        /// <summary>
        /// The list opens on a click and closes on a choice or a click outside, so the state is
        /// compared once a frame.
        /// </summary>
        private void LateUpdate()
        {
            if (m_IsShow != IsExpanded)
            {
                m_IsShow = IsExpanded;
                if (OnShow != null)
                {
                    OnShow(m_IsShow);
                }
            }
        }
    }
}
