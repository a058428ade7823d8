// Stand-in for ILRuntime's DebugService (ILRuntime.Runtime.Debugger): no debugger server is opened; the calls are
// logged.
using UnityEngine;

namespace ILRuntime.Runtime.Debugger
{
    public class DebugService
    {
        public void StartDebugService(int port)
        {
            Debug.Log("[ILRuntime] StartDebugService " + port);
        }

        public void StopDebugService()
        {
            Debug.Log("[ILRuntime] StopDebugService");
        }
    }
}
