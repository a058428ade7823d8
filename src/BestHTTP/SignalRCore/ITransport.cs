using System;

namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Transport support data format.
    /// </summary>
    public enum TransferModes
    {
        /// <summary>
        /// The values are explicit, so Binary stays 0 and Text stays 1 even if the members are
        /// reordered. They are not power-of-two flags, so one value holds a single mode.
        /// </summary>
        Binary = 0,
        Text = 1
    }

    /// <summary>
    /// The state of the transport.
    /// </summary>
    public enum TransportStates
    {
        /// <summary>
        /// First state of a transport.
        /// </summary>
        Initial,

        /// <summary>
        /// When the StartConnect() function called transport starts to connecting to the server and stays in this state until it established a connection . 
        /// </summary>
        Connecting,

        /// <summary>
        /// When a connection established it enters to Connected state.
        /// </summary>
        Connected,

        /// <summary>
        /// When the connection must be closed the process enters to the Closing state.
        /// </summary>
        Closing,

        /// <summary>
        /// When any error occur it enters to the Failed state.
        /// </summary>
        Failed,

        /// <summary>
        /// After the connection closed it enters to the Closed state.
        /// </summary>
        Closed
    }

    /// <summary>
    /// This enum is separate from the SignalR TransportTypes, which also lists ServerSentEvents and
    /// LongPoll.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// WebSocket is the only named member and also the value 0, so a default
        /// ITransport.TransportType reads as WebSocket.
        /// </summary>
        WebSocket
    }

    /// <summary>
    /// Common interface for transports. Because current transports are can handle only one subscriber we introduced this interface.
    /// </summary>
    public interface ITransport
    {
        /// <summary>
        /// The servers can send binary or text messages. This value is the combination of the supported ones.
        /// </summary>
        TransferModes TransferMode { get; }

        /// <summary>
        /// The type of the transport.
        /// </summary>
        TransportTypes TransportType { get; }

        /// <summary>
        /// Called when the transport's state changed.
        /// </summary>
        event Action<TransportStates, TransportStates> OnStateChanged;

        /// <summary>
        /// Current state of the transport.
        /// </summary>
        TransportStates State { get; }

        /// <summary>
        /// If an error occur it will be filled with a human-readable reason string. The value is undefined if there is no any error.
        /// </summary>
        string ErrorReason { get; }

        /// <summary>
        /// This function starts the connection process.
        /// </summary>
        void StartConnect();

        /// <summary>
        /// This function starts closing the connection to the server.
        /// </summary>
        void StartClose();

        /// <summary>
        /// This function will encode and send the message to the server.
        /// </summary>
        void Send(byte[] msg);
    }
}
