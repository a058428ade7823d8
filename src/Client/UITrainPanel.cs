using Client.Framework;
using Client.UI;

namespace Client
{
    /// <summary>
    /// Free-style programming (Prefabs/UI/Main/UITrainPanel), opened where the H5 IDE is not
    /// used: it asks for the free creation page on Show and opens it with the player's token.
    /// </summary>
    public class UITrainPanel : WWindow
    {
        private string m_FreeCreationUrl;

        public override void Show()
        {
            base.Show();
            GetFreeCreateUrlReq req = new GetFreeCreateUrlReq();
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess || req.receiver.data == null)
                {
                    return;
                }
                m_FreeCreationUrl = req.receiver.data.freeCreationUrl;
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Does nothing until the page address has arrived.
        /// </summary>
        public void OnStartClick()
        {
            if (string.IsNullOrEmpty(m_FreeCreationUrl))
            {
                return;
            }
            PlayerSetting playerSetting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            WebUrlParam param = new WebUrlParam()
            {
                m_params = new string[] { m_FreeCreationUrl, "token", playerSetting.playerData.UserToken },
                isProtrait = false,
                isNeedNav = false
            };
            OpenH5Page(param);
        }

        public void OnCloseClick()
        {
            ToBack();
        }
    }
}
