/*
 * Holds the latest week and all-time rank responses and returns their ranking lists and the
 * player's own entry.
 */
using Client;
using Client.Framework;
using System.Collections.Generic;

public class GameRankData
{
    public WeekRankRsp weekRank
    {
        get
        {
            return m_weekRank;
        }
        set
        {
            m_weekRank = value;
        }
    }
    public AllRankRsp allRank
    {
        get
        {
            return m_allRank;
        }
        set
        {
            m_allRank = value;
        }
    }


    public List<RankListData> GetAllRankList()
    {
        // These accessors read the stored response directly, so allRank or weekRank must be set
        // before the matching call.
        return m_allRank.data;
    }

    public RankListData GetMyRankByAll()
    {
        return m_allRank.myRank;
    }

    public List<RankListData> GetWeekRankList()
    {
        return m_weekRank.data;
    }

    public RankListData GetMyRankByWeek()
    {
        return m_weekRank.myRank;
    }






    private WeekRankRsp m_weekRank;
    private AllRankRsp m_allRank;





}
