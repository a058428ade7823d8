using System;
using System.Threading;
using BestHTTP.Extensions;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;

namespace BestHTTP.Futures
{
    /// <summary>
    /// Represents a value in a future.
    /// </summary>
    public delegate void FutureCallback<T>(IFuture<T> future);

    /// <summary>
    /// Called when IFuture is abandoned.
    /// </summary>
    public delegate void FutureErrorCallback(Exception error);

    /// <summary>
    /// Represents the state of a future.
    /// </summary>
    public enum FutureState
    {
        // A future is in Pending state from its creation to its first callback invocation.
        Pending = 0,

        // Notify is processing callbacks and this is not the first callback.
        Processing,

        // The future value has been set and all associated callbacks have been invoked.
        Success,

        // The future was abandoned and OnError callback is set. Value cannot be set.
        Error
    } // enum FutureState

    /// <summary>
    /// Represents a value in a future.
    /// </summary>
    public delegate void FutureValueCallback<T>(T value);
}
