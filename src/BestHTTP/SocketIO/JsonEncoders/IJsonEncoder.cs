using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    /// <summary>
    /// Interface that declares methods for a JSon encoder and decoder.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Will create a key-value hierarchy from the json string.
        /// </summary>
        List<object> Decode(string json);

        /// <summary>
        /// Will use this encoder to encode a client message to json.
        /// </summary>
        string Encode(List<object> obj);
    }
}
