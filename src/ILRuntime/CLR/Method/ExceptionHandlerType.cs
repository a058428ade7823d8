/*
 * Kinds of CIL exception handler clause: Catch, Finally and Fault.
 */
namespace ILRuntime.CLR.Method
{
    internal enum ExceptionHandlerType
    {
        Catch,
        Finally,
        Fault,
    }
}
