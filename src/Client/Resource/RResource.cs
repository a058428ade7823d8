/*
 * Base for typed resource singletons; every Load goes through RBundle's cached lookup, falling
 * back to Resources.
 */
using System;
using UnityEngine;

namespace Client.Resource
{
    public abstract class RResource<T> : TSingleton<T>
    {
        public UnityEngine.Object Load(string path, Type type)
        {
            return TSingleton<RBundle>.Singleton.LoadResource(path, type);
        }
    }
}
