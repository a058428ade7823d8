namespace BestHTTP.SignalRCore.Messages
{
    /// <summary>
    /// As a struct it is copied on assignment, so editing a copy never changes the message it came
    /// from.
    /// </summary>
    public struct InvocationMessage
    {
        // Since JSON is case-sensitive, _all_ lowercase is used to match the SignalR Spec

        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}
