/*
 * Inspector-edited settings for the deck-builder NPC, stored as a list in a ScriptableObject asset
 * and looked up by id. Range only limits the inspector slider; values set from code are not
 * clamped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    [Serializable]
    public class NpcDeckBuilderData : RandTimeDataAsset
    {
        /// <summary>
        /// 漂板速度
        /// </summary>
        [Tooltip("漂板速度")]
        [Range(0.01f, 0.05f)]
        public float spd = 0.02f;
    }

    /// <summary>
    /// NPC角色漂板配置表
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NpcDeckBuilderDataAsset.asset", menuName = "NpcDeckBuilderDataAsset")]
    public class NpcDeckBuilderDataAsset : ScriptableObject
    {
        public List<NpcDeckBuilderData> dataList;

        public NpcDeckBuilderData GetData(int id)
        {
            // Linear search that returns the first entry with the id, or null when the list is
            // missing, empty or has no match.
            if (dataList != null && dataList.Count > 0)
            {
                return dataList.Find(item =>
                {
                    return item.id == id;
                });
            }

            return null;
        }
    }
}
