using System.IO;
using UnityEngine;

/// <summary>
/// The game's folders and path joining. Settings files (game.xml, textinfo.xml, the XML tables)
/// ship in StreamingAssets; downloads and saved files go under the persistent data path.
/// </summary>
public static class PathUtils
{
    private const string StreamingAssetsName = "StreamingAssets";

    public static string StreamingAssetsPath
    {
        get { return Application.streamingAssetsPath; }
    }

    /// <summary>
    /// StreamingAssets as a plain file path, read directly by the file and bundle loaders.
    /// </summary>
    public static string StreamingAssetsWWWPath
    {
        get { return Application.dataPath + Path.DirectorySeparatorChar + StreamingAssetsName + Path.DirectorySeparatorChar; }
    }

    /// <summary>
    /// 配置文件目录
    /// </summary>
    public static string GameConfigWWWPath
    {
        get { return StreamingAssetsWWWPath; }
    }

    public static string PersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Cached downloads (pictures, share images, files in transfer).
    /// </summary>
    public static string TempPath
    {
        get { return Application.temporaryCachePath; }
    }

    /// <summary>
    /// Kept downloads: the method packages and the local IDE.
    /// </summary>
    public static string ArchivePath
    {
        get { return CombinePath(PersistentDataPath, "Archive"); }
    }

    /// <summary>
    /// 合并相对路径
    /// </summary>
    /// <param name="paths">路径数组</param>
    /// <returns>合并后的路径</returns>
    public static string CombinePath(params string[] paths)
    {
        return Client.GameConfig.CombinePath(paths);
    }

    /// <summary>
    /// The last part of a URL or path, without any query, with or without its extension.
    /// </summary>
    public static string GetFileNameFormURL(string url, bool withExtension)
    {
        if (string.IsNullOrEmpty(url))
        {
            return string.Empty;
        }
        string name = url.Replace("\\", "/");
        int query = name.IndexOf('?');
        if (query >= 0)
        {
            name = name.Substring(0, query);
        }
        name = name.Substring(name.LastIndexOf('/') + 1);
        if (!withExtension)
        {
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                name = name.Substring(0, dot);
            }
        }
        return name;
    }

    /// <summary>
    /// Makes the folder and its parents. With isDirectory false the path names a file and its
    /// folder is made.
    /// </summary>
    public static void DirectoryCreate(string path, bool isDirectory)
    {
        string dir = isDirectory ? path : Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

    public static void DirectoryDelete(string path, bool recursive)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, recursive);
        }
    }
}
