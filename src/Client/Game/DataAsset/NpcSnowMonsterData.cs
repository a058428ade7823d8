/*
 * Snow monster NPC settings: a random time range plus an optional random health range and a
 * question-mark count. They are stored in a ScriptableObject list and fetched by id, and the Range
 * attributes bound only the inspector sliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    [Serializable]
    public class NpcSnowMonsterData : RandTimeDataAsset
    {
        /// <summary>
        /// 是否随机血量
        /// </summary>
        [Tooltip("随机血量?")]
        public bool isRandBlood = false;
        /// <summary>
        /// 随机下限
        /// </summary>
        [Tooltip("随机血量-下限")]
        [Range(1, 10)]
        public int randBloodMin = 1;
        /// <summary>
        /// 随机上限
        /// </summary>
        [Tooltip("随机血量-上限")]
        [Range(1, 10)]
        public int randBloodMax = 9;
        /// <summary>
        /// 问号数量
        /// </summary>
        [Tooltip("问号个数")]
        [Range(3, 5)]
        public int qustionCount = 3;
    }

    /// <summary>
    /// NPC角色雪怪配置表
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NpcSnowMonsterDataAsset.asset", menuName = "NpcSnowMonsterDataAsset")]
    public class NpcSnowMonsterDataAsset : ScriptableObject
    {
        /// <summary>
        /// The id looked up when GetData is called without an argument.
        /// </summary>
        private const int DEFAULT_ID = 20701;
        public List<NpcSnowMonsterData> dataList;

        public NpcSnowMonsterData GetData(int id = DEFAULT_ID)
        {
            if (dataList != null && dataList.Count > 0)
            {
                // Returns the first entry whose id matches, or null if the list is null, empty or
                // lacks that id.
                return dataList.Find(item =>
                {
                    return item.id == id;
                });
            }

            return null;
        }
    }
}
