/*
 * Window that shows a start time passed in as its parameter, split into a month-day label and an
 * hour-minute label.
 */
using Client.Framework;
using Client.UI;
using UnityEngine.UI;

namespace Client
{
    public class CourseNotStart : WWindow
    {
        public Text TimeDate;
        public Text TimeSeconds;

        protected override void Init()
        {
            base.Init();
        }

        protected override void OnShow()
        {
            // Expects the form "A-B-C D:E:F" and shows "B-C" and "D:E". A string missing the
            // space, a second '-' or a ':' throws on indexing. A null, empty or non-string
            // parameter leaves both labels as they were.
            string time = m_Param_ as string;
            if (!string.IsNullOrEmpty(time))
            {
                string[] times = time.Split(' ');
                string[] getDate = times[0].Split('-');
                TimeDate.text = getDate[1] + "-" + getDate[2];
                string[] getTime = times[1].Split(':');
                TimeSeconds.text = getTime[0] + ":" + getTime[1];
            }
        }

        public void Exit()
        {
            ToBack();
        }

        public void OnClick(int index)
        {
            UnityEngine.Debug.LogError(index);
        }
    }
}
