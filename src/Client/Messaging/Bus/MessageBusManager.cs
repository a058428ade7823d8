/*
 * Routes keyed messages to subscriptions through a two-level registry: BusList maps each message
 * type to a TypedMessageBus, and each bus maps a string key to a SubscriptionList of
 * MessageSubscription objects. Subscribe creates the bus and the key's list on demand. AddMessage,
 * counting and unsubscribing never create anything and return quietly when the type or key is
 * unknown. AddMessage hands the message to every subscription in the key's list, and each one
 * either delivers it to a handler or queues it. The non-generic unsubscribe finds the bus through
 * the subscription's MessageType, so callers need not know T.
 */
using System;
using System.Collections.Generic;
using Client.Messaging.Bus.Base;

namespace Client.Messaging.Bus
{
    public static class MessageBusManager
    {
        private static readonly Dictionary<Type, IMessageBus> BusList;

        static MessageBusManager()
        {
            BusList = new Dictionary<Type, IMessageBus>();
        }

        public static bool MessageKeyHasSubscribers<T>(string messageKey)
        {
            TypedMessageBus<T> bus = GetBus<T>(false);
            // Returns true as soon as the key has a list, even if that list is empty or its
            // subscriptions were cleared or collected.
            return bus != null && bus.MessageSubscriptions.ContainsKey(messageKey);
        }

        public static void AddMessage<T>(string messageKey, T message)
        {
            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null || bus.MessageSubscriptions.Count == 0 || bus.MessageSubscriptions.ContainsKey(messageKey) == false) { return; }

            SubscriptionList<T> sublist = bus.MessageSubscriptions[messageKey];

            // A null list stored under the key is dropped, so later calls skip it.
            if (sublist == null)
            {
                bus.MessageSubscriptions.Remove(messageKey);
                return;
            }

            sublist.AddMessage(messageKey, message);
        }

        /// <summary>
        /// Returns a subscription that is not attached to any key; pass it to Subscribe to receive
        /// messages.
        /// </summary>
        public static MessageSubscription<T> CreateSubscription<T>()
        {
            return new MessageSubscription<T>();
        }

        public static MessageSubscription<T> Subscribe<T>(string messageKey)
        {
            MessageSubscription<T> newSubscription = new MessageSubscription<T>();
            Subscribe(newSubscription, messageKey);
            return newSubscription;
        }

        public static void Subscribe<T>(MessageSubscription<T> subscription, string messageKey)
        {
            if (subscription == null) { throw new ArgumentNullException("subscription", "Parameter subscription cannot be null"); }
            if (messageKey == null) { throw new ArgumentNullException("messageKey", "Parameter messageKey cannot be null"); }

            TypedMessageBus<T> bus = GetBus<T>(true);
            EnsureSubscriptionList(bus, messageKey);
            // Subscribing the same subscription to the same key twice leaves one entry, because
            // the list skips a subscription it already holds.
            bus.MessageSubscriptions[messageKey].AddSubscription(subscription);
        }

        public static long SubscriberCount<T>(string messageKey)
        {
            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null || bus.MessageSubscriptions.Count == 0 || bus.MessageSubscriptions.ContainsKey(messageKey) == false) { return 0; }

            // Counts only the subscriptions whose weak references are still alive.
            return bus.MessageSubscriptions[messageKey].SubscriptionCount;
        }

        public static void UnsubscribeFromAllKeys<T>(MessageSubscription<T> subscription)
        {
            if (subscription == null) { return; }

            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null) { return; }

            // Removes the subscription from the list of every key for T; lists that become empty
            // stay registered.
            foreach (KeyValuePair<string, SubscriptionList<T>> pair in bus.MessageSubscriptions)
                pair.Value.RemoveSubscription(subscription);
        }

        public static void UnsubscribeFromAllKeys(IMessageSubscription subscription)
        {
            if (subscription == null) { return; }

            if (BusList.ContainsKey(subscription.MessageType) == false) { return; }

            IMessageBus bus = BusList[subscription.MessageType];
            if (bus == null) { return; }
            bus.RemoveSubscription(subscription);
        }

        public static void Unsubscribe<T>(MessageSubscription<T> subscription, string messageKey)
        {
            if (messageKey == null) { throw new ArgumentNullException("messageKey", "Parameter messageKey cannot be null"); }
            if (subscription == null) { return; }

            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null || bus.MessageSubscriptions.ContainsKey(messageKey) == false) { return; }

            bus.MessageSubscriptions[messageKey].RemoveSubscription(subscription);
        }

        public static void RemoveSubscribers<T>(string messageKey)
        {
            if (messageKey == null) { return; }

            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null || bus.MessageSubscriptions.ContainsKey(messageKey) == false) { return; }

            SubscriptionList<T> list = bus.MessageSubscriptions[messageKey];
            // Clears the subscriptions but keeps the key, so MessageKeyHasSubscribers still
            // reports true for it.
            if (list != null) { list.ClearSubscriptions(); }
        }

        public static void RemoveSubscriptionType<T>()
        {
            TypedMessageBus<T> bus = GetBus<T>(false);
            if (bus == null) { return; }

            foreach (KeyValuePair<string, SubscriptionList<T>> pair in bus.MessageSubscriptions)
                pair.Value.ClearSubscriptions();

            bus.MessageSubscriptions.Clear();
            // Unlike ClearSubscriptionService, this removes only the bus for T; a later
            // Subscribe<T> builds a new one.
            BusList.Remove(typeof(T));
        }

        public static void ClearSubscriptionService()
        {
            foreach (KeyValuePair<Type, IMessageBus> pair in BusList)
                pair.Value.ClearSubscriptions();

            BusList.Clear();
        }

        private static TypedMessageBus<T> GetBus<T>(bool createIfNotExists)
        {
            Type messageType = typeof(T);

            // The cast yields null if the stored bus is not a TypedMessageBus<T>.
            if (BusList.ContainsKey(messageType)) { return BusList[messageType] as TypedMessageBus<T>; }

            return createIfNotExists ? RegisterBus<T>() : null;
        }

        private static void EnsureSubscriptionList<T>(TypedMessageBus<T> bus, string messageKey)
        {
            if (bus.MessageSubscriptions.ContainsKey(messageKey) == false)
                bus.MessageSubscriptions.Add(messageKey, new SubscriptionList<T>());
        }

        private static TypedMessageBus<T> RegisterBus<T>()
        {
            Type messageType = typeof(T);
            // Checks the type again, so a bus that is already registered is returned instead of
            // making Add throw on a duplicate key.
            if (BusList.ContainsKey(messageType)) { return BusList[messageType] as TypedMessageBus<T>; }

            TypedMessageBus<T> newBus = new TypedMessageBus<T>();
            BusList.Add(typeof(T), newBus);
            return newBus;
        }
    }
}
