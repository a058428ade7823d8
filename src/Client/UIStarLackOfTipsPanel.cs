/*
 * Offers two ways to open a level the player lacks stars for. One is asking an invited friend,
 * which hands the level data to the friend-help panel. The other is paying coins, which sends a
 * coin unlock request and closes the window on its reply.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIStarLackOfTipsPanel : WWindow
    {
        [SerializeField]
        Text starText;

        [SerializeField]
        Text CardText;

        MapListData mapListData;
        public override void Show(object param)
        {
            mapListData = param as MapListData;

            base.Show(param);
            starText.text = StringUtils.GetJointAndXText(mapListData.Openstars);
            // The coin price is openMapLearningCardNum times 60, so 2 gives 120.
            // OnCardBuyLevelClick checks the same amount.
            CardText.text = StringUtils.GetJointAndXText(GameData.mapData.openMapLearningCardNum * 60);
        }

        public void OnHelpFriendClick()
        {
            ToBack();
            UIManager.ShowWindow("Prefabs/UI/Main/UIFriendHelpPanel", mapListData);
        }

        public void OnCardBuyLevelClick()
        {
            // Any result other than OK means too few coins, so no unlock request is sent.
            if (UITools.CheckEnough(GROWTHTYPE.GOLDCOINS, GameData.mapData.openMapLearningCardNum * 60) != UITools.RESULT.OK)
            {
                return;
            }
            CommonNetRequest.Singleton.REQUnLockMap(UNLOCKMAPTYPE.COIN, mapListData.Mapid, (data) =>
            {
                ToBack();
            }, "");
        }
    }
}
