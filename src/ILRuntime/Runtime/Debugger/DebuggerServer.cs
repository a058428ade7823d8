/*
 * Enums for the debugger: categories of values, kinds of variable or expression including how a
 * lookup ended, and step modes.
 */
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Debugger.Protocol;
using ILRuntime.Runtime.Intepreter;
using System;
using System.Net.Sockets;
using System.Threading;

namespace ILRuntime.Runtime.Debugger
{
    public enum ValueTypes
    {
        Object,
        Null,
        Integer,
        Boolean,
        String
    }
    /// <summary>
    /// Puts expression shapes such as FieldReference or Invocation in one set with outcomes like
    /// Timeout, Pending and NotFound.
    /// </summary>
    public enum VariableTypes
    {
        Normal,
        FieldReference,
        PropertyReference,
        TypeReference,
        IndexAccess,
        Invocation,
        Integer,
        Boolean,
        String,
        Null,
        Error,
        NotFound,
        Timeout,
        Pending,
    }
    public enum StepTypes
    {
        None,
        Into,
        Over,
        Out
    }
}
