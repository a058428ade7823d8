/*
 * Turns a sign-in response into per-day prize lists. Assigning UserSign records the weekly id and
 * day count, then parses the seven DayNprize JSON strings into WeekDataDic under keys 1 to 7.
 */
using Client.Framework;
using System.Collections.Generic;


public class GameWeekSignData
{
    public int CurrenDay = -1;
    public int CurrenId = -1;

    public UserSignRsp UserSign
    {
        get
        {
            return m_UserSign;
        }
        set
        {

            // Parsing runs before the response is stored. If parsing throws, UserSign keeps the
            // previous response while WeekDataDic may already be cleared.
            ParseData(value);
            m_UserSign = value;
        }
    }

    private void ParseData(UserSignRsp userSign)
    {
        if (WeekDataDic == null)
        {
            WeekDataDic = new Dictionary<int, List<PrizedetailData>>();
        }
        // Clearing first lets Dictionary.Add reuse keys 1 to 7 for each new response without a
        // duplicate-key exception.
        WeekDataDic.Clear();
        CurrenId = userSign.weekSign.Id;
        CurrenDay = userSign.days;
        WeekDataDic.Add(1 , JsonParse(userSign.weekSign.Day1prize));
        WeekDataDic.Add(2, JsonParse(userSign.weekSign.Day2prize));
        WeekDataDic.Add(3, JsonParse(userSign.weekSign.Day3prize));
        WeekDataDic.Add(4, JsonParse(userSign.weekSign.Day4prize));
        WeekDataDic.Add(5, JsonParse(userSign.weekSign.Day5prize));
        WeekDataDic.Add(6, JsonParse(userSign.weekSign.Day6prize));
        WeekDataDic.Add(7, JsonParse(userSign.weekSign.Day7prize));

    }

    private List<PrizedetailData> JsonParse(string jsonStr)
    {
        List<PrizedetailData> tmpList = new List<PrizedetailData>();
        if (!string.IsNullOrEmpty(jsonStr))
        {
            MJson.ParseArray<PrizedetailData>(UJson.ToObject(jsonStr), ref tmpList);
            return tmpList;
        }
        // A null or empty prize string yields null instead of an empty list, so a day's entry in
        // WeekDataDic can be null.
        return null;
    }

    private UserSignRsp m_UserSign;
    //key 1-7
    public Dictionary<int, List<PrizedetailData>> WeekDataDic = new Dictionary<int, List<PrizedetailData>>();

    
    public int GetId()
    {
        return CurrenId;
    }
    public int GetDay()
    {
        return CurrenDay;
    }

    /// <summary>
    /// Returns 7 after any response has been parsed, 0 before, and -1 only if WeekDataDic was set
    /// to null.
    /// </summary>
    public int GetWeekDataCount()
    {
        if(WeekDataDic == null)
        {
            return -1;
        }
        return WeekDataDic.Count;
    }

    public List<PrizedetailData> GetWeekSignPrizeDataByDay(int day)
    {
        if (WeekDataDic == null)
        {
            return null;
        }

        if (WeekDataDic.ContainsKey(day))
        {
            return WeekDataDic[day];
        }

        return null;

    }
}
