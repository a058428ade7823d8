/*
 * Holds a message key and its typed message for event handlers.
 */
namespace Client.Messaging.Bus
{
    public class MessageReceivedEventArgs<T>
    {
        public string MessageKey { get; set; }

        public T Message { get; set; }
    }
}
