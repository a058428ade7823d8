using System;
using UnityEngine;

namespace Client.Game.DataAsset
{
    /// <summary>
    /// 基础数据访问
    /// </summary>
    [Serializable]
    public class BaseDataAsset
    {
        /// <summary>
        /// ID
        /// </summary>
        [Tooltip("ID")]
        public int id;
    }
}
