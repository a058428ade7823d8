/*
 * Snowball NPC settings, namely a removal delay, a speed and a list of resource paths, with
 * defaults applied to newly created entries. They are kept in a ScriptableObject and fetched by
 * id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    /// <summary>
    /// The Range attributes bound only the inspector sliders; nothing here clamps values assigned
    /// in code.
    /// </summary>
    [Serializable]
    public class NpcSnowballData : RandTimeDataAsset
    {
        /// <summary>
        /// 消失延迟
        /// </summary>
        [Tooltip("消失延迟")]
        [Range(1, 5)]
        public int deadDelay = 2;
        /// <summary>
        /// 速度
        /// </summary>
        [Tooltip("速度")]
        [Range(0, 1)]
        public float spd = 0.5f;
        /// <summary>
        /// 陷入资源
        /// </summary>
        [Tooltip("陷入资源")]
        public List<string> secondLinks = new List<string>() {
            "Prefabs/LevelMap/3/Texture/fullpit1",
            "Prefabs/LevelMap/3/Texture/fullpit2", };
    }

    /// <summary>
    /// NPC角色雪球配置表
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NpcSnowballDataAsset.asset", menuName = "NpcSnowballDataAsset")]
    public class NpcSnowballDataAsset : ScriptableObject
    {
        public List<NpcSnowballData> dataList;

        public NpcSnowballData GetData(int id)
        {
            if (dataList != null && dataList.Count > 0)
            {
                // Linear search by id that returns the first match, or null when the list is null,
                // empty or has no such entry.
                return dataList.Find(item =>
                {
                    return item.id == id;
                });
            }

            return null;
        }
    }
}
