/*
 * Shows the player's ability screen from the rank response cached in GameData: current and next
 * ability values, titles, level icons, an overall-rank line and a progress slider. Show records a
 * load event and then returns before building anything if either the player data or the rank
 * response is missing, so the widgets keep whatever they held before. OnRankClick records a click
 * and opens the rank list window.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIAbilityPanel : WWindow
    {

        [SerializeField]
        private Text abilityText;//能力值进度

        [SerializeField]
        private Text abilityNextText;

        [SerializeField]
        private Text abilityDesText;//能力称号

        [SerializeField]
        private Text abilityDesNextText;

        [SerializeField]
        private Text RankText;

        [SerializeField]
        private Image currenModelImage;//当前等级的图片

        [SerializeField]
        private Image nextModelImage;

        [SerializeField]
        private Slider abilitySlider;

        [SerializeField]
        private Text DesText;
        private PlayerData m_playerData;
        private MyAlibityRankRsp m_myAlibityRankData;
        protected override void Init()
        {
            base.Init();
        }

        public override void Show(object param)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ABILITY_LOAD);
            base.Show(param);
            this.m_playerData = TSingleton<DataManager>.Singleton.playerData;
            if (this.m_playerData == null)
            {
                return;
            }
            this.m_myAlibityRankData = GameData.playerInfoData.myAlibityRankRsp;
            if (this.m_myAlibityRankData == null)
            {
                return;
            }
            InitUI();
        }

        private void InitUI()
        {
            this.SetHeadImage(this.m_myAlibityRankData.abilityLevel);
            this.abilityDesText.text = this.m_myAlibityRankData.abilityName;
            this.abilityText.text = this.m_myAlibityRankData.abilityLevel.ToString();
            // Ranks above 10000 and negative ranks get the same '>10000' label; for example, rank
            // 12345 and rank -1 both display it, and only 0 to 10000 is shown as the number.
            if (this.m_myAlibityRankData.rank > 10000 || this.m_myAlibityRankData.rank < 0)
            {
                this.RankText.text = string.Format("总榜排名:{0}", StringUtils.AddText(">", "10000"));
            }
            else
            {
                this.RankText.text = string.Format("总榜排名:{0}", this.m_myAlibityRankData.rank.ToString());
            }

            // The fill is abilityValue divided by nextAbilityValue, so 300 of 500 gives 0.6; a
            // zero or negative value pins the slider at 0 without dividing.
            if (m_myAlibityRankData.abilityValue > 0)
            {
                this.abilitySlider.normalizedValue = ((float)this.m_myAlibityRankData.abilityValue/ (float)this.m_myAlibityRankData.nextAbilityValue);
            }
            else
            {
                this.abilitySlider.normalizedValue = 0.0f;
            }
            // abilityText is overwritten here with the value and a '/' suffix, so the level number
            // written earlier in InitUI never stays on screen; the threshold follows in
            // abilityNextText.
            this.abilityText.text = StringUtils.AddText(this.m_myAlibityRankData.abilityValue.ToString(), "/");
            this.abilityNextText.text = this.m_myAlibityRankData.nextAbilityValue.ToString();
            // Replaces the title set at the top of InitUI, with a fixed fallback string when the
            // name is empty.
            this.abilityDesText.text = string.IsNullOrEmpty(this.m_myAlibityRankData.abilityName) ? "无" : this.m_myAlibityRankData.abilityName;
            this.abilityDesNextText.text = this.m_myAlibityRankData.nextAbilityName;
            this.currenModelImage.sprite = UITools.GetAbilityIconSpriteByLevel(this.m_myAlibityRankData.abilityLevel);
            // A next threshold of 0 is treated as the top level: the next icon repeats the current
            // level's icon instead of asking for level + 1.
            if(m_myAlibityRankData.nextAbilityValue == 0)
            {
                this.nextModelImage.sprite = UITools.GetAbilityIconSpriteByLevel(this.m_myAlibityRankData.abilityLevel);

            }
            else
            {
                this.nextModelImage.sprite = UITools.GetAbilityIconSpriteByLevel(this.m_myAlibityRankData.abilityLevel+1);

            }
            this.DesText.text = string.IsNullOrEmpty(this.m_myAlibityRankData.abilityMemo) ? "无": this.m_myAlibityRankData.abilityMemo;
            // Both icons take their sprite's native size, so icons of different dimensions are not
            // stretched to the layout box.
            this.currenModelImage.SetNativeSize();
            this.nextModelImage.SetNativeSize();
        }
        private void SetHeadImage(int level)
        {
        }

        public void OnRankClick()
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ABILITY_RANKING_CLICK);
            UIManager.ShowWindow("Prefabs/UI/Main/UIRankLevelPanel");
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
