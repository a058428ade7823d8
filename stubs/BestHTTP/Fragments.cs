// Stand-in for the parts of BestHTTP that src/BestHTTP's fragments (SignalR, SignalR Core, Socket.IO, server-sent
// events, WebSocket, futures, connections) name but nothing in the game calls: the types exist so those files compile.
namespace BestHTTP.Core
{
    public interface IHTTPRequestHandler { }
}

namespace BestHTTP.Timings
{
    public sealed class TimingEvent { }
}

namespace BestHTTP
{
    public abstract class ConnectionBase { }
}

namespace BestHTTP.Connections
{
    public sealed class HTTPConnection : ConnectionBase { }
}

namespace BestHTTP.PlatformSupport.Memory
{
    /// <summary>
    /// Has no members here, while BestHTTP's BufferPool hands out pooled byte arrays and takes them
    /// back through Get and Release.
    /// </summary>
    public static class BufferPool { }
}

namespace BestHTTP.PlatformSupport.Threading
{
    public static class Monitor { }

    public static class Interlocked { }
}

namespace BestHTTP.Authentication
{
    public sealed class DigestStore { }
}

namespace BestHTTP.Futures
{
    public interface IFuture<T> { }
}

namespace BestHTTP.ServerSentEvents
{
    public sealed class EventSource { }

    public sealed class Message { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }

    public sealed class MethodCallMessage { }

    public sealed class ResultMessage { }

    public sealed class FailureMessage { }

    public sealed class ProgressMessage { }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates { Initial, Connecting, Reconnecting, Starting, Started, Closing, Closed }

    public abstract class TransportBase { }
}

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalRCore.Messages
{
    public enum MessageTypes { Handshake, Invocation, StreamItem, Completion, StreamInvocation, CancelInvocation, Ping, Close }
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket { }

    public sealed class Packet { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket { }

    public sealed class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public sealed class WebSocketFrame { }

    public sealed class WebSocketFrameReader { }
}
