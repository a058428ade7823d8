/*
 * Reads a JSON text file, maps it with LitJson onto RAssetMapData and hands the result to
 * RAssetMap.Singleton.Init. Errors are logged and never rethrown. RAssetMapData holds a list of
 * manifest entries (build path, bundle name, dependency names), a list of asset entries (asset
 * name, bundle name, bundle type) and a method name.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RAssetMapLoader
{
	public static void Deserialize(string path)
	{
		try
		{
			string content = FileUtils.ReadAllText(path);
			// A missing or empty file returns quietly with no log, unlike a JSON text that maps to
			// null.
			if (string.IsNullOrEmpty(content))
			{
				return;
			}
			RAssetMapData item = LitJson.JsonMapper.ToObject(content, typeof(RAssetMapData)) as RAssetMapData;//反序列化json
            if (item == null)
			{
				LogUtils.LogError(StringUtils.LinkText("Deserialize resourceinfo Error! path is", path));
				return;
			}
			// Init is only reached when both the parsed data and the map instance exist.
			RAssetMap map = RAssetMap.Singleton;
			if (map == null)
			{
				LogUtils.LogError(StringUtils.LinkText("Deserialize resourceinfo Error! path is ", path));
				return;
			}
			map.Init(item);
		}
		catch (System.Exception error)
		{
			LogUtils.LogException(error);
		}
	}
}

/// <summary>
/// 资源数据信息定义
/// </summary>
[System.Serializable]
public class RAssetMapData
{
    [System.Serializable]
    public class AssetMapEntry
    {
        [SerializeField]
        public string bundleName;
        [SerializeField]
        public string assetName;
        [SerializeField]
        public BundleType bundelType;

        /// <summary>
        /// Used by deserialization; here bundelType keeps the enum default instead of being
        /// derived.
        /// </summary>
        public AssetMapEntry()
        {

        }

        /// <summary>
        /// Derives bundelType from the bundle name prefix, so callers only pass the two names.
        /// </summary>
        public AssetMapEntry(string assetName, string bundleName)
        {
            this.assetName = assetName;
            this.bundleName = bundleName;
            this.bundelType = GetBundleType(bundleName);
        }

        private BundleType GetBundleType(string bundleName)
        {
            // Tries each enum value from shared through wave_0_3 in declaration order and returns
            // the first one whose name plus an underscore begins bundleName. For example,
            // "shared_ui" gives shared, and an unmatched name such as "abc" also falls back to
            // shared.
            for(BundleType i = BundleType.shared; i <= BundleType.wave_0_3; ++i)
            {
                if(bundleName.StartsWith(i.ToString() + "_"))
                {
                    return i;
                }
            }
            return BundleType.shared;
        }
    }

    [System.Serializable]
    public class PlatFormManiFestEntry
    {
        [SerializeField]
        public string bundleBuildPath;
        [SerializeField]
        public string bundleName;
        [SerializeField]
        public List<string> Dependencies;
        public PlatFormManiFestEntry()
        {
            bundleBuildPath = string.Empty;
            bundleName = string.Empty;
            Dependencies = new List<string>();
        }
    }

	[SerializeField]
	public List<PlatFormManiFestEntry> maniFestList = new List<PlatFormManiFestEntry>();
	[SerializeField]
	public List<AssetMapEntry> assetEntryList = new List<AssetMapEntry>();
	[SerializeField]
	public string methodName = string.Empty;
    /// <summary>
    /// The field initializers already create both lists, so after construction they are empty but
    /// never null.
    /// </summary>
    public RAssetMapData()
    {
        methodName = string.Empty;
        maniFestList.Clear();
        assetEntryList.Clear();
    }
}
