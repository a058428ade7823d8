/*
 * Receives messages of type T for one or more keys. Each message goes to the OnMessageReceived
 * event, or is queued for polling through GetNextMessage when no handler is attached. When a
 * handler is present, queued messages are flushed first, so delivery stays in arrival order. The
 * queue is bounded by MaxMessages, and overflowing it drops the oldest messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Messaging.Bus.Base;

namespace Client.Messaging.Bus
{
    public class MessageSubscription<T> : SubscriptionBase
    {
        public delegate void MessageReceivedEventHandler(string messageKey, T message);

        public event MessageReceivedEventHandler OnMessageReceived;

        public long MessageCount
        {
            get { return this.Messages.LongCount(); }
        }

        public long MaxMessages
        {
            get { return this._maxMessages; }
            set { this.ChangeCapacity(value); }
        }

        private long _maxMessages = long.MaxValue;

        protected readonly Queue<Message<T>> Messages = new Queue<Message<T>>();


        public void AddMessage(string messageKey, T message)
        {
            // Inactive subscriptions discard messages instead of queuing them.
            if (this.Active == false) { return; }

            if (this.MessageCount == long.MaxValue) { this.Messages.Dequeue(); }

            if (this.OnMessageReceived != null)
            {
                while (this.MessageCount > 0)
                {
                    Message<T> msg = this.Messages.Dequeue();
                    this.OnMessageReceived(msg.MessageKey, msg.MessageObject);
                }

                this.OnMessageReceived(messageKey, message);
            }
            else
            {
                this.Messages.Enqueue(new Message<T>
                                      {
                                          MessageKey = messageKey,
                                          MessageObject = message
                                      });

                // Keeps the newest messages: with MaxMessages 2 and queue [a, b], adding c
                // enqueues it and then dequeues a, leaving [b, c].
                while (this.MessageCount > this.MaxMessages) { this.Messages.Dequeue(); }
            }
        }

        protected internal void ChangeCapacity(long capacity)
        {
            // Capacities below 1, including zero and negatives, become 1.
            this._maxMessages = Math.Max(capacity, 1);

            while (this.MessageCount > this._maxMessages)
                this.Messages.Dequeue();

            this.Messages.TrimExcess();
        }

        public Message<T> GetNextMessage()
        {
            // Throws InvalidOperationException when the queue is empty, so check HasMessages
            // first.
            return this.Messages.Dequeue();
        }

        public sealed override Type MessageType
        {
            get { return typeof(T); }
        }

        public sealed override bool HasMessages
        {
            get { return this.MessageCount > 0; }
        }

        public sealed override void ClearMessages()
        {
            this.Messages.Clear();
        }
    }
}
