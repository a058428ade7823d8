using System. Collections;
using System. Collections. Generic;
using UnityEngine;

/// <summary>
/// AssetBundle 包
/// </summary>
[System.Serializable]
public class BundleChunk
{
	/// <summary>
	/// BundleName
	/// </summary>
    public string m_Key;

    /// <summary>
    /// 包体
    /// </summary>
    public byte[] m_Data;

    /// <summary>
    /// Starts with an empty key and no data; m_Data stays null until it is assigned.
    /// </summary>
    public BundleChunk()
    {
        m_Key = string.Empty;
        m_Data = null;
    }
}
