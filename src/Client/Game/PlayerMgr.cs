/*
 * Holds the map's players and remembers the one whose config id is PRIMARY_ID as primary. Filter
 * queries return players by their configured actor ids.
 */
using System.Collections.Generic;
using Client.Game.Role;
using UnityEngine;

namespace Client.Game
{
    public class PlayerMgr:ActorMgr<PlayerMgr, Player>
    {
        public const int PRIMARY_ID = 10001;

        protected Player m_Primary;

        public Player primary
        {
            get { return m_Primary; }
        }

        private PlayerMgr()
        {
        }

        public override void AddActor(Player actor)
        {
            base.AddActor(actor);
            // If several players carry that id, the last one added becomes primary.
            if (actor != null && actor.actorInfo.id == PRIMARY_ID)
            {
                m_Primary = actor;
            }
        }

        public Player GetFilterFirstPlayer(List<int> filterIds)
        {
            // Only the first id is used. An empty filter gives primary, which is null if no
            // primary was added.
            if(filterIds == null || filterIds.Count == 0)
                return m_Primary;
            return GetActorByActorId(filterIds[0]);
        }

        public List<Player> GetFilterPlayers(List<int> filterIds)
        {
            List<Player> result = new List<Player>();
            List<int> playerInitIds = TSingleton<MapMgr>.Singleton.mapData.paramPlayerInit;
            // An empty filter falls back to the map's paramPlayerInit, so mapData must be loaded.
            // If that list is empty too, every player is returned.
            if(filterIds == null || filterIds.Count == 0)
                filterIds = playerInitIds;
            if(filterIds == null || filterIds.Count == 0)
            {
                LogManager.LogError("paramPlayerInit is null or count==0");
                foreach (Player player in actors.Values)
                {
                    result.Add(player);
                }
                return result;
            }

            // Sorts in place, which reorders the caller's list or paramPlayerInit itself. For
            // example, [3, 1, 2] returns players 1, 2, 3, skipping ids that have no player.
            filterIds.Sort();
            for (int i = 0; i < filterIds.Count; i++)
            {
                Player player = GetActorByActorId(filterIds[i]);
                if (player != null)
                {
                    result.Add(player);
                }
            }
            return result;
        }
    }
}
