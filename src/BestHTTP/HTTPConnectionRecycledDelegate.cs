/*
 * Declares an internal void callback type that takes one ConnectionBase argument.
 */
namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
