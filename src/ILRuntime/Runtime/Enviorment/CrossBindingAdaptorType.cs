/*
 * Lets adaptor types expose their backing ILTypeInstance through ILInstance.
 */
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    public interface CrossBindingAdaptorType
    {
        ILTypeInstance ILInstance { get; }
    }
}
