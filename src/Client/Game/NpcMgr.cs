/*
 * Holds the map's NPCs and answers queries about them: which NPC starts selected, whether any
 * moving NPC is on the map, releasing movable NPCs from the guide, and finding an NPC by its grid
 * data. The selection uses the current map's data from MapMgr.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Game.Map;
using Client.Game.Role;

namespace Client.Game
{
    public class NpcMgr:ActorMgr<NpcMgr, Npc>
    {
        private NpcMgr()
        {
        }

        public Npc GetFirstNpc()
        {
            if (TSingleton<MapMgr>.Singleton.mapData == null)
            {
                return null;
            }
            // With no configured ids, the first entry of actors is used, and First throws when
            // there are none. Otherwise ids are tried in order: [5, 7] with no 5 on the map
            // returns the NPC of 7, and if none match the result is null.
            List<int> idxs = TSingleton<MapMgr>.Singleton.mapData.paramNpcInit;
            if (idxs == null || idxs.Count == 0)
            {
                return actors.First().Value;
            }

            int idx = 0;
            Npc actor = GetActorByActorId(idxs[idx++]);
            while (actor == null && idx < idxs.Count)
            {
                actor = GetActorByActorId(idxs[idx++]);
            }

            return actor;
        }
        
        /// <summary>
        /// 判断地图上是否有动态npc
        /// </summary>
        public bool HasMoveNpc()
        {
            if (GetActorByActorId(ActorIdConfig.ID_PENGUIN) != null)
            {
                return true;
            }
            // A snow monster counts only when its grid data status is 1.
            foreach (int id in ActorIdConfig.ID_SNOWMONSTER_LIST)
            {
                NpcMonster npc = (NpcMonster) GetActorByActorId(id);
                if (npc != null && npc.mapGridData.status == 1)
                {
                    return true;
                }
            }
            return false;
        }
        
        public void ReusemeMoveNpc()
        {
            // Works on a snapshot of the values, so the loop does not depend on actors staying
            // unchanged during FinishGuide.
            List<Npc> npcs = new List<Npc>(actors.Values);
            for (int i = 0; i < npcs.Count; i++)
            {
                Npc npc = npcs[i];
                if (npc != null && typeof(INpcMove).IsAssignableFrom(npc.GetType()))
                {
                    INpcMove iNpc = (INpcMove) npc;
                    if (iNpc != null)
                    {
                        iNpc.FinishGuide();
                    }
                }
            }
        }

        public Npc NpcByGridData(MapGridData gridData)
        {
            List<Npc> npcs = new List<Npc>(actors.Values);
            for (int i = 0; i < npcs.Count; i++)
            {
                Npc npc = npcs[i];
                // The first NPC whose mapGridData compares equal with == wins; the method returns
                // null if none does.
                if (npc != null && npc.mapGridData == gridData)
                {
                    return npc;
                }
            }

            return null;
        }
    }
}
