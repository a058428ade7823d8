/*
 * Delivers messages of type T from a wrapped MessageSubscription<T> to the OnMessagesReceived
 * event in one of two modes. In Bulk mode, messages wait in the subscription until ProcessMessages
 * drains them and raises the event once per message. In any other mode, the item hooks the
 * subscription's OnMessageReceived and forwards each message as it arrives. Active and
 * ClearMessages pass straight through to the subscription, and the base class reaches it through
 * GetSubscriptionAsInterface.
 */
using Client.Messaging.Bus;
using Client.Messaging.Bus.Base;
using Client.Messaging.Extensions.Types;

namespace Client.Messaging.Extensions
{
    public class SubscriberItem<T> : SubscriberItemBase
    {
        private readonly MessageSubscription<T> _subscription = new MessageSubscription<T>();

        /// <summary>
        /// Starts as Bulk with no handler hooked, which matches the setter's Bulk branch.
        /// </summary>
        private ProcessingType _processingType = ProcessingType.Bulk;

        public MessageSubscription<T> Subscription
        {
            get
            {
                return _subscription;
            }
        }

        public sealed override ProcessingType ProcessingType
        {
            get
            {
                return _processingType;
            }
            set
            {
                if (value == ProcessingType.Bulk)
                {
                    Subscription.OnMessageReceived -= ProcessMessageOnDemand;
                }
                else
                {
                    // Removing before adding keeps exactly one hook, so setting a non-Bulk type
                    // twice does not deliver each message twice.
                    Subscription.OnMessageReceived -= ProcessMessageOnDemand;
                    Subscription.OnMessageReceived += ProcessMessageOnDemand;
                }

                _processingType = value;
            }
        }

        public sealed override bool Active
        {
            get
            {
                return _subscription.Active;
            }
            set
            {
                _subscription.Active = value;
            }
        }

        public event MessageReceivedEventHandler OnMessagesReceived;

        protected internal SubscriberItem(MessageBusSubscriber subscriber)
            : base(subscriber) { }

        public sealed override void ClearMessages()
        {
            _subscription.ClearMessages();
        }

        protected internal sealed override void ProcessMessages(MessageBusSubscriber subscriber)
        {
            // Loops until the subscription reports empty. The handler is checked for each message,
            // so messages taken while nothing is attached are not delivered.
            while (_subscription.HasMessages)
            {
                var message = _subscription.GetNextMessage();
                if (OnMessagesReceived != null)
                {
                    OnMessagesReceived(message.MessageKey, message.MessageObject);
                }
            }
        }

        protected internal sealed override IMessageSubscription GetSubscriptionAsInterface()
        {
            return _subscription;
        }

        public virtual void ProcessMessages()
        {
            ProcessMessages(null);
        }

        private void ProcessMessageOnDemand(string messageKey, T message)
        {
            if (OnMessagesReceived != null)
            {
                OnMessagesReceived(messageKey, message);
            }
        }

        public delegate void MessageReceivedEventHandler(string messageKey, T message);
    }
}
