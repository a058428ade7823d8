/*
 * Caches assets from AssetBundles in memory by bundle name and serves lookups from that cache
 * before falling back to Resources. Init must run first: it deserializes the resource info file,
 * then synchronously opens every bundle whose name contains shared_ and keeps it open. Static and
 * dynamic loads resolve bundle names for the requested types through RAssetMap, then load each
 * bundle in turn in a coroutine. Each bundle's assets are copied into the matching dictionary, and
 * the bundle container is unloaded while the assets are kept. UnLoadResource destroys and clears
 * only the dynamic cache.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Client.Resource
{
    /// <summary>
    /// 当前AB加载策略为加载级别资源和所有共享资源，注意释放内存和避免循环依赖
    /// </summary>
    public class RBundle : TSingleton<RBundle>
    {
        /// <summary>
        /// Shared bundles stay open; nothing in this class unloads them.
        /// </summary>
        private List<AssetBundle> sharedBundle = new List<AssetBundle>(); //共享中的AB资源

        /// <summary>
        /// Maps a bundle name to every asset loaded from it. UnLoadResource leaves this cache
        /// alone, and nothing in this class clears it.
        /// </summary>
        private Dictionary<string, List<Object>> StaticLoadedObject =
            new Dictionary<string, List<Object>>(); //静态加载的Object

        private Dictionary<string, List<Object>> DynamicLoadedObject =
            new Dictionary<string, List<Object>>(); //动态加载的Object

        private RBundle()
        {
        }

        public void Init()
        {
            RAssetMapLoader.Deserialize(PathUtils.CombinePath(PathUtils.StreamingAssetsPath, Tools.GetPlatformDefines(), Global.strResourceInfo));
            LoadSharedBundle();
        }

        /// <summary>
        /// Lookup order is the static cache, then the dynamic cache, then built-in Resources.
        /// Cached objects match by name and systemTypeInstance, so the first same-named asset of
        /// that type in list order wins.
        /// </summary>
        public Object LoadResource(string resourceFile, System.Type systemTypeInstance)
        {
            // Cached assets carry their asset names rather than resource paths. Matching therefore
            // uses the bare file name, while the bundle is found from the full path.
            string fileName = PathUtils.GetFileNameFormURL(resourceFile, false);
            string bundelName = RAssetMap.Singleton.GetBundelName(resourceFile);

            List<Object> objectList;
            if (StaticLoadedObject.TryGetValue(bundelName, out objectList))
            {
                Object find = objectList.Find(item => item.name == fileName && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(item)));
                if (find != null)
                    return find;
            }

            if (DynamicLoadedObject.TryGetValue(bundelName, out objectList))
            {
                Object find = objectList.Find(item => item.name == fileName && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(item)));
                if (find != null)
                    return find;
            }

            // The fallback receives the full path, so it only finds assets placed under a
            // Resources folder.
            return Resources.Load(resourceFile, systemTypeInstance);
        }

        public void UnLoadResource()
        {
            foreach (var objectList in DynamicLoadedObject.Values)
                foreach (var o in objectList)
                    Object.DestroyImmediate(o, true);

            DynamicLoadedObject.Clear();

            System.GC.Collect();
        }


        private void LoadSharedBundle()
        {
            // Any name containing shared_ anywhere counts, and bundles that fail to open are
            // skipped without a log.
            List<string> shareList = RAssetMap.Singleton.GetAllBundleName().FindAll(item => item.Contains("shared_"));
            if (shareList != null)
            {
                for (int i = 0; i < shareList.Count; i++)
                {
                    var ab = AssetBundle.LoadFromFile(GetABPath(shareList[i]));
                    if (ab != null)
                        sharedBundle.Add(ab);
                }
            }
        }

        /// <summary>
        /// 静态加载型Bundle
        /// </summary>
        /// <param name="monoBehaviour">携程者</param>
        /// <param name="types">Bundle类型</param>
        /// <param name="loadComplete"></param>
        public void LoadStaticBundles(MonoBehaviour monoBehaviour, HashSet<BundleType> types, System.Action loadComplete)
        {
            // Unlike the dynamic loaders, a missing behaviour here returns without calling
            // loadComplete.
            if (monoBehaviour == null)
            {
                LogManager.LogError("LoadStaticBundles Error!");
                return;
            }

            monoBehaviour.StartCoroutine(LoadStaticBundle(monoBehaviour, types, loadComplete));
        }


        /// <summary>
        /// 加载动态型Bundle，仅使用在级别资源上
        /// </summary>
        /// <param name="monoBehaviour"></param>
        /// <param name="loadComplete"></param>
        public void LoadDynamicBundlesBySection(MonoBehaviour monoBehaviour, HashSet<BundleType> types, int section, System.Action loadComplete)
        {
            if (monoBehaviour == null)
            {
                LogManager.LogError("LoadDynamicBundles Error!");
                loadComplete?.Invoke();
                return;
            }

            monoBehaviour.StartCoroutine(LoadDynamicBundleBySection(monoBehaviour, types, section, loadComplete));
        }

        public void LoadDynamicBundles(MonoBehaviour monoBehaviour, HashSet<BundleType> types, System.Action loadComplete)
        {
            if (monoBehaviour == null)
            {
                LogManager.LogError("LoadDynamicBundles no level Error!");
                loadComplete?.Invoke();
                return;
            }

            monoBehaviour.StartCoroutine(LoadDynamicBundle(monoBehaviour, types, loadComplete));
        }

        /// <summary>
        /// 以段为单位加载该类型的资源，其余保持常驻
        /// </summary>
        /// <param name="monoBehaviour"></param>
        /// <param name="loadComplete"></param>
        /// <returns></returns>
        private IEnumerator LoadDynamicBundleBySection(MonoBehaviour monoBehaviour, HashSet<BundleType> types, int section, System.Action loadComplete)
        {
            yield return 1; //等待一帧，让生成Loading界面

            List<string> bundleNames = new List<string>();

            foreach (var type in types)
                bundleNames.AddRange(RAssetMap.Singleton.GetBundleByType(type));

            // A section of -1 keeps every name. Otherwise the section number is matched as a
            // substring, so section 1 also keeps names containing 10 or 12.
            if (section != -1)
                bundleNames.RemoveAll(item => !item.Contains(section.ToString()));

            // Each bundle finishes before the next starts, and loadComplete runs after all of them
            // even if some failed.
            foreach (var bundleName in bundleNames)
                yield return monoBehaviour.StartCoroutine(LoadAssets(bundleName, DynamicLoadedObject));

            loadComplete?.Invoke();
        }


        private IEnumerator LoadStaticBundle(MonoBehaviour monoBehaviour, HashSet<BundleType> types, System.Action loadComplete)
        {
            yield return 1; //等待一帧，让生成Loading界面

            List<string> bundleNames = new List<string>();

            foreach (var type in types)
                bundleNames.AddRange(RAssetMap.Singleton.GetBundleByType(type));

            // Copies the keys so that already cached static bundles are dropped from the list
            // before any loading starts.
            List<string> haveBundels = new List<string>(StaticLoadedObject.Keys);

            bundleNames.RemoveAll(item => haveBundels.Contains(item));

            for (int i = 0; i < bundleNames.Count; i++)
                yield return monoBehaviour.StartCoroutine(LoadAssets(bundleNames[i], StaticLoadedObject));

            loadComplete?.Invoke();
        }

        private IEnumerator LoadAssets(string assetBundleName, Dictionary<string, List<Object>> loadedObject)
        {
            yield return 1;

            // An existing entry means the bundle is never reloaded; dynamic bundles load again
            // only after UnLoadResource clears their dictionary.
            if (loadedObject.TryGetValue(assetBundleName, out var list))
                yield break;


            string path = GetABPath(assetBundleName);
            // An empty path ends the load quietly and leaves no cache entry.
            if (string.IsNullOrEmpty(path))
                yield break;

            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(path);

            yield return bundleLoadRequest;

            AssetBundle ab = bundleLoadRequest.assetBundle;
            if (ab == null)
            {
                LogManager.Log("Failed to load AssetBundle! " + path);
                yield break;
            }

            AssetBundleRequest assetLoadRequest = ab.LoadAllAssetsAsync();

            yield return assetLoadRequest;

            if (assetLoadRequest == null)
                yield break;

            List<Object> contentAssets = new List<Object>();
            contentAssets.AddRange(assetLoadRequest.allAssets);

            // Replaces any entry added under this name while this load was waiting.
            if (loadedObject.ContainsKey(assetBundleName))
                loadedObject[assetBundleName] = contentAssets;
            else
                loadedObject.Add(assetBundleName, contentAssets);

            // Unload(false) frees the bundle's container but keeps the loaded assets, which the
            // cache list now holds.
            ab.Unload(false);
        }

        /// <summary>
        /// Works like the section loader without filtering; cached bundles are skipped inside
        /// LoadAssets rather than up front.
        /// </summary>
        IEnumerator LoadDynamicBundle(MonoBehaviour monoBehaviour, HashSet<BundleType> types, System.Action loadComplete)
        {
            yield return 1; //等待一帧，让生成Loading界面

            List<string> bundleNames = new List<string>();

            foreach (var type in types)
                bundleNames.AddRange(RAssetMap.Singleton.GetBundleByType(type));

            foreach (var bundleName in bundleNames)
                yield return monoBehaviour.StartCoroutine(LoadAssets(bundleName, DynamicLoadedObject));

            loadComplete?.Invoke();
        }


        private string GetABPath(string ab)
        {
            // Combines the streaming assets path variant used for bundle loading, the platform
            // folder name and the bundle name.
            return PathUtils.CombinePath(PathUtils.StreamingAssetsWWWPath, ToolsFunctions.GetPlatformDefines(), ab);
        }
    }
}
