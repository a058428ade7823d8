using System.IO;
using System.Text;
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
        if (paths.Length == 0)
        {
            return string.Empty;
        }
        string text = paths[0].Replace("\\", "/");
        StringBuilder stringBuilder = new StringBuilder();
        string text2 = "/";
        if (!text.EndsWith(text2))
        {
            text += text2;
        }
        stringBuilder.Append(text);
        for (int i = 1; i < paths.Length; i++)
        {
            string text3 = paths[i].Replace("\\", "/");
            if (text3.StartsWith("/"))
            {
                text3 = text3.Substring(1);
            }
            // Middle parts end in exactly one slash; the last part is left as it is so a file
            // name gets no trailing slash.
            if (i != paths.Length - 1)
            {
                if (text3.EndsWith("/"))
                {
                    text3 = text3.Substring(0, text3.Length - 1) + text2;
                }
                else
                {
                    text3 += text2;
                }
            }
            stringBuilder.Append(text3);
        }
        return stringBuilder.ToString();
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
