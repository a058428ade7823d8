using BestHTTP.Core;
using BestHTTP.Extensions;

using System.Collections.Concurrent;
using System.Collections.Generic;


namespace BestHTTP.Authentication
{
#if UNITY_WEBGL && !UNITY_EDITOR
    using IndexedDictionary = Dictionary<string, DigestStore>;
#else
    using IndexedDictionary = ConcurrentDictionary<string, DigestStore>;
#endif
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
