/*
 * Abstract base for an item owned by a MessageBusSubscriber. It holds the item's update interval,
 * processing type, active flag and options, and subclasses supply message processing and the
 * underlying subscription.
 */
using Client.Messaging.Extensions.Types;

namespace Client.Messaging.Extensions
{
    public abstract class SubscriberItemBase
    {
        internal MessageBusSubscriber Subscriber
        {
            get;
            set;
        }

        /// <summary>
        /// Private, so subclasses must go through the constructor that takes the owning subscriber.
        /// </summary>
        private SubscriberItemBase()
        {
        }

        protected SubscriberItemBase(MessageBusSubscriber subscriber)
        {
            this.Subscriber = subscriber;
        }

        public Types.UpdateInterval UpdateInterval
        {
            get { return this._updateInterval; }
            set { this._updateInterval = value; }
        }

        public abstract ProcessingType ProcessingType { get; set; }
        public abstract bool Active { get; set; }

        private readonly SubscriberItemOptions _options = new SubscriberItemOptions();

        public SubscriberItemOptions Options
        {
            get { return this._options; }
        }

        /// <summary>
        /// New items default to the Update interval.
        /// </summary>
        private UpdateInterval _updateInterval = UpdateInterval.Update;

        public abstract void ClearMessages();

        protected internal abstract void ProcessMessages(MessageBusSubscriber subscriber);

        protected internal abstract Bus.Base.IMessageSubscription GetSubscriptionAsInterface();
    }

    public sealed class SubscriberItemOptions
    {
        /// <summary>
        /// All four options start enabled.
        /// </summary>
        public bool ClearMessagesOnSuspend = true;
        public bool ClearMessagesOnDeactivate = true;
        public bool DisableOnDeactivate = true;
        public bool EnableOnActivate = true;
    }
}
