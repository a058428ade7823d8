using UnityEngine;
using Xunit;

namespace Tests
{
    // The host-app shell on the boot path: ClientInit.Start calls SingleManager.Init with Global.strMethodName.
    public class ShellTests
    {
        [Fact]
        public void BootInitWithTheCodeBoxMethodCreatesEveryManager()
        {
            var managers = SingleManager.Singleton;
            managers.Init("CodeBox");

            // Without a class named CodeBoxMethodAdapter, Init logs an error and returns before all of these.
            Assert.NotNull(managers.GetMethodManager());
            Assert.NotNull(managers.GetDownLoadManager());
            Assert.NotNull(managers.GetGameConfig());
            Assert.NotNull(managers.GetRAssetMap());
            Assert.NotNull(managers.GetTimeManager());
            Assert.NotNull(managers.GetSocketClient());
            Assert.NotNull(managers.GetNativeWebView());
            Assert.NotNull(managers.GetVersion());
            Assert.NotNull(GameObject.Find("Loom"));
            Object.DestroyImmediate(GameObject.Find("Loom"));
        }
    }
}
