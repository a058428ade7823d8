namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Possible Connection states.
    /// </summary>
    public enum ConnectionStates
    {
        /// <summary>
        /// This is the first state where the object initialized and is not connected.
        /// </summary>
        Initial,

        /// <summary>
        /// In this state the client does the authetication process.
        /// </summary>
        Authenticating,

        /// <summary>
        /// State for the negotiation process.
        /// </summary>
        Negotiating,

        /// <summary>
        /// At this state the plugin is connected.
        /// </summary>
        Connected,

        /// <summary>
        /// The closing process has been initiated.
        /// </summary>
        CloseInitiated,

        /// <summary>
        /// Connection to the server are closed.
        /// </summary>
        Closed
    }
}
