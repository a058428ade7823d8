/*
 * Dialog button types, dialog and request callback delegates, and message status constants.
 */
namespace Client.Framework
{
    /// <summary>
    /// The values 1, 2 and 4 are distinct bits, so they can be combined, e.g. CONFIRM | CANCEL = 3.
    /// </summary>
    public enum DIALOG_BOTTON_TYPE
    {
        CONFIRM = 1,
        CANCEL = 2,
        CLOSE = 4
    }

    public delegate void DialogBoxCallback(DIALOG_BOTTON_TYPE buttonType, params object[] param);

    public struct MessageStatus
    {
        public const int SUCCESS = 99999;
        public const int ERROR = -1;
    }

    public delegate void RequestCallback(NHSender message);
}
