/*
 * Lists the players allowed by the command's configured player filter as portrait buttons and sets
 * the clicked one as the parameter's executing player. The command data is looked up by the
 * parameter id, and the current executor's frame is tinted with the command colour.
 */
using System;
using System.Collections.Generic;
using Client.Game;
using Client.Game.Role;
using Client.Resource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectPlayerWindow : UISelectBaseWindow<IParamPlayer>
    {
        protected override void ShowParam()
        {
            CmdData cmdData = CmdConfig.Singleton.GetData(m_CurParam.id);
            // The filter comes from the command's config entry, so different commands can offer
            // different players.
            List<Player> playerIds = PlayerMgr.Singleton.GetFilterPlayers(cmdData.playerFilter);
            for (var i = 0; i < playerIds.Count; i++)
            {
                Player player = playerIds[i];

                GameObject item = GameObject.Instantiate(prefab, popFrameControl.cachedTransform);
                // Clone names use the player's actor info id, not the loop index.
                item.name=item.name.Replace("(Clone)", "_" + player.actorInfo.id);
                m_Childs.Add(item);
                item.GetComponent<Image>().sprite = RTexture.Singleton.LoadSprite(player.actorInfo.headImage);
                Image selectImage = item.transform.Find("RoleFrame").GetComponent<Image>();
                // The current executor is matched by player id.
                if (m_CurParam.executePlayer.id == player.id)
                {
                    selectImage.color = ColorForCmd(m_CurParam.cmdType);
                }
                else
                {
                    selectImage.color = new Color(0.9019608f, 0.9019608f, 0.9019608f, 1);
                }
                UIButtonExtension button = item.GetComponent<UIButtonExtension>();
                var param = m_CurParam;
                button.onClick.AddListener(() =>
                {
                    param.executePlayer = player;
                    ToBack();
                });
            }
            popFrameControl.targetRect = m_CurParam.GetPlayerButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
