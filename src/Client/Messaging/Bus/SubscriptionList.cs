using System;
using Client.Messaging.Bus.Base;
using Client.Messaging.Collections;

namespace Client.Messaging.Bus
{
    /// <summary>
    /// Holds the weakly referenced subscriptions for one message key, keyed by GetHashCode.
    /// </summary>
    internal class SubscriptionList<T>
    {
        internal long SubscriptionCount
        {
            get { return this._subscriptions.ActiveCount; }
        }

        internal readonly Type MessageType = typeof(T);

        /// <summary>
        /// A collection of weak references, used to store the message subscriptions. This
        /// allows subscriptions to be easily garbage collected without memory usage creep.
        /// </summary>
        private readonly WeakCollection<MessageSubscription<T>> _subscriptions;

        internal SubscriptionList()
        {
            this._subscriptions = new WeakCollection<MessageSubscription<T>>();
        }

        /// <summary>
        /// Checks if the subscription has already been subscribed
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        internal bool AlreadySubscribed(MessageSubscription<T> subscription)
        {
            return this._subscriptions.Contains(subscription);
        }


        /// <summary>
        /// Adds a subscription to the receiver list
        /// </summary>
        /// <param name="subscription"></param>
        internal void AddSubscription(MessageSubscription<T> subscription)
        {
            // Skips duplicates by hash code, which also keeps WeakCollection.Add from throwing.
            if (this.AlreadySubscribed(subscription) == false) { this._subscriptions.Add(subscription); }
        }

        /// <summary>
        /// Removes the supplied subscription.
        /// </summary>
        /// <param name="subscription"></param>
        internal void RemoveSubscription(MessageSubscription<T> subscription)
        {
            this._subscriptions.Remove(subscription);
        }

        internal void RemoveSubscription(IMessageSubscription subscription)
        {
            // Removes by hash code, so any entry sharing that hash code is removed.
            this._subscriptions.Remove(subscription.GetHashCode());
        }

        internal void ClearSubscriptions()
        {
            this._subscriptions.Clear();
        }

        internal void AddMessage(string messageKey, T message)
        {
            // Only live subscriptions receive the message. Handlers run inside this loop, so they
            // must not subscribe or unsubscribe on this key.
            foreach (MessageSubscription<T> subscription in this._subscriptions.Values)
                subscription.AddMessage(messageKey, message);
        }
    }
}
