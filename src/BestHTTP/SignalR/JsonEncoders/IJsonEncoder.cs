using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Interface that declares methods for a JSon encoder and decoder.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Will use this encoder to encode a client message to json.
        /// </summary>
        string Encode(object obj);

        /// <summary>
        /// Will create a key-value hierarchy from the json string.
        /// </summary>
        IDictionary<string, object> DecodeMessage(string json);
    }
}
