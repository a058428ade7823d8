using BestHTTP.Extensions;

namespace BestHTTP
{
}
