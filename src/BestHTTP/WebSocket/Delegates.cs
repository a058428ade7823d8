using BestHTTP.WebSocket.Frames;
using System;


namespace BestHTTP.WebSocket
{
    #region Delegate Declarations

    /// <summary>
    /// Called when the web socket is opened.
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    /// <summary>
    /// Called when a text message received from the server.
    /// </summary>
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    /// <summary>
    /// Called when a binary message received from the server.
    /// </summary>
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    /// <summary>
    /// Called when the web socket is closed.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    /// <summary>
    /// Called when an error occured
    /// </summary>
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    /// <summary>
    /// Called when a finite text or binary frame received and base64-encoded.
    /// </summary>
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);

    /// <summary>
    /// Called when an error occured
    /// </summary>
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
    #endregion
}
