using System;

namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// Interface for all hub related messages(client and server too).
    /// </summary>
    public interface IHubMessage
    {
        /// <summary>
        /// Unique id that identifies one message and its result/failure/progress and status messages.
        /// </summary>
        UInt64 InvocationId { get; }
    }
}
