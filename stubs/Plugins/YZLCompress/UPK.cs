// Stand-in for YZL.Compress (the UPK folder packer): packs a folder into one .upk file and unpacks it back, for real,
// in this stand-in's own simple container format, reporting progress in bytes as the plugin does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace YZL.Compress.Info
{
    /// <summary>Progress callback: the total number of bytes and the number done so far.</summary>
    public delegate void ProgressDelegate(long fileSize, long processSize);
}

namespace YZL.Compress.UPK
{
    using YZL.Compress.Info;

    /// <summary>
    /// The container: the int32 file count, then for each file its path relative to the packed folder ('/'-separated,
    /// a length-prefixed UTF-8 string) and its int64 size, then the files' bytes one after another in the same order.
    /// </summary>
    public class UPKFolder
    {
        const int BufferSize = 64 * 1024;

        /// <summary>Packs every file under inpath (sub-folders included, Unity .meta files left out) into outpath.</summary>
        public static void PackFolder(string inpath, string outpath, ProgressDelegate progress)
        {
            string root = Path.GetFullPath(inpath).TrimEnd('/', '\\');
            var files = new List<string>();
            long total = 0;
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                files.Add(file);
                total += new FileInfo(file).Length;
            }
            files.Sort(StringComparer.Ordinal);

            string dir = Path.GetDirectoryName(Path.GetFullPath(outpath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var writer = new BinaryWriter(File.Create(outpath), Encoding.UTF8))
            {
                writer.Write(files.Count);
                foreach (string file in files)
                {
                    writer.Write(file.Substring(root.Length + 1).Replace('\\', '/'));
                    writer.Write(new FileInfo(file).Length);
                }
                long done = 0;
                var buffer = new byte[BufferSize];
                foreach (string file in files)
                {
                    using (var input = File.OpenRead(file))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            writer.Write(buffer, 0, read);
                            done += read;
                            if (progress != null) progress(total, done);
                        }
                    }
                }
                if (progress != null && done == 0) progress(total, done);
            }
        }

        /// <summary>Unpacks infile into the folder outPath, recreating the packed sub-folders; the last progress call has processSize == fileSize.</summary>
        public static void UnPackFolder(string infile, string outPath, ProgressDelegate progress)
        {
            using (var reader = new BinaryReader(File.OpenRead(infile), Encoding.UTF8))
            {
                int count = reader.ReadInt32();
                var names = new string[count];
                var sizes = new long[count];
                long total = 0;
                for (int i = 0; i < count; i++)
                {
                    names[i] = reader.ReadString();
                    sizes[i] = reader.ReadInt64();
                    total += sizes[i];
                }
                long done = 0;
                var buffer = new byte[BufferSize];
                for (int i = 0; i < count; i++)
                {
                    string path = Path.Combine(outPath, names[i]);
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    using (var output = File.Create(path))
                    {
                        long left = sizes[i];
                        while (left > 0)
                        {
                            int read = reader.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                            if (read <= 0) throw new EndOfStreamException("UPK file is cut short: " + infile);
                            output.Write(buffer, 0, read);
                            left -= read;
                            done += read;
                            if (progress != null) progress(total, done);
                        }
                    }
                }
                if (progress != null && done == 0) progress(total, done);
            }
        }

        /// <summary>
        /// UnPackFolder on a worker thread; progress is called from that thread. An exception there is logged, as Unity
        /// logs what a thread throws.
        /// </summary>
        public static void UnPackFolderAsync(string infile, string outPath, ProgressDelegate progress)
        {
            new Thread(() =>
            {
                try
                {
                    UnPackFolder(infile, outPath, progress);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }) { IsBackground = true }.Start();
        }
    }
}
