// Stand-in for the CLR bindings that ILRuntime's generator writes (ILRuntime.Runtime.Generated.CLRBindings): run
// through reflection, the hot-fix code calls the main assembly directly, so there is nothing to bind.
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    public class CLRBindings
    {
        public static void Initialize(AppDomain app)
        {
        }
    }
}
