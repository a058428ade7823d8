namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Available transport types.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// Default transport, in case of any error the plugin fallback to this transport.
        /// </summary>
        Polling,

        /// <summary>
        /// Faster new transport available in socket.io v1.0.
        /// </summary>
        WebSocket
    }

    /// <summary>
    /// Connecting is 0, so an unset transport state reads as Connecting, not Closed.
    /// </summary>
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
