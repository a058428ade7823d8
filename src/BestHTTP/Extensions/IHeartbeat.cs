using System;
using System.Threading;
using BestHTTP.PlatformSupport.Memory;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;

#if UNITY_WEBGL && !UNITY_EDITOR
    using Interlocked = BestHTTP.PlatformSupport.Threading.Interlocked;
#endif

namespace BestHTTP.Extensions
{
    /// <summary>
    /// An interface that let implementors to get called every time a <see cref="Heartbeat"/>'s update field is called.
    /// </summary>
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
