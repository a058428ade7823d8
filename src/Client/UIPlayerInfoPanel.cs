/*
 * Shows a player's profile card, the current user's or another player's, described by a
 * PlayerInfoParam. Show requests the profile for the given user id; when it returns,
 * InitAchievementDes fills the name, avatar, ability level and progress, programming level and
 * progress, and the achievement grid from the cached profile in GameData. Two toggles switch
 * between the ability panel and the data panel. Messages from the editor window refresh the name,
 * sex images and avatar; the edit button and the ability-rank request are offered only for the
 * user's own profile.
 */
using Client.Framework;
using Client.Messaging;
using Client.UI;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIPlayerInfoPanel : WWindow
    {
        [SerializeField]
        private Image rawImage;
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text abilityText;//能力值进度
        [SerializeField]
        private Text abilityDesText;//能力称号

        [SerializeField]
        private Text abilityLevelTex;//成就能力等级

        [SerializeField]
        private Image[] sixImages;

        [SerializeField]
        private GameObject dataGroup; //成就六宫格

        /// <summary>
        /// Filled once in Init from the children of dataGroup; its length caps how many achievement
        /// entries are shown.
        /// </summary>
        private AchievementDesItem[] dataDes; //宫格内数据描述

        [SerializeField]
        private Image abilityImages;//能力值等级图片

        [SerializeField]
        private Slider abilitySlider;//能力值进度Silder

        [SerializeField]
        private GameObject editorBtn;

        [SerializeField]
        private GameObject abilityPanelGo;

        [SerializeField]
        private GameObject dataPanelGo;

        [SerializeField]
        private Toggle toggle1;

        [SerializeField]
        private Toggle toggle2;

        [SerializeField]
        private Text worksText;
        [SerializeField]
        private Text worksLevelText; 
        [SerializeField]
        private Slider worksSlider;
        [SerializeField]
        private GameObject toogle1_1;
        [SerializeField]
        private GameObject toogle1_2;
        [SerializeField]
        private GameObject toogle2_1;
        [SerializeField]
        private GameObject toogle2_2;
        [SerializeField]
        private Image levelBg;

        private int mStudentId;
        private PlayerInfoParam mInfoParam;

        protected override void Init()
        {
            base.Init();
            dataDes = dataGroup.transform.GetComponentsInChildren<AchievementDesItem>();
            Subcribe<int>("update_userName");
            // The handler is attached to the update_lifeCount subscription but acts only on the
            // key 'update_userName', refreshing the name and showing the sex image whose index + 1
            // equals the payload; payload 2 shows sixImages[1] and hides the rest.
            Subcribe<int>("update_lifeCount").OnMessagesReceived += delegate (string key, int count)
             {
                 if (key == "update_userName")
                 {
                     nameText.text = TSingleton<DataManager>.Singleton.playerData.UserName;
                     for (int i = 0; i < sixImages.Length; i++)
                     {
                         ToolsFunctions.SetActive(sixImages[i].gameObject, count == i + 1);
                     }
                 }
             };
            Subcribe<string>("update_userIcon").OnMessagesReceived += delegate (string key, string url)
            {
                if (key == "update_userIcon")
                {
                    // The reload runs as a coroutine so UpdateIcon can yield once before reading
                    // the saved HeadPhoto.
                    StartCoroutine(UpdateIcon());
                }
            };
            toggle1.onValueChanged.AddListener(OnChangedTog1);
            toggle2.onValueChanged.AddListener(OnChangedTog2);
        }

        /// <summary>
        /// The two toggles mirror each other: the first shows the ability panel when on, the second
        /// the data panel, and each swaps its own selected and unselected graphics.
        /// </summary>
        public void OnChangedTog1(bool isSelect)
        {
            ToolsFunctions.SetActive(toogle1_2, isSelect);
            ToolsFunctions.SetActive(toogle1_1, !isSelect);
             ToolsFunctions.SetActive(abilityPanelGo, isSelect);
            ToolsFunctions.SetActive(dataPanelGo, !isSelect);
        }

        public void OnChangedTog2(bool isSelect)
        {
            ToolsFunctions.SetActive(toogle2_2, isSelect);
            ToolsFunctions.SetActive(toogle2_1, !isSelect);
            ToolsFunctions.SetActive(abilityPanelGo, !isSelect);
            ToolsFunctions.SetActive(dataPanelGo, isSelect);
        }

        public override void Show(object param)
        {
            mInfoParam = param as PlayerInfoParam;
            // The profile request goes out before the base Show runs, and the UI is filled only
            // from its callback.
            REQUserProfile();
            base.Show(param);
            rawImage.material.SetFloat("_RADIUSBUCE", 0.5f);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_LOAD);
            // Setting isOn fires OnChangedTog1 only if the toggle was off, so the second toggle's
            // graphics are set directly to show it unselected either way.
            toggle1.isOn = true;
            ToolsFunctions.SetActive(toogle2_1, true);
            ToolsFunctions.SetActive(toogle2_2, false);
        }

        public void InitPlayerUI()
        {
            if (mInfoParam == null)
            {
                return;
            }
            // The own profile uses the locally stored name and shows the edit button; other
            // players use the name carried in the param; both pass 6 as SetUserName's last
            // argument.
            if (mInfoParam.IsSelf)
            {
                ToolsFunctions.SetActive(editorBtn, true);
                ToolsFunctions.SetUserName(TSingleton<DataManager>.Singleton.playerData.UserName, nameText, 6);
            }
            else
            {
                ToolsFunctions.SetActive(editorBtn, false);
                ToolsFunctions.SetUserName(mInfoParam.UserName, nameText, 6);
            }
            ToolsFunctions.SetActive(rawImage.gameObject, false);
            UITools.SetHeadImgByURL(mInfoParam.HeadPhoto, this.rawImage, this);
            // Level, sex and progress values come from the cached profile response, not from the
            // param.
            abilityImages.sprite = UITools.GetAbilityIconSpriteByLevel(GameData.playerInfoData.userProfileRsp.abilityLevel);
            abilityImages.SetNativeSize();
            for (int i = 0; i < sixImages.Length; i++)
            {
                ToolsFunctions.SetActive(sixImages[i].gameObject, GameData.playerInfoData.userProfileRsp.sex == i + 1);
            }
            // A positive ratio below 0.165 is raised to 0.165: 10 of 200 (0.05) still fills 0.165,
            // while 150 of 200 shows 0.75; zero or negative shows an empty slider.
            if (GameData.playerInfoData.userProfileRsp.abilityValue > 0)
            {
                if (((float)GameData.playerInfoData.userProfileRsp.abilityValue / (float)GameData.playerInfoData.userProfileRsp.nextAbilityValue) > 0.165f)
                {
                    this.abilitySlider.normalizedValue = ((float)GameData.playerInfoData.userProfileRsp.abilityValue / (float)GameData.playerInfoData.userProfileRsp.nextAbilityValue);
                }
                else
                {
                    this.abilitySlider.normalizedValue = 0.165f;
                }
            }
            else
            {
                this.abilitySlider.normalizedValue = 0.0f;
            }
            
            this.abilityText.text = StringUtils.LinkText(GameData.playerInfoData.userProfileRsp.abilityValue.ToString(),"/", GameData.playerInfoData.userProfileRsp.nextAbilityValue.ToString());
            this.abilityLevelTex.text = GameData.playerInfoData.userProfileRsp.abilityName;
            this.worksLevelText.text = string.Format("编程{0}级", GameData.playerInfoData.userProfileRsp.createAbilityLevel) ;

            // createUpgradeProgress is used as a fraction: it drives the slider directly and is
            // multiplied by 100 for the label, so 0.5 shows '50%'.
            this.worksSlider.value = (float)GameData.playerInfoData.userProfileRsp.createUpgradeProgress;
            this.worksText.text = string.Format("{0}%", GameData.playerInfoData.userProfileRsp.createUpgradeProgress*100);
        }

        private void InitAchievementDes()
        {
            InitPlayerUI();
            // Entries are assigned in order with their index, stopping at the shorter of the list
            // and the grid; grid items beyond the list keep earlier content.
            for (int i = 0; i < GameData.playerInfoData.AchievementDesList.Count && i < dataDes.Length; i++)
            {
                dataDes[i].SetAbulityText(GameData.playerInfoData.AchievementDesList[i], i);
            }
        }

        IEnumerator UpdateIcon()
        {
            yield return new WaitForSeconds(0);
            UITools.SetHeadImgByURL(TSingleton<DataManager>.Singleton.GetData<PlayerSetting>().playerData.HeadPhoto, this.rawImage, this);

        }
        public void OnEditorClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/PlayerInfo/UIInfoEditorPanel");
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_EDIT_CLICK);
        }

        public void OnAbilityClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_INFO_ABILITY_CLICK);
            // For another player's profile nothing is requested; for the own profile this only
            // sends the rank request and opens no window here.
            if (!this.mInfoParam.IsSelf)
            {
                return;
            }
            TSingleton<CommonNetRequest>.Singleton.REQMyAlibityRank();
        }
        public void OnBindBtnClick()
        {
        }

        public void OnTipsClick()
        {
            TSingleton<UIManager>.Singleton.ShowWindow<DIYNoticePanel>("Prefabs/UI/Main/DIYClass/DIYNoticePanel");
        }
        public override void ToBack()
        {
            ToolsFunctions.SetActive(rawImage.gameObject, false);
            base.ToBack();
        }

        public void REQUserProfile()
        {
            // InitAchievementDes is the completion callback, so the whole UI fill happens after
            // the response arrives.
            TSingleton<CommonNetRequest>.Singleton.REQUserProfile(mInfoParam.UserId,InitAchievementDes);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
