/*
 * Holds the player's growth counters and announces every change on the message bus. Each getter
 * reports a zero or negative stored value as 0. Each setter stores the raw value and publishes
 * that raw value under its own key, so setting -3 publishes -3 but reads back as 0. The life and
 * learning-card setters also copy the value into GameData.lifeData.MylifeResData. GameLifeData's
 * MylifeResData setter calls these two setters in turn.
 */
using Client;
using Client.Framework;

public class GameGrowthNumData
{
    private int m_Ability;
    private int m_AbilityNext;
    private int m_GoldCoins;
    private int m_LifeCount;
    private int m_LearningCard;

    public int Ability
    {
        get
        {
            if (m_Ability <= 0)
            {
                return 0;
            }
            else
            {
                return m_Ability;
            }
        }
        set
        {
            m_Ability = value;
            AddMessage("update_Ability", m_Ability);
        }
    }

    public int AbilityNext
    {
        get
        {
            if (m_AbilityNext <= 0)
            {
                return 0;
            }
            else
            {
                return m_AbilityNext;
            }
        }
        set
        {
            m_AbilityNext = value;
            AddMessage("update_AbilityNext", m_AbilityNext);
        }
    }

    public int GoldCoins
    {
        get
        {
            if (m_GoldCoins <= 0)
            {
                return 0;
            }
            return m_GoldCoins;
        }

        set
        {
            m_GoldCoins = value;
            AddMessage("update_goldCoin", m_GoldCoins);
        }
    }

    public int LifeCount
    {
        get
        {
            if (m_LifeCount <= 0)
            {
                return 0;
            }
            return m_LifeCount;
        }

        set
        {
            m_LifeCount = value;
            // Ten or more lives stops the refill countdown. lifeCountDown is zeroed before
            // lifeCount is copied, so setting 10 writes lifeCountDown 0 and lifeCount 10.
            if (m_LifeCount >= 10)
            {
                GameData.lifeData.MylifeResData.lifeCountDown = 0;
            }
            GameData.lifeData.MylifeResData.lifeCount = m_LifeCount;
            AddMessage("update_lifeCount", m_LifeCount);
        }
    }



    public int LearningCard
    {
        get
        {
            if (m_LearningCard <= 0)
            {
                return 0;
            }
            return m_LearningCard;
        }

        set
        {
            m_LearningCard = value;
            GameData.lifeData.MylifeResData.learningCard = m_LearningCard;
            AddMessage("update_learningCard", m_LearningCard);
        }
    }

    /// <summary>
    /// Passes the key and value unchanged to MessageBusManager.AddMessage; every setter here calls
    /// it after storing the new value.
    /// </summary>
    protected void AddMessage<K>(string messageKey, K message)
    {
        Client.Messaging.Bus.MessageBusManager.AddMessage<K>(messageKey, message);
    }


}
