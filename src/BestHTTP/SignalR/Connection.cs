using System;
using BestHTTP.Timings;
using BestHTTP.SignalR.Messages;
using BestHTTP.SignalR.Transports;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;
using BestHTTP.SignalR.Hubs;
using BestHTTP.Extensions;
using BestHTTP.Core;


namespace BestHTTP.SignalR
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
        /// State for the negitation process.
        /// </summary>
        Negotiating,

        /// <summary>
        /// In this state the plugin is connecting to the server.
        /// </summary>
        Connecting,

        /// <summary>
        /// At this state the plugin is connected.
        /// </summary>
        Connected,

        /// <summary>
        /// The plugin lost the connection to the server and trying to reconnect.
        /// </summary>
        Reconnecting,

        /// <summary>
        /// Connection to the server are closed.
        /// </summary>
        Closed
    }

    /// <summary>
    /// Supported versions of the SignalR protocol.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        /// <summary>
        /// The enum is byte-backed. Protocol_2_0 is 0 and is the default, and appending versions
        /// keeps the existing values stable.
        /// </summary>
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }

    /// <summary>
    /// Types of the requests the connection sends to the server.
    /// </summary>
    public enum RequestTypes
    {
        /// <summary>
        /// These values reach OnPrepareRequestDelegate, so a handler can tell which kind of request
        /// it is altering. Reordering them changes the numbers a handler might compare against.
        /// </summary>
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// Available transport types.
    /// </summary>
    public enum TransportTypes
    {
        /// <summary>
        /// This TransportTypes is distinct from the SignalRCore and SocketIO enums of the same
        /// name. They live in separate namespaces and do not convert into one another.
        /// </summary>
        WebSocket,
        ServerSentEvents,
        LongPoll
    }

    /// <summary>
    /// Delegate declaration for state change events.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// Delegate type for the OnConnected event.
    /// </summary>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// Delegate type for the  OnClosed event.
    /// </summary>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// Delegate type for the  OnError event.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// Delegate type for the custom event.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// Delegate type for preparing a request before it's sent.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
