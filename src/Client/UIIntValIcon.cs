/*
 * A count value that also shows a rotated "Icon" image whose angle reflects the value. Clicking
 * opens the icon-count window instead of the plain count window. The base setter still updates the
 * text first.
 */
using Client.Game.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIIntValIcon : UIIntVal
    {
        Image m_ParamIcon;
        protected Image paramIcon
        {
            get
            {
                if (m_ParamIcon == null)
                {
                    Transform icon = cachedTransform.Find("Icon");
                    if (icon != null)
                    {
                        m_ParamIcon = icon.GetComponent<Image>();
                    }
                }
                return m_ParamIcon;
            }
            set { m_ParamIcon = value; }
        }

        public override IntVal val
        {
            get
            {
                return base.val;
            }
            set
            {
                base.val = value;
                if (paramIcon != null)
                {
                    // The rotation is derived from the parameter definition and the value's
                    // integer.
                    paramIcon.transform.localRotation = UISelectCountIconWindow.GetIconRotate(m_ParamNumber , value.val);
                }
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            DragItemButton button = GetComponent<DragItemButton>();
            if (button != null)
            {
                // The base OnAwake has already added the plain count-window listener. It is
                // removed here, so the click opens only the icon window; calling base.OnAwake
                // later would leave both.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    UI.UIManager.ShowWindow("Prefabs/UI/Game/UISelectCountIconWindow" , m_ParamNumber);
                });
            }
        }

        public override RectTransform GetCountButtonRect()
        {
            // Without an icon, the base falls back to the text's rect.
            if (this.paramIcon == null)
            {
                return base.GetCountButtonRect();
            }
            return paramIcon.transform as RectTransform;
        }
    }
}
