/*
 * Caches the DIY responses (config, banners, work lists, the popular and new-works rankings,
 * creations and the user's own works) as plain properties, and adds lookups over the cached
 * rankings. Lookups and praise updates search the cached data list with List.Find, so they act on
 * the first matching entry and change it in place. A missing response, a null data list or no
 * match gives null, -1 or no change instead of an exception.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework;

public class GameDIYClassData  
{
    public GetConfigData configData
    {
        get
        {
            return m_ConfigData;
        }
        set
        {
            m_ConfigData = value;
        }
    }

    public List<WCBannerListData> BannerData
    {
        get
        {
            return m_BannerData;
        }
        set
        {
            m_BannerData = value;
        }
    }

    public List<WorkInfoData> PopularListData
    {
        get
        {
            return m_popularList;
        }
        set
        {
            m_popularList = value;
        }
    }

    public List<WorkInfoData> TopNewListData
    {
        get
        {
            return m_TopNewList;
        }
        set
        {
            m_TopNewList = value;
        }
    }

    public List<WorkInfoData> TopPraiseRankListData
    {
        get
        {
            return m_TopPraiseRankList;
        }
        set
        {
            m_TopPraiseRankList = value;
        }
    }


    public PopularRankRsp PopularRankData
    {
        get
        {
            return m_popularRank;
        }
        set
        {
            m_popularRank = value;
        }
    }

    public NewWorksRsp NewWorksRankData
    {
        get
        {
            return m_NewWorksRank;
        }
        set
        {
            m_NewWorksRank = value;
        }
    }

    public PopularStarData PopularStarData
    {
        get
        {
            return m_PopularStar;
        }
        set
        {
            m_PopularStar = value;
        }
    }

    public CreationListRsp CreationListData
    {
        get
        {
            return m_CreationList;
        }
        set
        {
            m_CreationList = value;
        }
    }

    public MyWorksRsp MyWorksData
    {
        get
        {
            return m_MyWorksRsp;
        }
        set
        {
            m_MyWorksRsp = value;
        }
    }

    /// <summary>
    /// Searches the popular ranking by StudentId. Duplicate ids resolve to the first entry: for a
    /// list with ids 7, 3, 7, id 7 returns the entry at index 0.
    /// </summary>
    public DIYRankListData GetPopularRandData(int studendId)
    {
        if (m_popularRank == null)
        {
            return null;
        }
        if (m_popularRank.data == null)
        {
            return null;
        }
        return m_popularRank.data.Find((item) => 
        {
            return item.StudentId == studendId;
        });
    }
    /// <summary>
    /// Same null-tolerant search as GetPopularRandData, but over the new-works ranking.
    /// </summary>
    public DIYRankListData GetNewWorksRankData(int studendId)
    {
        if (m_NewWorksRank == null)
        {
            return null;
        }
        if (m_NewWorksRank.data == null)
        {
            return null;
        }
        return m_NewWorksRank.data.Find((item) =>
        {
            return item.StudentId == studendId;
        });
    }

    /// <summary>
    /// Marks the first popular-ranking entry for the student as praised in the cached data:
    /// PraiseCount 4 becomes 5 and IsPraise is set to 1. Calling it twice adds two.
    /// </summary>
    public void AddPraiseByPopular(int studendId)
    {
        if (m_popularRank == null)
        {
            return ;
        }
        if (m_popularRank.data == null)
        {
            return ;
        }
        var data = m_popularRank.data.Find((item) =>
        {
            return item.StudentId == studendId;
        });
        if(data != null)
        {
            data.PraiseCount ++;
            data.IsPraise = 1;
        }
    }
    /// <summary>
    /// Same in-place praise update, applied to the new-works ranking; the popular ranking is left
    /// untouched even when it holds the same student.
    /// </summary>
    public void AddPraiseByNewWorks(int studendId)
    {
        if (m_NewWorksRank == null)
        {
            return;
        }
        if (m_NewWorksRank.data == null)
        {
            return;
        }
        var data = m_NewWorksRank.data.Find((item) =>
        {
            return item.StudentId == studendId;
        });
        if (data != null)
        {
            data.PraiseCount ++;
            data.IsPraise = 1;
        }
    }


    /// <summary>
    /// Looks up by WorksId rather than StudentId, with the same null handling.
    /// </summary>
    public DIYRankListData GetMyWorksData(int workId)
    {
        if (m_MyWorksRsp == null)
        {
            return null;
        }
        if (m_MyWorksRsp.data == null)
        {
            return null;
        }
        return m_MyWorksRsp.data.Find((item) =>
        {
            return item.WorksId == workId;
        });
    }

    /// <summary>
    /// Returns the WorksId of the last entry in the cached list, or -1 when there is no response,
    /// no list or an empty list. With 3 entries it reads index 2; Max(0, ...) never changes the
    /// index, because Count is at least 1 here.
    /// </summary>
    public int GetMyWorksMinWorkId()
    {
        if (m_MyWorksRsp == null)
        {
            return -1;
        }
        if (m_MyWorksRsp.data == null)
        {
            return -1;
        }
        if (m_MyWorksRsp.data.Count == 0)
        {
            return -1;
        }
        return m_MyWorksRsp.data[System.Math.Max(0,m_MyWorksRsp.data.Count - 1)].WorksId;
    }

    private GetConfigData m_ConfigData;

    private List<WCBannerListData> m_BannerData;


    private List<WorkInfoData> m_popularList;
    private List<WorkInfoData> m_TopNewList;
    private List<WorkInfoData> m_TopPraiseRankList;

    private PopularRankRsp m_popularRank;

    private NewWorksRsp m_NewWorksRank;

    private PopularStarData m_PopularStar;

    private CreationListRsp m_CreationList;

    private MyWorksRsp m_MyWorksRsp;


}
