using System.IO;
using System.Security;
using Mono.Xml;

/// <summary>
/// File access for the loaders. Reads of a missing file give null rather than throwing.
/// </summary>
public static class FileUtils
{
    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static void FileDelete(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Creates the folder first, then replaces the file.
    /// </summary>
    public static void WriteAllBytes(string path, byte[] bytes)
    {
        PathUtils.DirectoryCreate(path, false);
        File.WriteAllBytes(path, bytes);
    }

    public static string ReadAllText(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path);
    }

    public static byte[] ReadFileByBytes(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// The root element of an XML file, or null when the file is missing or not XML.
    /// </summary>
    public static SecurityElement ReadXMLFile(string path)
    {
        return ReadXMLFile(ReadFileByBytes(path));
    }

    public static SecurityElement ReadXMLFile(byte[] bytes)
    {
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }
        try
        {
            SecurityParser parser = new SecurityParser();
            parser.LoadXml(System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
            return parser.ToXml();
        }
        catch (System.Exception e)
        {
            LogUtils.LogException(e);
            return null;
        }
    }
}
