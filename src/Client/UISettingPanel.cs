/*
 * Backs a settings window. On showing, it reads the stored player and game settings, mirrors the
 * music and sound flags onto paired on/off buttons and prints the user name. Each toggle handler
 * writes the flag back through SaveMAData, swaps its button pair and sets the matching volume
 * channel to 0 or 1, keeping the stored flag, the buttons and the audio in step. Other handlers
 * open the protocol window with a Setting origin, open the destroy panel, or sign out. Signing out
 * clears stored and cached player state and, from the Begin scene, loads the Login scene behind a
 * loading window.
 */
using System;
using System.Collections.Generic;
using Client;
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Client
{
    public class UISettingPanel : WWindow
    {
        /// <summary>
        /// Chooses which of the two stored flags SaveMAData and GetMAData touch. AUDIO goes with
        /// the effect volume and MUSIC with the background volume.
        /// </summary>
        public enum AMTYPE
        {
            AUDIO,
            MUSIC
        }

        [SerializeField] private GameObject musicOnBtn;

        [SerializeField] private GameObject musicOffBtn;

        [SerializeField] private GameObject audioOnBtn;

        [SerializeField] private GameObject audioOffBtn;

        /// <summary>
        /// Filled by ToolsFunctions.SetUserName, which is passed a limit argument of 6.
        /// </summary>
        [SerializeField] private Text currenName;
        public Text versionText;
        private PlayerSetting setting;
        private GameSetting gameSetting;

        protected override void Init()
        {
            base.Init();
            if (versionText != null)
            {
                versionText.text = ClientVersion.Singleton.GetViewVersion();
            }
        }

        /// <summary>
        /// Both settings objects are re-read on every Show, so the buttons reflect values stored
        /// since the last opening.
        /// </summary>
        public override void Show()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_LOAD);
            setting = TSingleton<DataManager>.Singleton.GetData<PlayerSetting>();
            gameSetting = TSingleton<DataManager>.Singleton.GetData<GameSetting>();

            // Each pair is set with opposite values, so only one button of a pair is active. When
            // GameSetting is missing, both channels read as on.
            ToolsFunctions.SetActive(musicOnBtn, GetMAData(AMTYPE.MUSIC));
            ToolsFunctions.SetActive(musicOffBtn, !GetMAData(AMTYPE.MUSIC));

            ToolsFunctions.SetActive(audioOnBtn, GetMAData(AMTYPE.AUDIO));
            ToolsFunctions.SetActive(audioOffBtn, !GetMAData(AMTYPE.AUDIO));

            if (setting != null)
            {
                ToolsFunctions.SetUserName(setting.playerData.UserName, currenName, 6);
            }

            base.Show();
        }

        public void OnMusicClick(bool turnOff)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_MUSIC_CLICK, turnOff);
            // turnOff is true when the player turns the channel off, so the stored flag is its
            // inverse: true stores 0, false stores 1.
            SaveMAData(AMTYPE.MUSIC, !turnOff);

            ToolsFunctions.SetActive(musicOnBtn, !turnOff);
            ToolsFunctions.SetActive(musicOffBtn, turnOff);

            SingletonMono<AudioManager>.Singleton.SetBackgroundVolume(turnOff == true ? 0 : 1);
        }


        /// <summary>
        /// Follows the same pattern as OnMusicClick for the effect channel: turnOff true stores 0,
        /// hides the on button, shows the off button and sets the effect volume to 0.
        /// </summary>
        public void OnAudioClick(bool turnOff)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_SOUND_CLICK, turnOff);
            SaveMAData(AMTYPE.AUDIO, !turnOff);

            ToolsFunctions.SetActive(audioOnBtn, !turnOff);
            ToolsFunctions.SetActive(audioOffBtn, turnOff);

            SingletonMono<AudioManager>.Singleton.SetEffectVolume(turnOff == true ? 0 : 1);
        }

        public void OnCallIphoneClick()
        {
            Platform.TelPhoneNumber("4000000000");
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_PHONE_CLICK);
        }

        public void OnPrivateClick()
        {
            UIUserProtocolPanel.ProtocolParam param = new UIUserProtocolPanel.ProtocolParam();
            param.fromType = UIUserProtocolPanel.FromType.Setting;
            param.protocolType = UIUserProtocolPanel.ProtocolType.Private;
            TSingleton<UIManager>.Singleton.ShowWindow<UIUserProtocolPanel>("Prefabs/UI/Login/UIUserProtocolWindow", param);
        }

        public void OnServiceClick()
        {
            UIUserProtocolPanel.ProtocolParam param = new UIUserProtocolPanel.ProtocolParam();
            param.fromType = UIUserProtocolPanel.FromType.Setting;
            param.protocolType = UIUserProtocolPanel.ProtocolType.Service;
            TSingleton<UIManager>.Singleton.ShowWindow<UIUserProtocolPanel>("Prefabs/UI/Login/UIUserProtocolWindow", param);
        }

        /// <summary>
        /// Stored player settings are cleared and saved first. Then the sign-off is recorded, and
        /// cached map levels and global data are cleared before the window goes back.
        /// </summary>
        public void OnLogoutClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_SETTING_QUIT_CLICK);

            if (setting != null)
            {
                setting.Clear();
                TSingleton<DataManager>.Singleton.SaveData<PlayerSetting>();
            }
            DataRecord.ProfileSignOff();
            if (GameData.mapData != null && GameData.mapData.cacheMapLevelList != null)
            {
                GameData.mapData.cacheMapLevelList.Clear();
            }

            Global.Clear();
            TSingleton<WeiXinUtl>.Singleton.WXCancelAuthorize();
            
            // A message with value 1 is posted before the window goes back.
            this.AddMessage("gorgotmm_finished", 1);
            ToBack();
            TSingleton<CommonNetRequest>.Singleton.IsInitRemind = false;//将推荐作业弹框的开关
            TSingleton<CommonNetRequest>.Singleton.IsInitConfShow = false;
            // Setting this preference to 0 undoes the 1 that Agree in UIUserProtocolPanel stores.
            TSingleton<PlayerPrefsSystem>.Singleton.SetInt("protoceToggle", 0, true);
            //添加退出登录的逻辑
            if (TSingleton<Scene>.Singleton.SceneName.Equals(SceneType.Begin.ToString()))
            {
                // Runs once the loading window is shown. The loading bundle set is loaded first,
                // and only in its completion callback is the main HUD hidden and the Login scene
                // loaded, so the scene change waits for those bundles.
                Action onLoadFinished = () =>
                {

                    SingletonMono<ResourceLoader>.Singleton.LoadDynamicBundles(new HashSet<BundleType>()
                    {
                        BundleType.loading
                    }, () =>
                    {

                        UIManager.HideWindow("Prefabs/UI/Main/UIMainHudWindow");
                        SceneManager.LoadScene(SceneType.Login.ToString());
                    });
                };
                UIManager.ShowWindow("Prefabs/UI/Common/UILoadingWindow", onLoadFinished);
            }
        }

        public void OnDestroyClick()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<UIDestroyPanel>("Prefabs/UI/Main/UIDestroyPanel");
        }

        /// <summary>
        /// The stored flag is written only when GameSetting was found; the save runs either way.
        /// </summary>
        private void SaveMAData(AMTYPE mtype, bool isOn)
        {
            if (gameSetting != null)
            {
                if (mtype == AMTYPE.MUSIC)
                {
                    gameSetting.MusicOn = isOn == true ? 1 : 0;
                }
                else
                {
                    gameSetting.AudioOn = isOn == true ? 1 : 0;
                }
            }
            TSingleton<DataManager>.Singleton.SaveData<GameSetting>();
        }

        /// <summary>
        /// Returns true when GameSetting is missing. Otherwise a stored value counts as on only
        /// when it is exactly 1; for example, MusicOn 2 reads as off.
        /// </summary>
        private bool GetMAData(AMTYPE mtype)
        {
            bool result = true;
            if (gameSetting != null)
            {
                if (mtype == AMTYPE.MUSIC)
                {
                    result = gameSetting.MusicOn == 1;
                }
                else
                {
                    result = gameSetting.AudioOn == 1;
                }
            }
            return result;
        }
    }
}
