using System.Security.Cryptography;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Possible states of the WebSocket object.
    /// </summary>
    public enum WebSocketStates : byte
    {
        /// <summary>
        /// The enum is byte-backed. Connecting is 0 and the default, and Unknown is last at 4.
        /// </summary>
        Connecting,
        Open,
        Closing,
        Closed,
        Unknown
    }
}
