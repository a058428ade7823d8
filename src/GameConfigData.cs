/*
 * Plain holder for five H5 URL strings and the switch data; each property only reads or writes its
 * backing field.
 */
using UnityEngine;
using Client.Framework;

public class GameConfigData 
{
    /// <summary>
    /// The setter accepts any value, including null, which then replaces the empty default.
    /// </summary>
    public string BianChengApiH5PayUrl
    {
        get
        {
            return m_BianChengApiH5PayUrl;
        }
        set
        {
            m_BianChengApiH5PayUrl = value;
        }
    }

    public string BianChengApiH5CodeMatchUrl
    {
        get
        {
            return m_BianChengApiH5CodeMatchUrl;
        }
        set
        {
            m_BianChengApiH5CodeMatchUrl = value;
        }
    }

    public string BianChengApiH5WorkPreviewUrl
    {
        get
        {
            return m_BianChengApiH5WorkPreviewUrl;
        }
        set
        {
            m_BianChengApiH5WorkPreviewUrl = value;
        }
    }

    public string BianChengApiH5IdeUrl
    {
        get
        {
            return m_BianChengApiH5IdeUrl;
        }
        set
        {
            m_BianChengApiH5IdeUrl = value;
        }
    }

    public string BianChengAPIH5LoadingUrl
    {
        get
        {
            return m_BianChengAPIH5LoadingUrl;
        }
        set
        {
            m_BianChengAPIH5LoadingUrl = value;
        }
    }

    /// <summary>
    /// 开关数据
    /// </summary>
    public SwitchInfoData SwitchInfoData
    {
        get;
        set;
    }

    /// <summary>
    /// The URL fields start as empty strings, so a getter returns empty rather than null until a
    /// value is assigned. SwitchInfoData, by contrast, stays null until it is set.
    /// </summary>
    private string m_BianChengApiH5PayUrl = string.Empty;
    private string m_BianChengApiH5CodeMatchUrl = string.Empty;
    private string m_BianChengApiH5WorkPreviewUrl = string.Empty;
    private string m_BianChengApiH5IdeUrl = string.Empty;
    private string m_BianChengAPIH5LoadingUrl = string.Empty;

}
