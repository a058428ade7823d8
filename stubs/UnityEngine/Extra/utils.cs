// Stand-in for Unity's SleepTimeout (UnityEngine): the two constants that Screen.sleepTimeout takes.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
