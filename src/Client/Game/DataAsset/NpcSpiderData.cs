/*
 * Spider NPC settings reuse every snow monster field unchanged under their own type and asset, and
 * are looked up by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    [Serializable]
    public class NpcSpiderData : NpcSnowMonsterData
    {

    }

    /// <summary>
    /// NPC角色蜘蛛配置表
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NpcSpiderDataAsset.asset", menuName = "NpcSpiderDataAsset")]
    public class NpcSpiderDataAsset : ScriptableObject
    {
        /// <summary>
        /// The id looked up when GetData is called with no argument.
        /// </summary>
        private const int DEFAULT_ID = 20801;
        public List<NpcSpiderData> dataList;

        public NpcSpiderData GetData(int id = DEFAULT_ID)
        {
            if (dataList != null && dataList.Count > 0)
            {
                // First matching entry, or null for a null or empty list or an unknown id.
                return dataList.Find(item =>
                {
                    return item.id == id;
                });
            }

            return null;
        }
    }
}
