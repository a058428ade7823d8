/*
 * Offers four direction values as labelled buttons for a direction parameter, marks the current
 * direction, and writes the clicked one into the parameter's direct field before closing. Labels
 * come from the CONDITION_DIRECT texts through GetIconText, which is public and static and needs
 * no window instance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectDirectWindow : UISelectBaseWindow<IParamDirect>
    {

        /// <summary>
        /// The array order is the button order; each value is matched against a ToolDirection
        /// member.
        /// </summary>
        public static int[] paramNumGroup1 = new int[] { 1,3,4,2 };

        private int[] GetParamNumbers(IParamDirect cmdType)
        {
            return paramNumGroup1;
        }
        public static string GetIconText(IParamDirect cmd, int param)
        {

            if (param == (int)ToolDirection.Up)
            {
                return TextConfig.GetString(TEXT_TYPE.CONDITION_DIRECT_UP);
            }
            else if (param == (int)ToolDirection.Down)
            {
                return TextConfig.GetString(TEXT_TYPE.CONDITION_DIRECT_DOWN);
            }
            else if (param == (int)ToolDirection.Left)
            {
                return TextConfig.GetString(TEXT_TYPE.CONDITION_DIRECT_LEFT);
            }
            else if (param == (int)ToolDirection.Right)
            {
                return TextConfig.GetString(TEXT_TYPE.CONDITION_DIRECT_RIGHT);
            }
            else
            {
                // A value outside the four directions gets an empty label.
                return "";
            }

        }
        protected override void ShowParam()
        {
            int[] paramNumbers = GetParamNumbers(m_CurParam);
            for (var i = 0; i < paramNumbers.Length; i++)
            {
                GameObject item = GameObject.Instantiate(prefab, this.popFrameControl.transform);
                UIButtonExtension button = item.GetComponent<UIButtonExtension>();
                m_Childs.Add(item);
                if (button == null)
                {
                    continue;
                }
                int param = paramNumbers[i];
                var text = item.GetComponentInChildren<Text>();
                var image = item.GetComponent<Image>();
                if (text != null)
                {
                    // This digit is replaced by the direction label a few lines later.
                    text.text = param.ToString();
                }

                // The selected entry is found by comparing with the parameter's direct field.
                if (m_CurParam.direct == param)
                {
                    image.color = ColorForCmd(m_CurParam.cmdType);
                    text.color = Color.white;
                }
                else
                {
                    image.color = Color.white;
                    text.color = new Color(0.7294118f, 0.7882353f, 0.9098039f);
                }
                text.text = GetIconText(m_CurParam, param);
                var paramOperator = m_CurParam;
                button.onClick.AddListener(() =>
                {
                    // Clicking stores the raw int in direct and closes the window.
                    paramOperator.direct = param;
                    ToBack();
                });
                // Clone names end in the label text, so an entry with an empty label ends in a
                // bare underscore.
                item.name = item.name.Replace("(Clone)", "_" + text.text);
            }
            // The frame is anchored to the parameter's direction button after all items exist.
            popFrameControl.targetRect = m_CurParam.GetDirectButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
