using System.Collections.Generic;
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Ability leaderboard (Prefabs/UI/Main/UIRankLevelPanel): the week board and the all-time
    /// board, each with the player's own row. Both are asked for on every Show and kept in
    /// GameData.rankData.
    /// </summary>
    public class UIRankLevelPanel : WWindow
    {
        /// <summary>
        /// On shows the week board, off the all-time board.
        /// </summary>
        public Toggle weekToggle;
        /// <summary>
        /// A hidden row with the Texts "rank", "name" and "value", copied under itemRoot.
        /// </summary>
        public GameObject itemPrefab;
        public Transform itemRoot;
        /// <summary>
        /// The player's own row, with the same Texts.
        /// </summary>
        public GameObject myRankItem;
        /// <summary>
        /// The week's start and end time.
        /// </summary>
        public Text timeText;

        private List<GameObject> m_Items = new List<GameObject>();

        protected override void Init()
        {
            base.Init();
            weekToggle.onValueChanged.AddListener((isOn) =>
            {
                Refresh();
            });
        }

        public override void Show()
        {
            base.Show();
            Refresh();
            WeekRankReq weekReq = new WeekRankReq();
            weekReq.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                GameData.rankData.weekRank = weekReq.receiver;
                Refresh();
            };
            NLoader.Send(weekReq);
            AllRankReq allReq = new AllRankReq();
            allReq.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                GameData.rankData.allRank = allReq.receiver;
                Refresh();
            };
            NLoader.Send(allReq);
        }

        public void OnCloseClick()
        {
            ToBack();
        }

        /// <summary>
        /// Shows the chosen board; a board not received yet shows no rows.
        /// </summary>
        private void Refresh()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                Destroy(m_Items[i]);
            }
            m_Items.Clear();

            GameRankData rankData = GameData.rankData;
            List<RankListData> list = null;
            RankListData myRank = null;
            if (weekToggle.isOn && rankData.weekRank != null)
            {
                list = rankData.GetWeekRankList();
                myRank = rankData.GetMyRankByWeek();
                timeText.text = StringUtils.LinkText(rankData.weekRank.startTime, "-", rankData.weekRank.endTime);
            }
            else if (!weekToggle.isOn && rankData.allRank != null)
            {
                list = rankData.GetAllRankList();
                myRank = rankData.GetMyRankByAll();
            }
            ToolsFunctions.SetActive(timeText.gameObject, weekToggle.isOn);

            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    GameObject item = Instantiate(itemPrefab, itemRoot, false);
                    item.SetActive(true);
                    SetRow(item, list[i]);
                    m_Items.Add(item);
                }
            }
            ToolsFunctions.SetActive(myRankItem, myRank != null);
            if (myRank != null)
            {
                SetRow(myRankItem, myRank);
            }
        }

        private static void SetRow(GameObject row, RankListData data)
        {
            row.transform.Find("rank").GetComponent<Text>().text = data.Rank.ToString();
            row.transform.Find("name").GetComponent<Text>().text = data.UserName;
            row.transform.Find("value").GetComponent<Text>().text = data.AbilityValue.ToString();
        }
    }
}
