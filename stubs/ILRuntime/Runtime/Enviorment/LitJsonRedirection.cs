// Stand-in for the CLR redirection of ILRuntime's LitJson fork (JsonMapper.RegisterILRuntimeCLRRedirection): run
// through reflection, LitJson maps the hot-fix types itself, so nothing is redirected.
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Enviorment
{
    public static class LitJsonRedirection
    {
        extension(LitJson.JsonMapper)
        {
            public static void RegisterILRuntimeCLRRedirection(AppDomain appdomain)
            {
            }
        }
    }
}
