// Stand-in for ILRuntime's ILType (ILRuntime.CLR.TypeSystem): a type of the hot-fix assembly. Run through
// reflection, it is a real CLR type, which TypeForCLR holds.
using System;

namespace ILRuntime.CLR.TypeSystem
{
    public class ILType
    {
        public ILType(Type clrType)
        {
            TypeForCLR = clrType;
        }

        public Type TypeForCLR { get; private set; }

        public string FullName
        {
            get { return TypeForCLR.FullName; }
        }
    }
}
