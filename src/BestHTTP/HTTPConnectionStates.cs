namespace BestHTTP
{
    /// <summary>
    /// Implicit values: Initial 0, Free 6, AbortRequested 7, TimedOut 8, Closed 9. Reordering
    /// changes any numeric comparison.
    /// </summary>
    internal enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,

        WaitForProtocolShutdown,

        WaitForRecycle,

        Free,

        //From here all states is internal to the handlers
        AbortRequested,
        TimedOut,
        Closed
    }
}
