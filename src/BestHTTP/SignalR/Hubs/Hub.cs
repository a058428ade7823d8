using System;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    /// <summary>
    /// With params, a call that passes no extra arguments still gives the handler an empty array.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    /// <summary>
    /// Progress, result and failure handlers all get the originating ClientMessage. This lets a
    /// reply be tied back to the call that caused it, as IHubMessage.InvocationId describes.
    /// </summary>
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
    /// <summary>
    /// Failures come back as a FailureMessage paired with the original message, not as an
    /// exception.
    /// </summary>
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);

    /// <summary>
    /// Interface for hubs. Shipped hubs can implement custom logic the hub specific events received by theHubProxy (e.g. onStarted, onMessage,
    /// onClosed, onFailed etc.) and to other cross-hub messages.
    /// </summary>
    public interface IHub
    {
        /// <summary>
        /// A pointer to the connection.
        /// </summary>
        Connection Connection { get; set; }

        /// <summary>
        /// The server can send message that doesn't have assigned hub and method name, and doesn't have any callback invocation id. In this case
        /// a hub can process an OnMessageEvent.
        /// </summary>
        /// <param name="msg"></param>
        void OnMessage(IServerMessage msg);

        /// <summary>
        /// Called by the server with a method calls with hub and method name specified.
        /// </summary>
        void OnMethod(MethodCallMessage msg);

        /// <summary>
        /// The connection calls this method to send a registered message to the server.
        /// </summary>
        bool Call(ClientMessage msg);

        /// <summary>
        /// Returns true if the message was sent by the connection.
        /// </summary>
        bool HasSentMessageId(UInt64 id);

        /// <summary>
        /// Called before the connection close all associated hub instances.
        /// </summary>
        void Close();
    }
}
