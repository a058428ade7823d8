using BestHTTP.Extensions;
using BestHTTP.WebSocket.Extensions;
using BestHTTP.PlatformSupport.Memory;
using BestHTTP.Logger;
using BestHTTP.Connections;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket
{
}
