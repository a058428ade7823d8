using UnityEngine;

namespace Client
{
    /// <summary>
    /// 屏幕设置
    /// </summary>
    public static class ResolutionUtils
    {
        /// <summary>
        /// Whether the device may dim and sleep the screen; false keeps it on, as during a live
        /// class.
        /// </summary>
        public static bool ScreenCanDarken
        {
            get { return Screen.sleepTimeout != SleepTimeout.NeverSleep; }
            set { Screen.sleepTimeout = value ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep; }
        }
    }
}
