/*
 * Extension methods giving a Unity GameObject a MessageBusSubscriber component, reusing an
 * existing one before adding a new one.
 */
using UnityEngine;

using Client.Messaging.Extensions;

// ReSharper disable once CheckNamespace
namespace Client.Messaging
{
    public static class MessageBusGameObjectExtensions
	{
		public static MessageBusSubscriber SubcribeToMessage<T>(this GameObject gameObject, string messageKey)
		{
			var subscriber = gameObject.GetComponent<MessageBusSubscriber>();
			// Repeated calls on one object subscribe through the same component instead of
			// stacking new ones.
			if (subscriber == null) subscriber = gameObject.AddComponent<MessageBusSubscriber>();
			subscriber.Subcribe<T>(messageKey);

			return subscriber;
		}

		public static MessageBusSubscriber CreateSubscriber(this GameObject gameObject)
		{
			var subscriber = gameObject.GetComponent<MessageBusSubscriber>();
			return subscriber != null ? subscriber : gameObject.AddComponent<MessageBusSubscriber>();
		}

		/// <summary>
		/// Never adds a component, so returns null when none is attached.
		/// </summary>
		public static MessageBusSubscriber GetSubscriber(this GameObject gameObject)
		{
			return gameObject.GetComponent<MessageBusSubscriber>();
		}
	}
}
