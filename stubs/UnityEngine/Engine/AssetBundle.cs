// Stand-in for Unity's AssetBundle (UnityEngine), headless: the project ships no bundles and bundle files cannot be
// read, so a missing file gives null and an existing one an empty bundle; async requests finish on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] m_Assets = new Object[0];
        public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }
        public Object[] allAssets { get { return m_Assets; } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        /// <summary>
        /// This stub always returns false; in Unity this is true for a bundle built from scenes.
        /// </summary>
        public bool isStreamedSceneAssetBundle { get { return false; } }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0, 0); }

        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0); }

        /// <summary>
        /// The crc and offset arguments are ignored here. Unity checks the CRC against the bundle's
        /// content and starts reading the file at the offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            s_Loaded.Add(bundle);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0, 0); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            var request = new AssetBundleCreateRequest();
            Engine.Post(() =>
            {
                request.m_Bundle = LoadFromFile(path, crc, offset);
                request.Complete();
            });
            return request;
        }

        public static AssetBundle[] GetAllLoadedAssetBundles() { return s_Loaded.ToArray(); }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        public bool Contains(string name) { return name != null && m_Assets.ContainsKey(name); }

        public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }

        public string[] GetAllScenePaths() { return new string[0]; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            Object asset;
            if (name == null || !m_Assets.TryGetValue(name, out asset) && !m_Assets.TryGetValue(Path.GetFileNameWithoutExtension(name), out asset)) return null;
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

        public T[] LoadAllAssets<T>() where T : Object { return Array.ConvertAll(LoadAllAssets(typeof(T)), a => (T)a); }

        public Object[] LoadAllAssets(Type type)
        {
            var list = new List<Object>();
            foreach (var a in m_Assets.Values) if (type.IsInstanceOfType(a)) list.Add(a);
            return list.ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return Request(() => new[] { LoadAsset(name, type) }); }

        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }

        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }

        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return Request(() => LoadAllAssets(type)); }

        static AssetBundleRequest Request(Func<Object[]> load)
        {
            var request = new AssetBundleRequest();
            Engine.Post(() =>
            {
                var assets = load();
                request.m_Assets = assets.Length == 1 && assets[0] == null ? new Object[0] : assets;
                request.Complete();
            });
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in m_Assets.Values) DestroyImmediate(a, true);
            m_Assets.Clear();
            s_Loaded.Remove(this);
            DestroyImmediate(this, true);
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        AssetBundleManifest() { }

        public string[] GetAllAssetBundles() { return new List<string>(m_Dependencies.Keys).ToArray(); }

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            return assetBundleName != null && m_Dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }

        /// <summary>
        /// This stub gives the same list as GetAllDependencies. In Unity this returns only the
        /// direct dependencies, while GetAllDependencies adds the indirect ones.
        /// </summary>
        public string[] GetDirectDependencies(string assetBundleName) { return GetAllDependencies(assetBundleName); }
    }
}
