/*
 * Keeps map progress for sections and levels and answers lock, star and purchase queries from it.
 * Sections come from the MyScenesRsp in myScenesRspData and are matched by Scenesid. Each
 * section's levels are the MapListData list stored by AddMapLevel, matched by Mapno or Mapid.
 * Stars exist at two layers: a level's Star, and a section's Stars. UpdateStar recomputes a
 * section's Stars from its levels, and GetAllStar adds Stars across sections. A second dictionary,
 * filled by AddCacheMapLevel, holds copies of level entries addressed by list position instead of
 * level number.
 */
using Client;
using Client.Framework;
using System;
using System.Collections.Generic;

public class GameMapData
{
    public MyScenesRsp myScenesRspData
    {
        get
        {
            return m_myScenesRspData_;
        }
        set
        {
            m_myScenesRspData_ = value;
            // Assigning a new response clears the dirty flag, so dirtySceneData is true only if
            // something sets it after the last assignment.
            m_DirtySceneData = false;
        }
    }

    public bool dirtySceneData
    {
        get { return m_DirtySceneData; }
        set
        {
            m_DirtySceneData = value;
        }
    }

    public Dictionary<int, List<MapListData>> mapLevelList
    {
        get { return m_MapLevelList; }
        set {
            m_MapLevelList = value;
        }
    }

    public int openMapLearningCardNum
    {
        get
        {
            return m_openMapLearningCardNum;
        }
        set
        {
            m_openMapLearningCardNum = value;
        }
    }

    // ---------------
    private MyScenesRsp m_myScenesRspData_;
    private bool m_DirtySceneData = false;


    // section -- level map data list
    private Dictionary<int, List<MapListData>> m_MapLevelList;

    private int m_openMapLearningCardNum;


    #region Section

    public int sectionCount
    {
        get
        {
            if (m_myScenesRspData_ == null)
            {
                return 0;
            }
            return m_myScenesRspData_.data.Count;
        }
    }

    public MySceneData GetSceneData(int section)
    {
        if (m_myScenesRspData_ == null)
        {
            return null;
        }

        List<MySceneData> list = m_myScenesRspData_.data;
        if (list == null || list.Count == 0)
        {
            return null;
        }

        // List.Find returns the first entry whose Scenesid matches, or null when none does.
        return list.Find((item) =>
        {
            return item.Scenesid == section;
        });


    }

    public bool AllSectionUnlock()
    {

        if (m_myScenesRspData_ == null)
        {
            return false;
        }

        var list = m_myScenesRspData_.data;
        // An empty data list has no locked entry, so the result is true.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsLock)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 返回最大未解锁的区域
    /// </summary>
    /// <returns></returns>
    public int GetMaxLockSection()
    {
        if (m_myScenesRspData_ == null)
        {
            return -1;
        }

        List<MySceneData> list = m_myScenesRspData_.data;
        // Returns the Scenesid of the first locked entry in list order. -1 covers both a missing
        // response and no locked section.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsLock)
            {
                return list[i].Scenesid;
            }
        }

        return -1;

    }

    public int GetMaxLockLevel(int section)
    {
        MySceneData sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return -1;
        }
        // The next level is one past the passed count, capped at the section size. 3 passed of 10
        // gives 4; 10 passed of 10 gives 11, capped to 10.
        int level = sceneData.ThroughMapCount + 1;
        if (level > sceneData.ScenesInfo.Mapcount)
        {
            level = sceneData.ScenesInfo.Mapcount;
        }
        return level;
    }

    public void UpdateStar(int section, int level, int starCount)
    {

        MapListData mapLevelData = GetLevelData(section, level);
        if (mapLevelData == null)
        {
            return;
        }

        // The level star is written first so the section total computed below includes it. If the
        // level is not found, the section total stays unchanged.
        mapLevelData.Star = starCount;

        var sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return;
        }

        sceneData.Stars = GetLevelAllStar(section);

    }

    /// <param name="section"></param>
    /// <param name="mapId"></param>
    /// <param name="unLock">0解锁</param>
    public void UpdateLevelUnLock(int section, int mapId, int unLock = 0)
    {
        MapListData mapLevelData = GetLevelDataByID(section, mapId);
        if (mapLevelData == null)
        {
            return;
        }

        // Islock 0 marks the level unlocked, which is what the default argument writes.
        mapLevelData.Islock = unLock;


    }

    /// <summary>
    /// make sure the sectio is unLocked
    /// </summary>
    /// <param name="section"></param>
    /// <param name="mapid"></param>
    /// <returns></returns>
    ///
    public MapListData GetLevelDataByID(int section, int mapid)
    {
        List<MapListData> list = GetMapLevel(section);

        if (list == null || list.Count == 0)
        {
            return null;
        }
        // Matches by Mapid, unlike GetLevelData, which matches by Mapno.
        return list.Find((item) =>
        {
            return item.Mapid == mapid;
        });
    }

    public void UpdateLevelBuy(int section, int mapid, int isBuy = 1)
    {
        MapListData mapLevelData = GetLevelDataByID(section, mapid);
        if (mapLevelData == null)
        {
            return;
        }

        // The default isBuy of 1 records a purchase; ISNeedBuy treats Isbuy 0 as not bought.
        mapLevelData.Isbuy = isBuy;


    }

    #endregion

    #region levle
    /// <summary>
    /// server unlock flag
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public bool GetMapIsLock(int section)
    {
        MySceneData sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return false;
        }

        return sceneData.IsLock;
    }


    public bool AllLevelUnLock(int section)
    {
        var sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return false;
        }

        // Compares the passed count with the section's level count, not the lock flags, so this is
        // true only once every level has been passed.
        return sceneData.ScenesInfo.Mapcount == sceneData.ThroughMapCount;


    }

    /// <summary>
    /// 是否可以解锁下一个章节
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public bool CanUnlockNextSection(int section)
    {
        MySceneData sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return false;
        }

        // The threshold is checked against stars summed over all sections, not just this one.
        // Needstars 30 with 12 and 20 stars in two sections gives true.
        int all_count = GetAllStar();

        return sceneData.Needstars <= all_count;
    }

    /// <summary>
    /// 解析关卡数据
    /// </summary>
    /// <param name="section"></param>
    /// <param name="listDatas"></param>
    public void AddMapLevel(int section, List<MapListData> listDatas)
    {

        if (m_MapLevelList == null)
        {
            m_MapLevelList = new Dictionary<int, List<MapListData>>();
        }

        // Stores the caller's list itself, so UpdateStar, UpdateLevelUnLock and UpdateLevelBuy
        // later modify that same list. A repeated section replaces its earlier list.
        if (m_MapLevelList.ContainsKey(section))
        {
            m_MapLevelList[section] = listDatas;
        }
        else
        {
            m_MapLevelList.Add(section, listDatas);
        }
    }

    public List<MapListData> GetMapLevel(int section)
    {
        if (m_MapLevelList == null)
        {
            return null;
        }
        if (m_MapLevelList.ContainsKey(section))
        {
            return m_MapLevelList[section];
        }
        return null;
    }

    public MapListData GetLevelData(int section, int level)
    {

        List<MapListData> list = GetMapLevel(section);

        if (list == null || list.Count == 0)
        {
            return null;
        }
        // level is matched against Mapno, the level number, not the position in the list.
        return list.Find((item) =>
        {
            return item.Mapno == level;
        });
    }

    /// <summary>
    /// 判断是否需要使用扣一个求助卡解锁
    /// </summary>
    /// <param name="section"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool IsNeedHelpUnLockLevel(int section, int level)
    {

        var sceneData = GetSceneData(section);

        MapListData mapLevelData = GetLevelData(section, level);



        // Both the section and the level must exist, because this log line reads their fields
        // before any check.
        LogManager.Log("mapLevelData.Openstars = " + mapLevelData.Openstars +
                    " sceneData.Needstars = " + sceneData.Needstars + " " + GetAllStar());
        // Only levels with an Openstars threshold can need a help card, and an unlocked level
        // (Islock 0) never does. A locked level needs one while total stars fall short: Openstars
        // 12 with 9 stars gives true; with 12 stars it gives false.
        if (mapLevelData.Openstars > 0)
        {
            if (mapLevelData.Islock == 0)
            {
                return false;
            }

            return mapLevelData.Openstars > GetAllStar();
        }

        return false;
    }

    public int GetSectionAllLevelCount(int section)
    {
        // Requires AddMapLevel to have run for this section; otherwise GetMapLevel returns null
        // and Count is read on it.
        return GetMapLevel(section).Count;
    }

    /// <summary>
    /// need buy or not
    /// </summary>
    /// <param name="section"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool ISNeedBuy(int section, int level)
    {
        MapListData mapLevelData = GetLevelData(section, level);
        if (mapLevelData == null)
        {
            return false;
        }

        // Free levels (Isfree 1) never need buying; any other level needs buying while Isbuy is 0.
        if (mapLevelData.Isfree.Equals(1))
        {
            return false;
        }

        return mapLevelData.Isbuy.Equals(0);
    }

    #endregion




    public bool IsLastScene(int section)
    {
        // Treats a missing next Scenesid as the end, so it relies on consecutive section ids. An
        // unknown section also counts as last.
        return GetSceneData(section) == null || GetSceneData(section + 1) == null;
    }

    public bool IsSceneLastLevel(int section, int level)
    {
        var sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return false;
        }

        if (sceneData.ScenesInfo == null)
        {
            return false;
        }

        // level is a level number compared with Mapcount, so with 10 levels only 10 counts as
        // last.
        return level == sceneData.ScenesInfo.Mapcount;
    }

    /// <summary>
    /// section 第一关star
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public int GetFirstLevelStar(int section)
    {
        List<MapListData> lstMaps = GetMapLevel(section);
        if (lstMaps == null || lstMaps.Count == 0)
        {
            return -1;
        }

        // Reads by list position, so this is the first level only if the list is stored in level
        // order. -1 means the section has no list.
        return lstMaps[0].Star;
    }

    /// <summary>
    /// section 的最后一个关卡
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public int GetLastLevelStar(int section)
    {
        List<MapListData> lstMaps = GetMapLevel(section);
        if (lstMaps == null || lstMaps.Count == 0)
        {
            return -1;
        }

        return lstMaps[lstMaps.Count - 1].Star;
    }

    public int GetAllStar()
    {
        int all_star = 0;
        if (m_myScenesRspData_ == null)
        {
            return all_star;
        }

        List<MySceneData> lstScenes = m_myScenesRspData_.data;
        if (lstScenes == null)
        {
            return all_star;
        }
        for (int i = 0; i < lstScenes.Count; i++)
        {
            // Skips negative Stars. GetAllStarScenceCount uses >= 0 instead, which gives the same
            // sum because zero adds nothing.
            if (lstScenes[i].Stars > 0)
            {
                all_star += lstScenes[i].Stars;
            }
        }

        return all_star;
    }

    public int GetLevelAllStar(int section)
    {
        int all_star = 0;

        List<MapListData> lstMaps = GetMapLevel(section);
        if (lstMaps == null)
        {
            return all_star;
        }

        for (int i = 0; i < lstMaps.Count; i++)
        {
            // Levels with a negative Star are left out of the section total.
            if (lstMaps[i].Star >= 0)
            {
                all_star += lstMaps[i].Star;
            }
        }

        return all_star;
    }


    /// <summary>
    /// 获取需要的星星数量
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public int GetSectionNeedStars(int section)
    {
        MySceneData sceneData = GetSceneData(section);
        if (sceneData == null)
        {
            return -1;
        }
        return sceneData.Needstars;
    }

    /// <summary>
    /// 获取所有区域的星星总数
    /// </summary>
    /// <returns></returns>
    public int GetAllStarScenceCount()
    {
        int all_star = 0;
        if (m_myScenesRspData_ == null)
        {
            return 0;
        }

        List<MySceneData> lstScenes = m_myScenesRspData_.data;
        if (lstScenes == null || lstScenes.Count == 0)
        {
            return 0;
        }
        for (int i = 0; i < lstScenes.Count; i++)
        {
            if (lstScenes[i].Stars >= 0)
            {
                all_star += lstScenes[i].Stars;
            }
        }

        return all_star;
    }

    #region

    //cache all unlocked section and level
    public Dictionary<int, List<MapListData>> cacheMapLevelList
    {
        get { return m_cacheMapLevelList; }
        set {
            m_cacheMapLevelList = value;
        }
    }


    /// <summary>
    /// Maps each section to copied level entries. Unlike m_MapLevelList, GetCacheMapListData
    /// addresses these entries by list index.
    /// </summary>
    private Dictionary<int, List<MapListData>> m_cacheMapLevelList;


    public void AddCacheMapLevel(int section, List<MapListData> listDatas)
    {
        if (m_cacheMapLevelList == null)
        {
            m_cacheMapLevelList = new Dictionary<int, List<MapListData>>();

        }
        List<MapListData> tmpList = new List<MapListData>();


        tmpList.Clear();
        // Copies only Mapid, Mapno, Star and Islock into new objects. Later changes to the source
        // list do not reach the cache, and Isbuy, Isfree and Openstars keep their defaults in the
        // copies.
        for(int i= 0; i < listDatas.Count; ++i)
        {
            var tmp = new MapListData();
            tmp.Mapid = listDatas[i].Mapid;
            tmp.Mapno = listDatas[i].Mapno;
            tmp.Star = listDatas[i].Star;
            tmp.Islock = listDatas[i].Islock;
            tmpList.Add(tmp);
        }



        // Only the first list for a section is kept; later calls for the same section leave the
        // cache unchanged.
        if (!m_cacheMapLevelList.ContainsKey(section))
        {
            m_cacheMapLevelList.Add(section, tmpList);
            // When this section holds the current unlock point, the cached entry at the current
            // unlock index gets Star 1. Example: first locked section 3 makes section 2 current,
            // and with 4 of its levels passed the entry at index 4 is marked.
            if(GetCurrenUnLockSection() == section)
            {
                LogManager.Log(GetCurrenUnLockSection() + " " + GetCurrenUnLockLevel());
                SetUnLock(section , GetCurrenUnLockLevel(), 1);
                LogManager.Log(" GetCurrenUnLockSection  " + GetCurrenUnLockSection() + " GetCurrenUnLockLevel = " + GetCurrenUnLockLevel());
            }
            
        }


    }

    /// <summary>
    /// Logs the Mapid and Star of every entry in the given list.
    /// </summary>
    private void printT(List<MapListData> _cacheMapLevelList)
    {
        foreach (var item in _cacheMapLevelList)
        {
            LogManager.Log("cacheMapLevelList = " + item.Mapid + "  " + item.Star);
        }
    }

    public int GetCurrenUnLockSection()
    {
        // One before the first locked Scenesid, never below 1. A first locked section of 3 gives
        // 2; with nothing locked, -1 becomes -2 and is raised to 1.
        return Math.Max(GetMaxLockSection() - 1, 1);
    }

    public int GetCurrenUnLockLevel()
    {
        // Turns the next level number into a zero-based list index, never below 0. A next level of
        // 5 gives 4, and an unknown section's -1 gives 0.
        return Math.Max(GetMaxLockLevel(GetCurrenUnLockSection()) - 1, 0);
    }


    public MapListData GetCacheMapListData(int section, int level)
    {
        if (m_cacheMapLevelList == null)
        {
            return null;
        }

        if (!m_cacheMapLevelList.ContainsKey(section))
        {
            return null;
        }

        // level is a list index here, so an index outside the list throws
        // ArgumentOutOfRangeException before the null check is reached.
        if (m_cacheMapLevelList[section][level] == null)
        {
            return null;
        }

      
        return m_cacheMapLevelList[section][level];
    }

    public List<MapListData> GetCacheMapListDataList(int section)
    {
        if (m_cacheMapLevelList == null)
        {
            return null;
        }

        if (!m_cacheMapLevelList.ContainsKey(section))
        {
            return null;
        }

       

        return m_cacheMapLevelList[section];
    }

   

    public void SetUnLock(int section , int level, int star)
    {
        // The section must be cached; otherwise GetCacheMapListData returns null and the
        // assignment below throws.
        var map = GetCacheMapListData(section, level);
        map.Star = star;
    }

    public bool ISFirstUnLock(int section , int level)
    {
        var map = GetCacheMapListData(section, level);
        // Reads the Islock value copied when the cache was filled; later UpdateLevelUnLock calls
        // do not change it.
        return map.Islock == 1 ? true : false;
    }

    public int GetCacheUnlockIndex(int section)
    {
        // Index of the first cached entry with no stars, or -1 when every entry has at least one
        // star. The section must already be cached.
        return GetCacheMapListDataList(section).FindIndex(item => item.Star <= 0);
    }

    #endregion
}
