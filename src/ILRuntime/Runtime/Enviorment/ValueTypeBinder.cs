/*
 * Delegate signatures for cloning CLR objects, getting and setting their fields, and making
 * default or sized array instances. The ref object target lets a delegate replace the reference
 * the caller holds.
 */
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    public delegate object CLRMemberwiseCloneDelegate(ref object target);
    public delegate object CLRFieldGetterDelegate(ref object target);
    public delegate void CLRFieldSetterDelegate(ref object target, object value);
    public delegate object CLRCreateDefaultInstanceDelegate();
    public delegate object CLRCreateArrayInstanceDelegate(int size);
}
