/*
 * Penguin NPC settings that add nothing to the random time fields, kept in a ScriptableObject list
 * and found by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    [Serializable]
    public class NpcPenguinData : RandTimeDataAsset
    {
        
    }

    /// <summary>
    /// NPC角色企鹅配置表
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "NpcPenguinDataAsset.asset", menuName = "NpcPenguinDataAsset")]
    public class NpcPenguinDataAsset : ScriptableObject
    {
        public List<NpcPenguinData> dataList;

        public NpcPenguinData GetData(int id)
        {
            if (dataList != null && dataList.Count > 0)
            {
                // The first match wins when ids repeat; the result is null for a missing or empty
                // list.
                return dataList.Find(item =>
                {
                    return item.id == id;
                });
            }

            return null;
        }
    }
}
