/*
 * Extension methods for DotNetZip archives. One extracts every file entry into a directory, with
 * optional progress reporting and skipping; the other reads one entry as text.
 */
using System;
using System.Collections.Generic;

namespace Zero.TelnoLio.Base
{
    public static class DotNetZipExtensions
    {
        /// <summary>
        /// Sizes are summed only when a callback is given, and progress is the running compressed
        /// size over that total, followed by a final 1.0. Ignored entries still count in the total,
        /// so the last fraction before 1.0 can be lower. Any exception is logged and rethrown.
        /// </summary>
        public static void ExtractAllEx(this Ionic.Zip.ZipFile zip, string targetDir, Action<float> onProgress = null, Dictionary<string, bool> ignoreFiles = null)
        {
            try
            {
                //统计总大小
                long totalCompressedSize = 0;
                if (null != onProgress)
                {
                    foreach (var entry in zip)
                    {
                        if (entry.IsDirectory)
                            continue;

                        totalCompressedSize += entry.CompressedSize;
                    }
                }

                //解压所有文件
                long nowSize = 0;
                foreach (var entry in zip)
                {
                    // Directory entries and file names listed as keys in ignoreFiles are skipped.
                    if (entry.IsDirectory || (null != ignoreFiles && ignoreFiles.ContainsKey(entry.FileName)))
                        continue;

                    //将一个文件解压到内存
                    var ms = new System.IO.MemoryStream();
                    entry.Extract(ms);

                    //将文件从内存写入磁盘
                    var fullName = string.Format("{0}/{1}", targetDir, entry.FileName);
                    // Entries that resolve outside targetDir are logged and not written.
                    if (!IsInsideDir(targetDir, fullName))
                    {
                        ZLogger.Error(string.Format("解压zip跳过目标目录之外的文件: {0}", entry.FileName));
                        continue;
                    }
                    // The parent folder is cut at the last '/' and created if needed.
                    var pfoldername = fullName.Substring(0, fullName.LastIndexOf('/'));
                    Zero.Plugins.Utils.FileUtils.MakeSureDirExists(pfoldername);
                    using (System.IO.FileStream fs = new System.IO.FileStream(fullName, System.IO.FileMode.Create))
                    {
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                        bw.Write(ms.ToArray()); //将内存中的文件写入磁盘
                    }
                    ms.Close();


                    //统计解压进度
                    if (null != onProgress)
                    {
                        nowSize += entry.CompressedSize;
                        onProgress((float)nowSize / totalCompressedSize);
                    }
                }

                if (null != onProgress)
                    onProgress(1.0f);
            }
            catch (Exception ex)
            {
                ZLogger.Error(string.Format("解压zip出现异常，message: {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Both paths are resolved, and the entry must start with the base plus a separator. So
        /// "../x" is rejected, and base "out" does not accept "out2/a" as a prefix match.
        /// </summary>
        private static bool IsInsideDir(string baseDir, string path)
        {
            var root = System.IO.Path.GetFullPath(baseDir + "/");
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()))
                root += System.IO.Path.DirectorySeparatorChar;
            var full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns null for an unknown entry name; the stream is rewound before StreamReader reads
        /// the whole entry as text.
        /// </summary>
        public static string GetEntryStrContent(this Ionic.Zip.ZipFile zip, string entryName)
        {
            var entry = zip[entryName];
            if (null == entry)
                return null;

            var ms = new System.IO.MemoryStream();
            entry.Extract(ms);
            ms.Position = 0;
            var reader = new System.IO.StreamReader(ms);
            return reader.ReadToEnd();
        }
    }

}
