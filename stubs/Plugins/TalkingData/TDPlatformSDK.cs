// Stand-in for the TalkingData platform SDK wrapper (TD_PlatformSDK): the game only imports the namespace and calls
// nothing in it; this empty class makes the namespace exist.
namespace TD_PlatformSDK
{
    public static class TDPlatformSDK
    {
    }
}
