using System;
using BestHTTP.Extensions;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.JsonEncoders;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// The MessageTypes enum represents a message type from the server.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// This type of message sent by the server periodically if there is no other message during the configured timeout. It should be silently droped.
        /// </summary>
        KeepAlive,

        /// <summary>
        /// An event from an object/server.
        /// </summary>
        Data,

        /// <summary>
        /// A joined message of two or more server-messages.
        /// </summary>
        Multiple,

        /// <summary>
        /// Result of a method invoked by the client.
        /// </summary>
        Result,

        /// <summary>
        /// An error. E.g. method invokation error, message processing error.
        /// </summary>
        Failure,

        /// <summary>
        /// An object call from the server.
        /// </summary>
        MethodCall,

        /// <summary>
        /// Invokation progress report.
        /// </summary>
        Progress
    }
}

namespace BestHTTP.SignalR.Messages
{
    /// <summary>
    /// This interface is implemented by every server-side message and let the plugin to parse the message parts the way it's needed.
    /// </summary>
    public interface IServerMessage
    {
        /// <summary>
        /// The type of the server-side message.
        /// </summary>
        MessageTypes Type { get; }

        /// <summary>
        /// Called by the plugin when the message is parsed by the json decoder. It should do the message type specific work in this method. (E.g.: a method call message should
        /// extract the hub name, method name and parameters.)
        /// </summary>
        void Parse(object data);
    }
}
