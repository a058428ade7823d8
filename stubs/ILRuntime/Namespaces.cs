// Stand-in for ILRuntime's namespaces that src/ILRuntime imports but takes no type from.
namespace ILRuntime.Other
{
}

namespace ILRuntime.Reflection
{
}

namespace ILRuntime.Runtime.Stack
{
}
