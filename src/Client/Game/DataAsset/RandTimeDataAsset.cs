using System;
using UnityEngine;

namespace Client.Game.DataAsset
{
    /// <summary>
    /// 行动描述的随机时间数据访问
    /// </summary>
    [Serializable]
    public class RandTimeDataAsset : BaseDataAsset
    {
        /// <summary>
        /// 随机时间下限
        /// </summary>
        [Tooltip("随机时间-下限")]
        [Range(1, 10)]
        public int randTimeMin = 0;
        /// <summary>
        /// 随机时间上限
        /// </summary>
        [Tooltip("随机时间-上限")]
        [Range(1, 10)]
        public int randTimeMax = 0;
    }
}
