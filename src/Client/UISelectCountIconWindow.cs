/*
 * Builds a popup of choice buttons for a number parameter, showing each value as a direction label
 * and a rotated arrow icon instead of a digit. A UIBehaviorFace command is offered four direction
 * values and one sprite; any other command is offered -1 and 1 and drawn with the turn sprite.
 * ShowParam clones the prefab once per value, highlights the one equal to the current value, and
 * wires each button to write its value back into the parameter and close the window. Finally it
 * anchors the popup frame to the parameter's count button.
 */
using System;
using Client.Resource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectCountIconWindow : UISelectBaseWindow<IParamNumber>
    {

        /// <summary>
        /// Values offered to commands other than UIBehaviorFace; only their sign matters in
        /// GetIconRotate and GetIconText.
        /// </summary>
        public static int[] paramNumGroup1 = new int[] { -1, 1 };

        /// <summary>
        /// Values offered to UIBehaviorFace; they are compared with ToolDirection members, and
        /// their order is the button order.
        /// </summary>
        public static int[] paramNumGroup2 = new int[] {  1,3,4,2 };

        private int[] GetParamNumbers(IParamNumber cmdType)
        {
            if(cmdType is UIBehaviorFace)
            {
                return paramNumGroup2;
            }
            else
            {
                return paramNumGroup1;
            }
            
        }
        private string GetIconName(IParamNumber cmd)
        {
            if(cmd is UIBehaviorFace)
            {
                return "exe_param_direct";
            }
            else
            {
                return "exe_param_turn";
            }
        }
        public static Quaternion GetIconRotate(IParamNumber cmd,int param)
        {
            if (cmd is UIBehaviorFace)
            {
                // Up and Down are swapped before the angle is computed, so each gets the other's
                // rotation; Left and Right pass through unchanged.
                if(param==(int)ToolDirection.Up)
                {
                    param = (int)ToolDirection.Down;
                }
                else if(param==(int)ToolDirection.Down)
                {
                    param = (int)ToolDirection.Up;
                }
                // Each step of the value turns the icon 90 degrees about Z; a value of 3, for
                // example, gives 270.
                var angle = param * 90 % 360;
                return Quaternion.Euler(0f, 0f, angle);
            }
            else
            {
                // Turn icons are mirrored by a 180-degree Y rotation for non-negative values, so
                // -1 keeps the sprite as drawn and 1 flips it.
                var angle = param < 0 ? 0 : 180;
                return Quaternion.Euler(0, angle, 0);
            }
        }
        private string GetIconText(IParamNumber cmd, int param)
        {
            if (cmd is UIBehaviorFace)
            {
                if (param == (int)ToolDirection.Up)
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_UP);
                }
                else if (param == (int)ToolDirection.Down)
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_DOWN);
                }
                else if (param == (int)ToolDirection.Left)
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_LEFT);
                }
                else if (param == (int)ToolDirection.Right)
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_RIGHT);
                }
                else
                {
                    // A value matching no ToolDirection gets an empty label.
                    return string.Empty;
                }
            }
            else
            {
                // Only the sign is tested: any negative value reads as left, zero or positive as
                // right.
                if (param < 0)
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_LEFT);
                }
                else
                {
                    return TextConfig.GetString(TEXT_TYPE.DIRECT_RIGHT);
                }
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
                // Clones without a button are still added to m_Childs but get no label, colour,
                // icon or listener.
                if (button == null)
                {
                    continue;
                }
                int param = paramNumbers[i];
                var text = item.GetComponentInChildren<Text>();
                var image = item.GetComponent<Image>();
                if (text != null)
                {
                    // This digit is replaced by the direction label further down.
                    text.text = param.ToString();
                }

                // The entry equal to the parameter's current value gets the command's colour and
                // white text; the others get a white background and pale blue-grey text.
                if (m_CurParam.number.val.val == param)
                {
                    image.color = ColorForCmd(m_CurParam.cmdType);
                    text.color = Color.white;
                }
                else
                {
                    image.color = Color.white;
                    text.color = new Color(0.7294118f,0.7882353f,0.9098039f);
                }
                text.text = GetIconText(m_CurParam, param);
                var iconName = GetIconName(m_CurParam);
                Image iconImg = item.transform.Find("Icon").GetComponent<Image>();
                Sprite comp = RTexture.Singleton.LoadSprite( PathUtils.CombinePath("Prefabs/Textures/" , iconName));
                iconImg.sprite = comp;
                // The icon takes the same tint as the text, so the selected entry is marked as a
                // whole.
                iconImg.color = text.color;
                iconImg.transform.localRotation = GetIconRotate(m_CurParam, param);

                // The listener captures this local and the per-iteration param, so each button
                // writes its own value to the parameter open when the items were built.
                var cmdParam = m_CurParam;
                button.onClick.AddListener(() =>
                {
                    cmdParam.number.val = new Client.Game.Code.IntVal(param);
                    ToBack();
                });
                // The clone name takes the label as suffix, which is empty for an unmatched value.
                item.name = item.name.Replace("(Clone)", "_" + text.text);
            }
            // Set after the loop, once every item is a child of the frame.
            popFrameControl.targetRect = m_CurParam.number.GetCountButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
