namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Errors those may occured during a polling/WebSocket upgrade process.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// Unknown or not supported transport.
        /// </summary>
        UnknownTransport,

        /// <summary>
        /// Client request for a nonexisting sid.
        /// </summary>
        UnknownSid,

        /// <summary>
        /// GET method not permitted.
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// Unexpected query parameters or missing j= parameter.
        /// </summary>
        BadRequest,

        /// <summary>
        /// This may indicate a server misconfiguration or a bug.
        /// </summary>
        Internal,

        /// <summary>
        /// User errors.
        /// </summary>
        User,

        /// <summary>
        /// General errors reported by the server.
        /// </summary>
        Custom
    };
}
