// Stand-in for ILRuntime's ILTypeInstance (ILRuntime.Runtime.Intepreter): an object of a hot-fix type. Run through
// reflection, it is a real object of that type, which CLRInstance holds.
using ILRuntime.CLR.TypeSystem;

namespace ILRuntime.Runtime.Intepreter
{
    public class ILTypeInstance
    {
        public ILTypeInstance(ILType type, object clrInstance)
        {
            Type = type;
            CLRInstance = clrInstance;
        }

        public ILType Type { get; private set; }

        public object CLRInstance { get; private set; }
    }
}
