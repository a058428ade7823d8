using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// 定时任务
    /// Millisecond timers on real time (not slowed by Time.timeScale), run by Tick once a frame from
    /// ClientManager.MainLoop. Id 0 is never given out, so DelTimer(0) does nothing.
    /// </summary>
    public static class TimeTaskManager
    {
        private class TimeTask
        {
            public uint id;
            public float nextTime;
            public float interval;
            public Action callback;
            /// <summary>
            /// Calls left; 0 or less means no limit.
            /// </summary>
            public int count;
        }

        private static uint s_TaskId = 0;
        private static List<TimeTask> s_Tasks = new List<TimeTask>();

        /// <summary>
        /// 添加定时任务
        /// </summary>
        /// <param name="delay">首次回调前的延迟（毫秒）</param>
        /// <param name="interval">之后每次回调的间隔（毫秒）</param>
        /// <param name="callback">回调</param>
        /// <param name="count">回调次数，0为不限</param>
        public static uint AddTimer(int delay, int interval, Action callback, int count = 0)
        {
            TimeTask task = new TimeTask();
            task.id = ++s_TaskId;
            task.nextTime = Time.realtimeSinceStartup + delay / 1000f;
            task.interval = interval / 1000f;
            task.callback = callback;
            task.count = count;
            s_Tasks.Add(task);
            return task.id;
        }

        public static void DelTimer(uint id)
        {
            s_Tasks.RemoveAll(task => task.id == id);
        }

        /// <summary>
        /// Runs every task that is due, once per call. A task may delete itself or others from its
        /// callback.
        /// </summary>
        public static void Tick()
        {
            float now = Time.realtimeSinceStartup;
            TimeTask[] tasks = s_Tasks.ToArray();
            for (int i = 0; i < tasks.Length; i++)
            {
                TimeTask task = tasks[i];
                if (task.nextTime > now || !s_Tasks.Contains(task))
                {
                    continue;
                }
                task.nextTime += task.interval;
                if (task.count > 0 && --task.count == 0)
                {
                    s_Tasks.Remove(task);
                }
                if (task.callback != null)
                {
                    task.callback();
                }
            }
        }
    }
}
