using BestHTTP.WebSocket.Frames;


namespace BestHTTP.WebSocket.Extensions
{
    /// <summary>
    /// Extension support for the web socket. Can modify out-going frames and can be notified about incoming text or binary frames.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Called while the framework assembles the out-going TCP request.
        /// </summary>
        void AddNegotiation(HTTPRequest request);

        /// <summary>
        /// Called when the server sends back its response.
        /// </summary>
        bool ParseNegotiation(WebSocketResponse resp);

        /// <summary>
        /// Called for every outgoing frame  right before it's encoded and sent to the server.
        /// If a frame is splitted all headers will be called only on the first frame.
        /// </summary>
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        /// <summary>
        /// Called for every outgoing message frame right before it's encoded and sent to the server.
        /// </summary>
        byte[] Encode(WebSocketFrame writer);

        /// <summary>
        /// Called for every incoming frame right after it's decoded and assembled(if splitted) by the framework.
        /// </summary>
        byte[] Decode(byte header, byte[] data);

    }
}
