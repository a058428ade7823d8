namespace BestHTTP
{

    /// <summary>
    /// Implementations expose only a closed flag and an event pump. The caller decides when
    /// HandleEvents runs.
    /// </summary>
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    /// <summary>
    /// This is the only callback here that returns a value, so the handler's answer feeds back into
    /// the redirect step.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, System.Uri redirectUri);
    /// <summary>
    /// The counts are longs, so bodies past 2 GiB are reported without int overflow.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnHeaderEnumerationDelegate(string header, System.Collections.Generic.List<string> values);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Describes the reason for that the plugin want to retry a previously sent request.
    /// </summary>
    internal enum RetryCauses
    {
        /// <summary>
        /// No retry is needed.
        /// </summary>
        None,

        /// <summary>
        /// Connection closed unexpectedly when the client already sent a request on the reused connection.
        /// </summary>
        Reconnect,

        /// <summary>
        /// Needs authentication.
        /// </summary>
        Authenticate,

        /// <summary>
        /// Needs proxy authentication.
        /// </summary>
        ProxyAuthenticate
    }

    /// <summary>
    /// Unknown is member 0, so an unset field reads as Unknown.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }

}
