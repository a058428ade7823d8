/// <summary>
/// One timer of TimerManager. It counts whole seconds of game time, from 0 up to its duration.
/// Its callback runs every CallbackInterval seconds (0 means only at the end) and once when the
/// end is reached; CurrentDate then holds the seconds counted so far.
/// </summary>
public class TimeLine
{
    private long m_Duration;
    private TimeCallback m_Callback;
    private bool m_AutoRemove;
    private int m_CallbackInterval;
    private float m_Time;
    private long m_CurrentDate;
    private bool m_IsPause;
    private bool m_IsFinished;
    private bool m_IsRemoved;

    internal TimeLine(long duration, TimeCallback callback, bool autoRemove)
    {
        m_Duration = duration;
        m_Callback = callback;
        m_AutoRemove = autoRemove;
        m_CallbackInterval = 0;
        Reset();
    }

    /// <summary>
    /// 回调间隔（秒）
    /// </summary>
    public int CallbackInterval
    {
        get { return m_CallbackInterval; }
        set { m_CallbackInterval = value; }
    }

    /// <summary>
    /// 已经过的秒数
    /// </summary>
    public long CurrentDate
    {
        get { return m_CurrentDate; }
    }

    /// <summary>
    /// An ended timeline that TimerManager removes by itself; the others stay until UnRegister.
    /// </summary>
    internal bool autoRemove
    {
        get { return m_AutoRemove; }
    }

    internal bool isRemoved
    {
        get { return m_IsRemoved; }
        set { m_IsRemoved = value; }
    }

    internal bool isFinished
    {
        get { return m_IsFinished; }
    }

    public bool IsEnd()
    {
        return m_CurrentDate >= m_Duration;
    }

    public void Pause()
    {
        m_IsPause = true;
    }

    public void Resume()
    {
        m_IsPause = false;
    }

    /// <summary>
    /// Counts again from 0 and runs.
    /// </summary>
    public void Reset()
    {
        m_Time = 0f;
        m_CurrentDate = 0;
        m_IsPause = false;
        m_IsFinished = false;
    }

    /// <summary>
    /// Advances by deltaTime seconds and calls back for each whole second that is due. The
    /// callback may pause, reset or unregister this timeline, which stops the count at once.
    /// </summary>
    internal void Tick(float deltaTime)
    {
        if (m_IsPause || m_IsFinished || m_IsRemoved)
        {
            return;
        }
        m_Time += deltaTime;
        while (!m_IsPause && !m_IsFinished && !m_IsRemoved && m_CurrentDate < System.Math.Min((long)m_Time, m_Duration))
        {
            m_CurrentDate++;
            m_IsFinished = IsEnd();
            if (m_IsFinished || (m_CallbackInterval > 0 && m_CurrentDate % m_CallbackInterval == 0))
            {
                Call();
            }
        }
        // A duration of 0 ends on the first tick.
        if (!m_IsPause && !m_IsFinished && !m_IsRemoved && IsEnd())
        {
            m_IsFinished = true;
            Call();
        }
    }

    private void Call()
    {
        if (m_Callback != null)
        {
            m_Callback(this);
        }
    }
}
