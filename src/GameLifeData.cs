/*
 * Owns the current life response and runs the life refill countdown. Assigning MylifeResData
 * pushes lifeCount and learningCard into GameData.growthNumData, whose setters publish messages
 * and write the values back into GameData.lifeData.MylifeResData. StartLifeCountDown counts
 * lifeCountDown down with a TimeTaskManager timer whose id is kept in m_currenTimeId.
 */
using Client;
using Client.Framework;

public class GameLifeData
{
    private LifeRsp m_lifeRes;

    private uint m_currenTimeId;

    public LifeRsp MylifeResData
    {
        get
        {
            if (m_lifeRes == null)
            {
                m_lifeRes = new LifeRsp();
            }
            return m_lifeRes;
        }
        set
        {
            m_lifeRes = value;
            GameData.growthNumData.LifeCount = m_lifeRes.lifeCount;
            GameData.growthNumData.LearningCard = m_lifeRes.learningCard;
        }
    }

    public void StartLifeCountDown()
    {
        if (GameData.lifeData.MylifeResData.lifeCountDown > 0)
        {
            // The earlier timer id goes to DelTimer before the new timer is added, so each call
            // replaces the countdown timer instead of adding another one.
            TimeTaskManager.DelTimer(m_currenTimeId);
            m_currenTimeId = TimeTaskManager.AddTimer(0, 1000 , () => {
                // This is a post-decrement, so time holds the value before this tick. Example:
                // starting from 3602 the ticks see 3602, 3601 and 3600. At 3600 the life info is
                // requested again and the timer stops, leaving lifeCountDown at 3599.
                int time = GameData.lifeData.MylifeResData.lifeCountDown--;
                if (time <= 0)
                {
                    TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(true);
                    TimeTaskManager.DelTimer(m_currenTimeId);
                    m_currenTimeId = 0;

                } else if(time % 3600 == 0)
                {
                    TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(true);
                    TimeTaskManager.DelTimer(m_currenTimeId);
                    m_currenTimeId = 0;
                }
                AddMessage("update_lifeCountDown" , 1);
            } );
        }
    }
    protected void AddMessage<K>(string messageKey, K message)
    {
        Client.Messaging.Bus.MessageBusManager.AddMessage<K>(messageKey, message);
    }
}
