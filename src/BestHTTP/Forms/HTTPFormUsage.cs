using System;
using BestHTTP.Extensions;

namespace BestHTTP.Forms
{
    /// <summary>
    /// Selects the encoding type for an HTTPRequest and its POST data.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Automatically select the encoding. If it has only a few binary data then it will be UrlEncoded, if it has more binary then it will use Multipart encoding.
        /// </summary>
        Automatic,

        /// <summary>
        /// Adds "application/x-www-form-urlencoded" Content-Type header and the content will be url encoded. This is the more lightweight form.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Adds "multipart/form-data; boundary=...." Content-Type header. This is the more cumbersome but it can send binary data to the server.
        /// </summary>
        Multipart,

        /// <summary>
        /// Adds "application/json" Content-Type header. Raw data modification possible in BeforeRequest everride of the HTTPRequest.
        /// </summary>
        RawJSon,

        /// <summary>
        /// Unity is the only member with no summary. As the last member its implicit value is 4,
        /// and inserting a member before it would shift that value.
        /// </summary>
        Unity
    }
}
