using System;
using BestHTTP.Extensions;
using BestHTTP.SignalR.Messages;
using BestHTTP.Timings;

namespace BestHTTP.SignalR.Transports
{
    /// <summary>
    /// Delegate type for TransportBase.OnTransportStateChanged events.
    /// </summary>
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
