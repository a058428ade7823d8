/*
 * Pairs a message key with its typed payload for queuing.
 */
namespace Client.Messaging.Bus
{
    public struct Message<T>
    {
        public string MessageKey { get; set; }

        public T MessageObject { get; set; }
    }
}
