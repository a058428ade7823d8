/*
 * Displays a message passed as the show parameter, formatted by StringUtils.GetPerText, and closes
 * when the close button is clicked.
 */
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client {
    public class StarTipsPanel : WWindow {
        public Text text;
        public override void Show(object param) {
            base.Show(param);
            // A null parameter leaves the previous text in place, and a non-string parameter
            // reaches SetContent as null.
            if (param != null) {
                SetContent(param as string);
            }
        }

        public void SetContent(string message)
        {
            if (text != null)
            {
                text.text = StringUtils.GetPerText(message);
            }
        }
        public void OnCloseClick()
        {
            ToBack();
        }
    }
}
