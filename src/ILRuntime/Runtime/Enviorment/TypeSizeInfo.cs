/*
 * Pairs an ILType with its static-field, method-body and total size figures.
 */
using ILRuntime.CLR.TypeSystem;

namespace ILRuntime.Runtime.Enviorment
{
    public struct TypeSizeInfo
    {
        public ILType Type;
        public int StaticFieldSize;
        public int MethodBodySize;
        public int TotalSize;
    }
}
