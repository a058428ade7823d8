/*
 * Bit flags that select which statistics to query, combined with bitwise OR.
 */
using BestHTTP.Extensions;
using BestHTTP.Timings;
using System;
using System.Collections.Concurrent;
using System.Threading;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;

namespace BestHTTP.Statistics
{
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 1,
        Cache = 2,
        Cookies = 4,

        /// <summary>
        /// Sets all eight bits, so it includes every defined flag.
        /// </summary>
        All = 0xFF
    }
}
