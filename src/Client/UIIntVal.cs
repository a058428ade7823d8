/*
 * Shows an integer value expression in a child Text named "val", looked up once and cached. When
 * the object has a DragItemButton, a click opens the count-selection window with m_ParamNumber.
 * Setting val stores the expression and rewrites the text from its ToString. GetCountButtonRect
 * returns the text's rect.
 */
using Client.Game.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIIntVal : UIVariable
    {
        /// <summary>
        /// Passed to the selection window; set from outside through paramNumber.
        /// </summary>
        protected IParamNumber m_ParamNumber;
        Text m_VariableText;
        protected Text variableText
        {
            get
            {
                if (m_VariableText == null)
                {
                    // If there is no "val" child, the field stays null and the search runs again
                    // on each access.
                    Transform text = cachedTransform.Find("val");
                    if (text != null)
                    {
                        m_VariableText = text.GetComponent<Text>();
                    }
                }
                return m_VariableText;
            }
        }

        public virtual IntVal val
        {
            get { return (IntVal)m_Expression; }
            set
            {
                m_Expression = value;
                if (variableText != null)
                {
                    variableText.text = value.ToString();
                }
            }
        }

        public IParamNumber paramNumber
        {
            get { return m_ParamNumber; }
            set { m_ParamNumber = value; }
        }

        protected override void OnAwake()
        {
            DragItemButton button = GetComponent<DragItemButton>();
            if (button != null)
            {
                button.onClick.AddListener(() =>
                {
                    // The lambda reads m_ParamNumber when clicked, so a value assigned after Awake
                    // is still used.
                    UI.UIManager.ShowWindow("Prefabs/UI/Game/UISelectCountWindow",m_ParamNumber);
                });
            }
            base.OnAwake();
        }

        public virtual RectTransform GetCountButtonRect()
        {
            return variableText.transform as RectTransform;
        }
    }
}
