/*
 * Holds the player's profile, ability rank, invite log and purchase responses. It also caches head
 * sprites by integer key and parses server JSON lists of update files and share images, which can
 * then be looked up by type. Setting userProfileRsp rebuilds AchievementDesList, ten display
 * strings taken from that profile. Other members read or adjust the stored responses directly, so
 * each response must be set first. PlayerInfoParam is a separate plain holder for one player's
 * display values.
 */
using Client;
using Client.Framework;
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayerInfoParam
{
    public string UserName;
    public string UserId;
    public bool IsSelf;
    public string HeadPhoto;
    public int AbilityValue;


}

public class GamePlayerInfoData
{
    public MyAlibityRankRsp myAlibityRankRsp
    {
        get
        {
            return m_myAlibityRankRes;
        }
        set
        {
            m_myAlibityRankRes = value;
        }
    }

    public UserProfile2Rsp userProfileRsp
    {
        get { return m_userProfileRsp; }
        set {
            m_userProfileRsp = value;
            // The achievement strings are rebuilt on every assignment, so assigning null fails
            // inside InitAchievementDes.
            InitAchievementDes();
        }
    }

    public InviteLogRsp inviteRsp
    {
        get { return m_inviteRsp; }
        set {
            m_inviteRsp = value;
        }
    }

    public BuyCourseRsp buyCourseRsp
    {
        get { return m_buyCourseRsp; }
        set { m_buyCourseRsp = value; }
    }

    public GenerateTokenRsp BuyCourseTokenRsp
    {
        get
        {
            return m_buyCourseTokenRsp;
        }
        set
        {
            m_buyCourseTokenRsp = value;
        }
    }

    public List<ShareImageData> ShareImageDataList
    {
        get
        {
            return m_ShareImageDatas;
        }
    }

    public List<UpdateFileData> UpdateFileDataList
    {
        get
        {
            return m_UpdateFileDatas;
        }
    }

    public string applePayType
    {
        get
        {
            return m_ApplePayType;
        }
        set
        {
            m_ApplePayType = value;
        }
    }



    #region HeadImg


    public Dictionary<int, Sprite> CachaHeadImg
    {
        get { return m_cachaHeadImg; }
        set { m_cachaHeadImg = value; }
    }

    public Sprite GetHeadImage(int key)
    {
        if (m_cachaHeadImg == null)
        {
            return null;
        }

        if (m_cachaHeadImg.ContainsKey(key))
        {
            return m_cachaHeadImg[key];
        }

        return null;
    }

    public void SetHeadImage(int key, Sprite img)
    {

        if (m_cachaHeadImg == null)
        {
            m_cachaHeadImg = new Dictionary<int, Sprite>();
        }

        // The first sprite stored for a key is kept; later calls with the same key are ignored.
        if (!m_cachaHeadImg.ContainsKey(key))
        {
            m_cachaHeadImg.Add(key, img);
        }


    }

    public bool IsHaveSave(int key)
    {
        if (m_cachaHeadImg == null)
        {
            return false;
        }
        return m_cachaHeadImg.ContainsKey(key);
    }
    #endregion

    public string GetAbilityDse()
    {
        // Requires userProfileRsp to be set. Formats the current and next ability values with
        // StringUtils.GetDivideText.
        return StringUtils.GetDivideText(m_userProfileRsp.abilityValue, m_userProfileRsp.nextAbilityValue);
    }


    /// <summary>
    /// Starts as an empty dictionary, so SetHeadImage and the lookups work before CachaHeadImg is
    /// ever assigned. If null is assigned, lookups return null or false until SetHeadImage
    /// recreates it.
    /// </summary>
    Dictionary<int, Sprite> m_cachaHeadImg = new Dictionary<int, Sprite>();


    public List<string> AchievementDesList = new List<string>();
    private void InitAchievementDes()
    {
        if(AchievementDesList == null)
        {
            AchievementDesList = new List<string>();
        }
        // Cleared and refilled in a fixed order, so positions are stable. Index 0 is throughCount,
        // 3 is totalCodeTime divided by 1000 in the %hh:%mm pattern, 4 is passRate with a percent
        // sign, and 9 is workCount.
        AchievementDesList.Clear();
        AchievementDesList.Add(m_userProfileRsp.throughCount.ToString());
        AchievementDesList.Add(m_userProfileRsp.throughTimes.ToString());
        AchievementDesList.Add(m_userProfileRsp.totalCodeRows.ToString());
        AchievementDesList.Add(TimeUtils.GetTimeStringV2("%hh:%mm", m_userProfileRsp.totalCodeTime / 1000));
        AchievementDesList.Add(StringUtils.AddText(m_userProfileRsp.passRate.ToString(), "%"));

        AchievementDesList.Add(m_userProfileRsp.avgLosetimes.ToString());
        AchievementDesList.Add(m_userProfileRsp.totalStars.ToString());
        AchievementDesList.Add(m_userProfileRsp.avgStar.ToString());
        AchievementDesList.Add(m_userProfileRsp.totalPraiseCount.ToString());
        AchievementDesList.Add(m_userProfileRsp.workCount.ToString());
    }

    public void UpdateMyAlibityData(int alibity)
    {
        if(m_myAlibityRankRes != null)
        {
            // Adds alibity as a delta to the stored ability value; does nothing before a rank
            // response is set.
            m_myAlibityRankRes.abilityValue += alibity;
        }
    }

    public void UpdateMyAlibityLevel()
    {
        if (m_myAlibityRankRes != null)
        {
            m_myAlibityRankRes.abilityLevel++;
        }
    }


    public int GetCanHelpCount()
    {
        int count = 0;
        if (m_inviteRsp == null || m_inviteRsp.data == null)
        {
            return count;
        }

        foreach (var item in m_inviteRsp.data)
        {
            // Counts invite entries whose IsHelp is 0.
            if (item.IsHelp == 0)
            {
                count++;
            }

        }

        return count;
    }

    public void PauseJsonUpdateFileDataList(string jsonStr)
    {
        List<UpdateFileData> updateFileDataList = new List<UpdateFileData>();
        // A null or empty string leaves the previous list in place; otherwise the newly parsed
        // list replaces it.
        if (!string.IsNullOrEmpty(jsonStr))
        {
            MJson.ParseArray<UpdateFileData>(UJson.ToObject(jsonStr), ref updateFileDataList);
            m_UpdateFileDatas = updateFileDataList;
        }
    }

    public void PauseJsonShareImageDataList(string jsonStr)
    {
        List<ShareImageData> shareImageDataList = new List<ShareImageData>();
        if (!string.IsNullOrEmpty(jsonStr))
        {
            MJson.ParseArray<ShareImageData>(UJson.ToObject(jsonStr), ref shareImageDataList);
            m_ShareImageDatas = shareImageDataList;
        }
    }

    public UpdateFileData GetUpdateFileDataByType(string fileType)
    {
        if (m_UpdateFileDatas == null)
        {
            return null;
        }

        // Returns the first entry whose type equals fileType. A null or empty fileType, or no list
        // yet, returns null.
        if (!string.IsNullOrEmpty(fileType))
        {
            return m_UpdateFileDatas.Find((item) =>
             {
                 return item.type.Equals(fileType);
             });
        }
        return null;
    }

    public ShareImageData GetShareImageDataByType(string ImgType)
    {
        if (m_ShareImageDatas == null)
        {
            return null;
        }
        // Same lookup as GetUpdateFileDataByType, over the share image list.
        if (!string.IsNullOrEmpty(ImgType))
        {
            return m_ShareImageDatas.Find((item) =>
            {
                return item.type.Equals(ImgType);
            });
        }
        return null;
    }


    // ---------------
    private MyAlibityRankRsp m_myAlibityRankRes;
    private UserProfile2Rsp m_userProfileRsp;
    private InviteLogRsp m_inviteRsp;
    private BuyCourseRsp m_buyCourseRsp;
    private GenerateTokenRsp m_buyCourseTokenRsp;
    private List<ShareImageData> m_ShareImageDatas;
    private List<UpdateFileData> m_UpdateFileDatas;


    private string m_ApplePayType = null;


}
