/*
 * Tuning values for the player's visual movement, namely move, rotate and push speeds, press
 * delay, grid step and axis angle. They are stored per id in a ScriptableObject list that GetData
 * searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Game.DataAsset
{
    /// <summary>
    /// Field defaults apply to entries created in the inspector; Range limits only the slider
    /// there.
    /// </summary>
    [Serializable]
    public class VisionPlayerData : BaseDataAsset
    {
        /// <summary>
        /// 移动速度
        /// </summary>
        [Tooltip("移动速度")]
        [Range(0, 2)]
        public float moveSpeed = 0.7f;
        /// <summary>
        /// 旋转速度
        /// </summary>
        [Tooltip("旋转速度")]
        [Range(0, 2)]
        public float rotateSpeed = 0.3f;
        /// <summary>
        /// 推动速度
        /// </summary>
        [Tooltip("推动速度")]
        [Range(1, 5)]
        public float pushSpeed = 2;
        /// <summary>
        /// 按下延迟时间
        /// </summary>
        [Tooltip("按下延迟时间")]
        [Range(0, 2)]
        public float pressDelayTime = 0.43f;
        /// <summary>
        /// 格子移动距离
        /// </summary>
        [Tooltip("操作下一格子的间距")]
        [Range(0, 2)]
        public float moveStep = 0.3f;
        /// <summary>
        /// 坐标轴偏移
        /// </summary>
        [Tooltip("坐标轴偏移")]
        [Range(-30, 0)]
        public float angleAxis = -15;
    }

    /// <summary>
    /// 数据访问
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "VisionPlayerDataAsset.asset", menuName = "VisionPlayerDataAsset")]
    public class VisionPlayerDataAsset : ScriptableObject
    {
        public List<VisionPlayerData> dataList;

        public VisionPlayerData GetData(int id)
        {
            // Returns the first matching entry, or null if the list is null, empty or lacks the
            // id.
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
