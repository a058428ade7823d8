/*
 * Declares the lifecycle states of an EventSource and the delegate types it uses to report general
 * events, messages, errors, retries and state changes.
 */
namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// Possible states of an EventSource object.
    /// </summary>
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }

    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    /// <summary>
    /// Unlike the other delegates here, this one returns a bool, so a handler gives a yes/no answer
    /// about the retry.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    /// <summary>
    /// Receives both the previous and the new state, so handlers can react to specific transitions.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
