/*
 * Keeps an RAssetMapData with two lists: asset entries, which map an asset name to a bundle name
 * and bundle type, and manifest entries, which map a bundle name to a build path and its
 * dependencies. Building code fills the lists through AddManiFestEntry and AddAssetEntry, and
 * ToString saves them as JSON with LitJson. Loading code hands the parsed data to Init and then
 * runs the lookups. Every lookup is a linear List search.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;



public class RAssetMap 
{
	private RAssetMapData assetMapData;
    public RAssetMap()
	{
		assetMapData = new RAssetMapData ();
	}

	/// <summary>
	/// No instance is stored here. Each read returns whatever SingleManager gives back.
	/// </summary>
	public static RAssetMap Singleton
	{
		get
		{
			return SingleManager.Singleton.GetRAssetMap();
		}
	}

	/// <summary>
	/// Init replaces the data wholesale, so earlier entries are dropped. Passing null makes every
	/// later call throw.
	/// </summary>
	public void Init(RAssetMapData data)
	{
		assetMapData = data;
	}

	/// <summary>
	/// Clear empties the lists in place, so an RAssetMapData object that was passed to Init is
	/// emptied too.
	/// </summary>
	public void Clear()
	{
		assetMapData.methodName = string.Empty;
		assetMapData.assetEntryList.Clear ();
		assetMapData.maniFestList.Clear ();
	}

	public void SetMethodName(string methodName)
	{
		assetMapData.methodName = methodName;
	}

	/// <summary>
	/// Returns the stored Dependencies list itself, not a copy. An unknown bundle gives null, while
	/// a known bundle with no dependencies gives an empty list.
	/// </summary>
	public List<string> GetAllDependencies(string bundleName)
	{
		RAssetMapData.PlatFormManiFestEntry entry = assetMapData.maniFestList.Find(item => item.bundleName == bundleName);

		if (entry == null)
		{
			return null;
		}

		return entry.Dependencies;		
	}

	/// <summary>
	/// An unknown asset gives an empty string rather than null.
	/// </summary>
	public string GetBundelName(string assetName)
	{
		RAssetMapData.AssetMapEntry entry = assetMapData.assetEntryList.Find (item => item.assetName == assetName);
		if (entry != null)
		{
			return entry.bundleName;
		}
		return string.Empty;
	}

	public string GetBundleBuildPath(string bundleName)
	{
		RAssetMapData.PlatFormManiFestEntry entry = assetMapData.maniFestList.Find (item => item.bundleName == bundleName);

		if (entry == null)
		{
			return string.Empty;
		}
		return entry.bundleBuildPath;
	}

	/// <summary>
	/// Removes duplicate bundle names and keeps the order in which they first appear. For example,
	/// assets in bundles a, a and b give the list [a, b].
	/// </summary>
	public List<string> GetBundleByType(BundleType type)
	{
		List<RAssetMapData.AssetMapEntry> list = assetMapData.assetEntryList.FindAll (item => item.bundelType == type);
		List<string> bundles = new List<string> ();
		foreach(RAssetMapData.AssetMapEntry item in list)
		{
			if (!bundles.Contains (item.bundleName))
			{
				bundles.Add (item.bundleName);
			}
		}
		return bundles;
	}

	public List<string> GetAllBundleName()
	{
		List<string> ret = new List<string> ();
		for (int i = 0; i < assetMapData.assetEntryList.Count; i++)
		{
			if (!ret.Contains (assetMapData.assetEntryList [i].bundleName))
			{
				ret.Add (assetMapData.assetEntryList [i].bundleName);
			}
		}
		return ret;
	}
		

	/// <summary>
	/// 改动
	/// </summary>
	/// <param name="mainFest"></param>
	/// <param name="bundleBuildPath"></param>
	public void AddManiFestEntry(AssetBundleManifest mainFest, string bundleBuildPath)
	{
        if (mainFest == null)
        {
            return;
        }
		// Both a null and an empty name array end the method before anything is added.
		string[] allBundleNames = mainFest.GetAllAssetBundles();
		if (allBundleNames == null || allBundleNames.Length == 0)
		{
			return;
		}
		for (int i = 0; i < allBundleNames.Length; ++i)
		{
			RAssetMapData.PlatFormManiFestEntry entry = new RAssetMapData.PlatFormManiFestEntry();
			entry.bundleBuildPath = bundleBuildPath;
			entry.bundleName = allBundleNames[i];
			LogUtils.Log("AddManiFestEntry = "+entry.bundleName +"  "+ entry.bundleBuildPath);
			// The entry is stored before its dependencies are filled in. The list holds the same
			// object, so the later AddRange still updates the stored entry. If the bundle name is
			// already present, the first entry is kept, along with its build path and
			// dependencies.
			UpdateMainFestEntry(entry);
			string[] dependencies = mainFest.GetAllDependencies(entry.bundleName);
			if (dependencies == null || dependencies.Length == 0)
			{
				continue;
			}
			entry.Dependencies.AddRange(dependencies);
		}

	}

	public void AddAssetEntry(RAssetMapData.AssetMapEntry entry)
	{
		UpdateAssetEntry(entry);
	}

	/// <summary>
	/// The JSON form of the whole map, both lists included, is what Init can later receive back
	/// once it has been parsed.
	/// </summary>
	public override string ToString ()
	{
		return JsonMapper.ToJson (assetMapData);
	}

	private void UpdateMainFestEntry(RAssetMapData.PlatFormManiFestEntry entry)
	{
		RAssetMapData.PlatFormManiFestEntry item = assetMapData.maniFestList.Find(item1 => item1.bundleName.Equals(entry.bundleName)); 
		if (item != null)
		{
			return;
		}
		assetMapData.maniFestList.Add(entry);
	}

	/// <summary>
	/// Updates or inserts by asset name. For an existing name, only bundleName is copied onto the
	/// stored entry, and its other fields keep their old values.
	/// </summary>
	private void UpdateAssetEntry(RAssetMapData.AssetMapEntry entry)
	{
		if (assetMapData.assetEntryList.Exists(item => item.assetName.Equals(entry.assetName)))
		{
			RAssetMapData.AssetMapEntry item1 = assetMapData.assetEntryList.Find (item => item.assetName.Equals (entry.assetName));
			item1.assetName = entry.assetName;
			item1.bundleName = entry.bundleName;
        }
		else
		{
			assetMapData.assetEntryList.Add(entry);
		}
	}

}
