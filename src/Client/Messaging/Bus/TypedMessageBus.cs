/*
 * Holds the subscription lists for one message type, keyed by message key, and lets the manager
 * clear them or unsubscribe from them without knowing T.
 */
using System.Collections.Generic;
using Client.Messaging.Bus.Base;

namespace Client.Messaging.Bus
{
    internal sealed class TypedMessageBus<T> : IMessageBus
    {
        internal TypedMessageBus()
        {
            this.MessageSubscriptions = new Dictionary<string, SubscriptionList<T>>();
        }

        internal Dictionary<string, SubscriptionList<T>> MessageSubscriptions;

        public void ClearSubscriptions()
        {
            foreach (KeyValuePair<string, SubscriptionList<T>> pair in this.MessageSubscriptions)
                pair.Value.ClearSubscriptions();

            this.MessageSubscriptions.Clear();
        }

        public void RemoveSubscription(IMessageSubscription subscription)
        {
            foreach (SubscriptionList<T> list in this.MessageSubscriptions.Values)
            {
                // Every list here has MessageType typeof(T), so only subscriptions of the same
                // type are removed, matched by hash code.
                if (list.MessageType == subscription.MessageType) { list.RemoveSubscription(subscription); }
            }
        }
    }
}
