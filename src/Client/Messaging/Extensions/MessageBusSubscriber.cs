/*
 * Unity component that keeps one subscription item per message type in Subscriptions and registers
 * those items with Bus.MessageBusManager under message keys. It drains their pending messages in
 * Update, LateUpdate or FixedUpdate, according to each item's UpdateInterval. Suspension and the
 * GameObject's enable/disable cycle switch the items' Active flag and may clear their messages,
 * depending on each item's options. OnDestroy unregisters every item from all its keys and empties
 * the map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Messaging.Extensions
{
    public sealed class MessageBusSubscriber : MonoBehaviour
	{
		/// <summary>
		/// Keyed by typeof(T). Each value is the SubscriberItem&lt;T&gt; created for that type, so
		/// every key a type is subscribed to shares one subscription.
		/// </summary>
		internal Dictionary<Type, SubscriberItemBase> Subscriptions = new Dictionary<Type, SubscriberItemBase>();
		internal bool Suspended = false;
	
		public bool IsSuspended { get { return Suspended; } }


		internal static MessageBusSubscriber CreateSubscriber(GameObject go)
		{
			return go.AddComponent<MessageBusSubscriber>();
		}


		public void ClearMessages<T>()
		{
			var si = GetSubscriberItem<T>();
			
			if (si != null)
				si.Subscription.ClearMessages();
		}

		public void EnableSubscriptions()
		{
			Suspended = false;

			foreach (var si in Subscriptions.Values)
				si.Active = true;
		}

		public void SuspendSubscriptions()
		{
			Suspended = true;

			foreach (var si in Subscriptions.Values)
			{
				si.Active = false;

				if (si.Options.ClearMessagesOnSuspend)
					si.ClearMessages();
			}
		}

		public void Subcribe<T>(string messageKey)
		{
			var si = GetSubscriberItem<T>(true);
	
			// The item is created on first use, so calling this with several keys for one type
			// registers the same subscription under each key.
			Bus.MessageBusManager.Subscribe(si.Subscription, messageKey);
		}

		public void Unsubscribe<T>(string messageKey)
		{
			var si = GetSubscriberItem<T>();

			if (si != null)
				Bus.MessageBusManager.Unsubscribe(si.Subscription, messageKey);
		}

		public void UnsubscribeFromAllKeys<T>(bool destroySubscription)
		{
			var si = GetSubscriberItem<T>();

			if (si == null)
				return;

            Bus.MessageBusManager.UnsubscribeFromAllKeys(si.Subscription);

			if (!destroySubscription)
				return;

			// This runs only when destroying: pending messages are dropped and the type's entry is
			// removed, so a later Subcribe<T> starts from a new item.
			si.ClearMessages();

			if (Subscriptions.ContainsKey(si.Subscription.MessageType))
				Subscriptions.Remove(si.Subscription.MessageType);
		}


		public SubscriberItem<T> GetSubscriberItem<T>()
		{
			return GetSubscriberItem<T>(false);
		}

		public SubscriberItem<T> GetSubscriberItem<T>(bool createIfNotExists)
		{
            Type messageType = typeof(T);

            SubscriberItem<T> si;

			if (!Subscriptions.ContainsKey(messageType))
			{
				if (!createIfNotExists)
					return null;

				si = new SubscriberItem<T>(this);

				Subscriptions.Add(messageType, si);
			}
			else
			{
				// The entry was stored as a SubscriberItem<T> for this same typeof(T), so the cast
				// matches it.
				si = Subscriptions[messageType] as SubscriberItem<T>;
			}

			return si;
		}


		#region Unity Messages

		private void Update()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si.UpdateInterval == Types.UpdateInterval.Update)
					si.ProcessMessages(this);
			}
		}

		private void LateUpdate()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si.UpdateInterval == Types.UpdateInterval.LateUpdate)
					si.ProcessMessages(this);
			}
		}

		private void FixedUpdate()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si.UpdateInterval == Types.UpdateInterval.FixedUpdate)
					si.ProcessMessages(this);
			}
		}

		private void Reset()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si != null && si.GetSubscriptionAsInterface().HasMessages)
				{
					si.ClearMessages();
				}
			}
		}

		private void OnDestroy()
		{
			foreach (var si in Subscriptions.Values)
			{
				Bus.MessageBusManager.UnsubscribeFromAllKeys(si.GetSubscriptionAsInterface());
				si.ClearMessages();
			}

			Subscriptions.Clear();
		}

		private void OnDisable()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si.Options.DisableOnDeactivate)
					si.Active = false;

				if (si.Options.ClearMessagesOnDeactivate)
					si.ClearMessages();
			}
		}

		private void OnEnable()
		{
			foreach (var si in Subscriptions.Values)
			{
				if (si.Options.EnableOnActivate)
					si.Active = !Suspended;
			}
		}

		#endregion
	}
}
