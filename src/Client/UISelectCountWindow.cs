/*
 * Shows a popup of buttons numbered one to six for a number parameter and stores the picked value
 * in it before closing. The command type is passed to GetParamNumbers, but every type gets the
 * same list.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectCountWindow : UISelectBaseWindow<IParamNumber>
    {

        public static int[] paramNumGroup1 = new int[] { 1, 2, 3, 4, 5, 6 };

        private int[] GetParamNumbers(CmdType cmdType)
        {
            return paramNumGroup1;
        }

        protected override void ShowParam()
        {
            int[] paramNumbers = GetParamNumbers(m_CurParam.cmdType);
            for (var i = 0; i < paramNumbers.Length; i++)
            {
                GameObject item = GameObject.Instantiate(prefab, this.popFrameControl.transform);
                // Names use the 1-based position, so the third clone ends in _3.
                item.name = item.name.Replace("(Clone)", "_" + (i + 1));
                m_Childs.Add(item);
                UIButtonExtension button = item.GetComponent<UIButtonExtension>();
                if (button == null)
                {
                    continue;
                }
                int param = paramNumbers[i];
                var text = item.GetComponentInChildren<Text>();
                var image = item.GetComponent<Image>();
                if (text != null)
                {
                    text.text = param.ToString();
                }

                // The entry equal to the current value is drawn in the command's colour with white
                // text; the rest stay white with pale text.
                if (m_CurParam.number.val.val == param)
                {
                    image.color = ColorForCmd(m_CurParam.cmdType);
                    text.color = Color.white;
                }
                else
                {
                    image.color = Color.white;
                    text.color = new Color(0.7294118f, 0.7882353f, 0.9098039f);
                }

                // Copied to a local so each listener writes to the parameter that was open when
                // the items were built.
                var _param = m_CurParam;
                button.onClick.AddListener(() =>
                {
                    _param.number.val = new Client.Game.Code.IntVal(param);
                    ToBack();
                });
            }
            popFrameControl.targetRect = m_CurParam.number.GetCountButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
