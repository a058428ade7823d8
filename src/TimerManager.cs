using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 计时器管理
/// Timelines count in seconds of game time (Time.deltaTime, so they follow Time.timeScale) and are
/// advanced by Update once a frame from ClientManager.MainLoop. Register and UnRegister may be
/// called from any thread; callbacks run in Update.
/// </summary>
public class TimerManager
{
    private static TimerManager s_Singleton;

    private List<TimeLine> m_TimeLines = new List<TimeLine>();
    private Dictionary<ulong, TimeLine> m_Permanents = new Dictionary<ulong, TimeLine>();
    private ulong m_PermanentId = 0;
    private object m_Lock = new object();

    /// <summary>
    /// The newest instance becomes the Singleton.
    /// </summary>
    public TimerManager()
    {
        s_Singleton = this;
    }

    public static TimerManager Singleton
    {
        get
        {
            if (s_Singleton == null)
            {
                new TimerManager();
            }
            return s_Singleton;
        }
    }

    /// <summary>
    /// 注册计时器
    /// </summary>
    /// <param name="duration">总时长（秒）</param>
    /// <param name="callback">回调</param>
    /// <param name="autoRemove">结束后自动移除</param>
    public static TimeLine Register(long duration, TimeCallback callback, bool autoRemove = true)
    {
        TimeLine timeLine = new TimeLine(duration, callback, autoRemove);
        Singleton.Add(timeLine);
        return timeLine;
    }

    public static void UnRegister(TimeLine timeLine)
    {
        if (timeLine == null)
        {
            return;
        }
        timeLine.isRemoved = true;
        Singleton.Remove(timeLine);
    }

    /// <summary>
    /// Calls the action every interval seconds until UnRegister with the returned id.
    /// </summary>
    public static ulong RegisterPermanent(int interval, Action callback)
    {
        TimeLine timeLine = new TimeLine(long.MaxValue, (line) => { callback(); }, false);
        timeLine.CallbackInterval = interval;
        TimerManager manager = Singleton;
        lock (manager.m_Lock)
        {
            ulong id = ++manager.m_PermanentId;
            manager.m_Permanents.Add(id, timeLine);
            manager.m_TimeLines.Add(timeLine);
            return id;
        }
    }

    public static void UnRegister(ulong id)
    {
        TimerManager manager = Singleton;
        TimeLine timeLine;
        lock (manager.m_Lock)
        {
            if (!manager.m_Permanents.TryGetValue(id, out timeLine))
            {
                return;
            }
            manager.m_Permanents.Remove(id);
        }
        UnRegister(timeLine);
    }

    /// <summary>
    /// Drops every timeline without calling it.
    /// </summary>
    public static void Clear()
    {
        TimerManager manager = Singleton;
        lock (manager.m_Lock)
        {
            foreach (TimeLine timeLine in manager.m_TimeLines)
            {
                timeLine.isRemoved = true;
            }
            manager.m_TimeLines.Clear();
            manager.m_Permanents.Clear();
        }
    }

    /// <summary>
    /// Advances every timeline by this frame's time. A timeline registered during the pass starts
    /// on the next frame.
    /// </summary>
    public void Update()
    {
        TimeLine[] timeLines;
        lock (m_Lock)
        {
            timeLines = m_TimeLines.ToArray();
        }
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < timeLines.Length; i++)
        {
            TimeLine timeLine = timeLines[i];
            timeLine.Tick(deltaTime);
            if (timeLine.isFinished && timeLine.autoRemove)
            {
                Remove(timeLine);
            }
        }
    }

    private void Add(TimeLine timeLine)
    {
        lock (m_Lock)
        {
            m_TimeLines.Add(timeLine);
        }
    }

    private void Remove(TimeLine timeLine)
    {
        lock (m_Lock)
        {
            m_TimeLines.Remove(timeLine);
        }
    }
}
