/*
 * Offers two operator values as buttons for an operator parameter and writes the chosen
 * OperatorType back before closing. Labels depend on the command: a UISentenceChgVar gets the
 * OPERATOR_..._EQ texts, any other command the plain operator texts.
 */
using System;
using Client.Game.Code;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectOperatorWindow : UISelectBaseWindow<IParamOperator>
    {

        /// <summary>
        /// These ints are cast to OperatorType on click; GetIconText labels only Add and Subtract,
        /// so any other value would show an empty label.
        /// </summary>
        public static int[] paramNumGroup1 = new int[] { 1, 2 };

        private int[] GetParamNumbers(IParamOperator cmdType)
        {
            return paramNumGroup1;
        }
        public static string GetIconText(IParamOperator cmd, int param)
        {
           // Both branches fall through to the empty string for values other than Add and
           // Subtract.
           if(cmd is UISentenceChgVar)
            {
                if (param == (int)OperatorType.Add)
                {
                    return TextConfig.GetString(TEXT_TYPE.OPERATOR_ADD_EQ);
                }
                else if (param == (int)OperatorType.Subtract)
                {
                    return TextConfig.GetString(TEXT_TYPE.OPERATOR_SUB_EQ);
                }
            }
            else
            {
                if (param == (int)OperatorType.Add)
                {
                    return TextConfig.GetString(TEXT_TYPE.OPERATOR_ADD);
                }
                else if (param == (int)OperatorType.Subtract)
                {
                    return TextConfig.GetString(TEXT_TYPE.OPERATOR_SUB);
                }
            }
           
            // Reached for any param that is neither Add nor Subtract, whichever branch ran.
            return "";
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
                    // This digit is replaced by the operator label below.
                    text.text = param.ToString();
                }

                // The enum is compared as an int because the offered values are raw numbers.
                if ((int)m_CurParam.operatorType == param)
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
                    // The clicked int is cast back to OperatorType and stored before the window
                    // closes.
                    paramOperator.operatorType = (OperatorType)param;
                    ToBack();
                });
                // Clone names end in the operator label.
                item.name = item.name.Replace("(Clone)", "_" + text.text);
            }
            // The frame is anchored to the parameter's operator button once all items exist.
            popFrameControl.targetRect = m_CurParam.GetOperatorButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
