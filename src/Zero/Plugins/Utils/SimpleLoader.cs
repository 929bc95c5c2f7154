using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using Zero.Plugins.Base;
using Zero.Plugins.Common;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// Loads a file's bytes from the server (updateUrl) or from the packaged data; the callback gets
    /// null when the file cannot be had.
    /// </summary>
    public static class SimpleLoader
    {
        public static IEnumerator Load(string path, Action<object> onLoaded, string version = null, bool fromServer = true)
        {
            byte[] bytes = null;
            if (fromServer)
            {
                string url = DriverConfig.urlList.updateUrl + "/" + path;
                yield return SimpleDownloader.DownloadURFile(url, version, (ok, data) =>
                {
                    if (ok) bytes = data.bytes;
                    else BaseLogger.Warning("SimpleLoader: {0} failed ({1})", url, data.error);
                }, null);
            }
            else
            {
                string file = Path.Combine(Application.streamingAssetsPath, path);
                if (File.Exists(file)) bytes = File.ReadAllBytes(file);
                else BaseLogger.Warning("SimpleLoader: no packaged file {0}", file);
            }
            if (onLoaded != null) onLoaded(bytes);
        }

        /// <summary>
        /// The loaded bytes as UTF-8 text (a leading BOM dropped), or null for anything else.
        /// </summary>
        public static string GetText(object loaded)
        {
            var bytes = loaded as byte[];
            if (bytes == null) return loaded as string;
            return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        }
    }
}
