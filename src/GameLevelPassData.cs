/*
 * Keeps one BestThroughResultRsp per map id. AddLevelPassData stores a whole record and replaces
 * any earlier one for that id. Each UpdateDataBy method changes one field of the stored record.
 * When the id is absent, it adds a new record with only that field set and the other fields at
 * their defaults. The dictionary holds references, so an update also changes the object that was
 * passed to AddLevelPassData.
 */
using Client.Framework;
using System.Collections.Generic;

public class GameLevelPassData
{
    Dictionary<int, BestThroughResultRsp> m_levelPassDic = new Dictionary<int, BestThroughResultRsp>();

    public void AddLevelPassData(int mapid, BestThroughResultRsp data)
    {
        if(m_levelPassDic == null)
        {
            m_levelPassDic = new Dictionary<int, BestThroughResultRsp>();
        }
        if (m_levelPassDic.ContainsKey(mapid))
        {
            m_levelPassDic[mapid] = data;
        }else
        {
            m_levelPassDic.Add(mapid, data);
        }
    }

    /// <summary>
    /// Returns null both when mapid has no record and when the dictionary is null.
    /// </summary>
    public BestThroughResultRsp GetBestThroughResult(int mapid)
    {
        if (m_levelPassDic == null)
        {
            return null;
        }

        if (m_levelPassDic.ContainsKey(mapid))
        {
            return m_levelPassDic[mapid];
        }
        return null;
    }

    /// <summary>
    /// Example: with no entry for map 5, UpdateDataByTime(5, 40) adds a record whose spendTime is
    /// 40 and whose codeRows and abilityValue keep their defaults.
    /// </summary>
    public void UpdateDataByTime(int mapid , int time)
    {
        if (m_levelPassDic == null)
        {
            m_levelPassDic = new Dictionary<int, BestThroughResultRsp>();
        }
        if (m_levelPassDic.ContainsKey(mapid))
        {
            m_levelPassDic[mapid].spendTime = time;
        }else
        {
            m_levelPassDic.Add(mapid, new BestThroughResultRsp {spendTime = time});
        }
        
    }

    public void UpdateDataByCodeRow(int mapid, int row)
    {
        if (m_levelPassDic == null)
        {
            m_levelPassDic = new Dictionary<int, BestThroughResultRsp>();
        }
        if (m_levelPassDic.ContainsKey(mapid))
        {
            m_levelPassDic[mapid].codeRows = row;
        }

        else
        {
            m_levelPassDic.Add(mapid, new BestThroughResultRsp { codeRows = row });
        }

    }

    public void UpdateDataByAbility(int mapid, int ability)
    {
        if (m_levelPassDic == null)
        {
            m_levelPassDic = new Dictionary<int, BestThroughResultRsp>();
        }
        if (m_levelPassDic.ContainsKey(mapid))
        {
            m_levelPassDic[mapid].abilityValue = ability;
        }

        else
        {
            m_levelPassDic.Add(mapid, new BestThroughResultRsp { abilityValue = ability });
        }

    }
}
