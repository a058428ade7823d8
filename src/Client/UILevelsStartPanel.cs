/*
 * Shows a level's details before play: title, stars, difficulty, coins, pass count and tips. For
 * levels already played it also shows the player's best result, fetched from the server. The level
 * comes from the show parameter or, failing that, from the section and level selected in the
 * player data. The start button posts "map_level_btn_click" with the level's map number.
 */
using Client.Framework;
using Client.Messaging.Extensions;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UILevelsStartPanel : WWindow
    {
        [SerializeField]
        GameObject child;
        [SerializeField]
        Transform parents;
        [SerializeField]
        GameObject[] starArr;

        [SerializeField]
        Text titleText;

        [SerializeField]
        Text passNumText;

        [SerializeField]
        Text coinText;

        [SerializeField]
        Slider slider;

        [SerializeField]
        Text tipsText;


        [SerializeField]
        Text bestText;

        [SerializeField]
        Text rowText;

        [SerializeField]
        Text timeText;

        [SerializeField]
        Text scoreText;

        [SerializeField]
        Text palyText;//开始按钮的文字

        PlayerData m_playerData;
        MapListData m_mapListData;

        BestThroughResultRsp bestThroughResultData;
        protected override void Init()
        {
            base.Init();

        }

        public override void Show(object param)
        {
            base.Show(param);
            m_playerData = TSingleton<DataManager>.Singleton.playerData;

            // LevelBtn.OnBtnClick opens this window without a parameter after storing
            // selectedLevel, so that path takes the fallback lookup.
            if (param is MapListData mapListData)
            {
                m_mapListData = mapListData;
            }
            else
            {
                m_mapListData = GameData.mapData.GetLevelData(m_playerData.selectedSection, m_playerData.selectedLevel);
            }
          
            // If no level is found, the window is shown but its fields are not filled.
            if (m_mapListData == null)
            {
                return;
            }

            
            InitParentUI();
        }

        void InitParentUI()
        {
            titleText.text = m_mapListData.Maptitle;
            UpdateStar();
            slider.value = m_mapListData.Difficulty;
            coinText.text = StringUtils.GetJointAndXText(m_mapListData.Coins);
            passNumText.text = m_mapListData.Passnum.ToString();
            tipsText.text = m_mapListData.Maptips;
            // Played levels show the best-result section and shift the main block 120 units right.
            // Unplayed ones hide that section, recenter the block and get the other button label.
            if (m_mapListData.Star > 0)
            {
                SetPosition(true);
                REQBestThroughResult();
                palyText.text = "重新挑战";
            }
            else 
            {
                SetPosition(false);
                palyText.text = "开始关卡";
            }
        }

        void InitChildUI()
        {
            if (bestThroughResultData == null)
            {
                return;
            }

            bestText.text = $"击败了{bestThroughResultData.beatRate}%的小朋友";
            rowText.text = bestThroughResultData.codeRows.ToString();
            // SecondToHour formats spendTime divided by 1000.
            timeText.text = ToolsFunctions.SecondToHour(bestThroughResultData.spendTime/1000);
            scoreText.text = bestThroughResultData.abilityValue.ToString();
        }

        void SetPosition(bool isPass)
        {
            ToolsFunctions.SetActive(child, isPass);
            parents.localPosition = new Vector3(isPass ? 120 : 0, 0, 0);
        }

        void UpdateStar()
        {
            // Star i is shown when the level has more than i stars, so 2 stars show the first two.
            for (var i = 0; i < starArr.Length; i++) 
            {
                ToolsFunctions.SetActive(starArr[i], m_mapListData.Star >= i + 1);
            }
        }

        #region UI事件
        public void OnStartClick() 
        {
            this.AddMessage("map_level_btn_click",m_mapListData.Mapno);
        }
        #endregion

        #region 协议

        public void REQBestThroughResult()
        {
            BestThroughResultReq req = new BestThroughResultReq(m_mapListData.Mapid);
            req.callback = (sender) =>
            {
                if (!req.recevieSuccess)
                {
                    return;
                }
                // The result is also stored by map id in GameData.LevelPassData before the
                // best-result fields are filled.
                bestThroughResultData = req.receiver;
                GameData.LevelPassData.AddLevelPassData(m_mapListData.Mapid, bestThroughResultData);
                InitChildUI();
            };
            NLoader.Send(req);
        }
     
        #endregion
    }
}
