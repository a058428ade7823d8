/*
 * Fills a popup with a portrait button for each NPC id listed in the current map's paramNpcInit,
 * letting the player pick a parameter's target NPC. Ids that NpcMgr does not resolve are skipped,
 * and the current target's frame is tinted with the command colour.
 */
using System;
using System.Collections.Generic;
using Client.Game;
using Client.Resource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UISelectNpcWindow : UISelectBaseWindow<IParamNpc>
    {
        protected override void ShowParam()
        {
            List<int> npcIds = MapMgr.Singleton.mapData.paramNpcInit;
            // With no ids the method returns before the frame is positioned, so targetRect and
            // UpdateView are left untouched.
            if (npcIds.Count <= 0)
            {
                return;
            }
            for (var i = 0; i < npcIds.Count; i++)
            {
                Client.Game.Role.Npc npc = NpcMgr.Singleton.GetActorByActorId(npcIds[i]);
               
                if (npc != null)
                {
                    GameObject item = GameObject.Instantiate(prefab, popFrameControl.cachedTransform);
                    // Names use the position in the id list, so skipped ids leave gaps in the
                    // numbering.
                    item.name = item.name.Replace("(Clone)", "_" + (i + 1));
                    m_Childs.Add(item);
                    item.GetComponent<Image>().sprite = RTexture.Singleton.LoadSprite(npc.actorInfo.headImage);
                    Image selectImage = item.transform.Find("RoleFrame").GetComponent<Image>();
                    // The current target is matched by actorInfo.id, not by object reference.
                    if (m_CurParam.targetNpc.actorInfo.id == npc.actorInfo.id)
                    {
                        selectImage.color = ColorForCmd(m_CurParam.cmdType);
                    }
                    else
                    {
                        selectImage.color = new Color(0.9019608f, 0.9019608f, 0.9019608f,1);
                    }
                    UIButtonExtension button = item.GetComponent<UIButtonExtension>();
                    var param = m_CurParam;
                    button.onClick.AddListener(() =>
                    {
                        // The clicked NPC becomes the parameter's target and the window closes.
                        param.targetNpc = npc;
                        ToBack();
                    });
                }
            }
            popFrameControl.targetRect = m_CurParam.GetNpcButtonRect();
            popFrameControl.UpdateView();
        }
    }
}
