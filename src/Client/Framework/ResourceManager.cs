/*
 * Caches Unity objects keyed by the hash code of their url and counts references to each, so every
 * Get should be paired with a Release. Set stores an object with a count of one, Get raises the
 * count and Release lowers it. A timer registered in the constructor calls Collect, which unloads
 * or destroys entries whose count is zero or below and then asks Unity to unload unused assets.
 * Remove drops an entry at once, whatever its count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Object = UnityEngine.Object;

namespace Client.Framework
{
    public class ResourceManager : TSingleton<ResourceManager>, IDisposable
    {
        /// <summary>
        /// Reference count per url hash; its keys always match mResource's keys, since Set adds to
        /// both and Remove deletes from both.
        /// </summary>
        private Dictionary<int, int> mReference;

        private Dictionary<int, Object> mResource;

        private TimeLine mTimeLine;

        private ResourceManager()
        {
            mReference = new Dictionary<int, int>();
            mResource = new Dictionary<int, Object>();
            mTimeLine = TimerManager.Register(99999999L, OnTimeCollect, false);
            mTimeLine.CallbackInterval = 60;
        }

        public static T Get<T>(string url) where T : Object
        {
            if (string.IsNullOrEmpty(url))
            {
                LogManager.LogError("ResourceManager Get : url is null.");
                return null;
            }

            int key = url.GetHashCode();
            if (!Singleton.mResource.ContainsKey(key))
            {
                return null;
            }
            // An unknown url returns null and changes no count.
            Singleton.mReference[key]++;
            return Singleton.mResource[key] as T;
        }

        public static void Set(string url, Object o)
        {
            if (string.IsNullOrEmpty(url) || null == o)
            {
                LogManager.LogError("ResourceManager Set : url is null or object is null.");
                return;
            }

            int key = url.GetHashCode();
            // A url that is already cached keeps the object it was first given: o is not stored,
            // and only the count is reset to 1.
            if (Singleton.mReference.ContainsKey(key))
            {
                Singleton.mReference[key] = 1;
            }
            else
            {
                Singleton.mReference.Add(key, 1);
                Singleton.mResource.Add(key, o);
            }
        }

        public static void Release(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                LogManager.LogError("ResourceManager Release : url is null.");
                return;
            }

            int key = url.GetHashCode();
            if (!Singleton.mReference.ContainsKey(key))
            {
                LogManager.LogError("ResourceManager Release : mReference not find key. url : " + url);
                return;
            }
            // Counts are not clamped and can go below zero; Collect treats any value of zero or
            // less as unreferenced.
            Singleton.mReference[key]--;
        }

        public static void Remove(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Remove(url.GetHashCode());
        }

        private static void Remove(int key)
        {
            if (!Singleton.mReference.ContainsKey(key))
            {
                return;
            }
            try
            {
                AssetBundle assetBundle = Singleton.mResource[key] as AssetBundle;
                if (null != assetBundle)
                {
                    // Unload(true) also unloads the objects loaded from the bundle, and any other
                    // object is destroyed. Failures are logged, and the entry is still removed
                    // from both dictionaries.
                    assetBundle.Unload(true);
                }
                else
                {
                    UnityEngine.Object.Destroy(Singleton.mResource[key]);
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
            }
            Singleton.mResource.Remove(key);
            Singleton.mReference.Remove(key);
        }

        public static void OnTimeCollect(TimeLine tm)
        {
            Collect();
        }

        public static void Collect()
        {
            // Below 50 entries nothing is freed, so zero-count objects can stay cached until the
            // cache grows.
            if (Singleton.mReference.Count < 50)
            {
                return;
            }

            for (int i = Singleton.mReference.Count - 1; i >= 0; i--)
            {
                KeyValuePair<int, int> kv = Singleton.mReference.ElementAt(i);
                if (kv.Value <= 0)
                {
                    Remove(kv.Key);
                }
            }
            Resources.UnloadUnusedAssets();
        }

        public void Dispose()
        {
            mResource.Clear();
            mReference.Clear();

            // After Dispose the dictionaries and the timer are null, so no static member may be
            // called again.
            mResource = null;
            mReference = null;

            TimerManager.UnRegister(mTimeLine);
            mTimeLine = null;
        }
    }
}
