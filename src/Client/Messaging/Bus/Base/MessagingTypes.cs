/*
 * Contracts for a message bus and its subscriptions, plus enums for processing mode, update loop
 * timing and pool add results.
 */
using System;

namespace Client.Messaging.Bus.Base
{
    /// <summary>
    /// Internal, so this interface is visible only inside its own assembly, unlike the public
    /// subscription interface.
    /// </summary>
    internal interface IMessageBus
    {
        void ClearSubscriptions();

        void RemoveSubscription(IMessageSubscription subscription);
    }

    public interface IMessageSubscription
    {
        bool Active { get; set; }

        void ClearMessages();

        bool HasMessages { get; }

        Type MessageType { get; }
    }
}

namespace Client.Messaging.Extensions.Types
{
    /// <summary>
    /// Explicit values spaced by 10, as in UpdateInterval below.
    /// </summary>
    public enum ProcessingType
    {
        Bulk = 10,
        OnDemand = 20
    }

    public enum UpdateInterval
    {
        FixedUpdate = 10,
        LateUpdate = 20,
        Update = 30
    }
}

namespace Client.Messaging.Pool
{
    public enum AddPoolResult
    {
        Success,
        PoolKeyAlreadyExists
    }
}
