/*
 * Result codes for debugger protocol requests. Attaching gives OK or AlreadyAttached; binding a
 * breakpoint gives OK or which lookup failed.
 */
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Other;
using ILRuntime.Reflection;
using ILRuntime.Runtime.Debugger;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Debugger.Protocol
{
    public enum AttachResults
    {
        OK,
        AlreadyAttached,
    }
    
    public enum BindBreakpointResults
    {
        OK,
        TypeNotFound,
        CodeNotFound,
    }
}
