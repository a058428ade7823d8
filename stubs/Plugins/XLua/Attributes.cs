// Stand-in for xLua's code-generation attributes (XLua): markers only, no Lua runs here.
using System;

namespace XLua
{
    /// <summary>Marks a type that Lua scripts may call; xLua generates its wrapper.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false)]
    public class LuaCallCSharpAttribute : Attribute
    {
    }
}
