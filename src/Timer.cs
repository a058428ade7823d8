using System.Threading;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;

#if UNITY_WEBGL && !UNITY_EDITOR
    using Interlocked = BestHTTP.PlatformSupport.Threading.Interlocked;
#endif
