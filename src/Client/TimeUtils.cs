namespace Client
{
    /// <summary>
    /// 时间文本
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>
        /// Fills a pattern with a span of seconds: %hh is the whole hours, %mm the minutes and %ss
        /// the seconds left over, each at least two digits. "%hh:%mm" with 3700 gives "01:01".
        /// </summary>
        public static string GetTimeStringV2(string format, long seconds)
        {
            if (string.IsNullOrEmpty(format))
            {
                return string.Empty;
            }
            if (seconds < 0)
            {
                seconds = 0;
            }
            return format.Replace("%hh", (seconds / 3600).ToString("D2"))
                .Replace("%mm", (seconds % 3600 / 60).ToString("D2"))
                .Replace("%ss", (seconds % 60).ToString("D2"));
        }
    }
}
