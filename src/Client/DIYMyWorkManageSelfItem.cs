/*
 * Button item that opens the free-creation web page in a WebUrlPanel window in landscape, passing
 * the user token read at click time.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
namespace Client
{
    public class DIYMyWorkManageSelfItem : WObject
    {
        public UIButtonExtension addBtn;
        protected override void Init()
        {
            base.Init();
            addBtn = transform.Find("addBtn").GetComponent<UIButtonExtension>();
            // Old listeners are removed first, so running Init again never stacks click handlers
            // on the button.
            addBtn.onClick.RemoveAllListeners();
            addBtn.onClick.AddListener(OnAddBtnClick);
        }
        void OnAddBtnClick()
        {
            PlayerSetting playerSetting = DataManager.Singleton.GetData<PlayerSetting>();
            WebUrlParam param = new WebUrlParam()
            {
                m_params = new string[] {GameData.DIYClassData.configData.freeCreationUrl,
                                "token",
                                playerSetting.playerData.UserToken },
                isProtrait = false
            };
            TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>("Prefabs/UI/Main/WebUrlPanel", param);
        }
    }
}
