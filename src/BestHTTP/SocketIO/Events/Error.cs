/*
 * Declares two callback delegates with the same signature: socket, packet and a variable argument
 * list.
 */
using BestHTTP.SocketIO.Transports;

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
