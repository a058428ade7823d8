/*
 * Abstract base for typed subscriptions that holds the Active flag, which is on by default; the
 * internal constructor limits subclasses to this assembly.
 */
using System;

namespace Client.Messaging.Bus.Base
{
    public abstract class SubscriptionBase : IMessageSubscription
    {
        private bool _active = true;

        internal SubscriptionBase()
        {
        }

        public bool Active
        {
            get { return this._active; }
            set { this._active = value; }
        }

        public abstract bool HasMessages { get; }

        public abstract Type MessageType { get; }

        public abstract void ClearMessages();
    }
}
