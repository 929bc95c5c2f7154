using System.IO;
using UnityEngine;
using Zero.Plugins.Utils;

namespace Zero.TelnoLio.Base
{
    public static class PathHelper
    {
        /// <summary>
        /// The downloaded copy under resRoot if there is one, else the packaged file.
        /// </summary>
        public static string GetWWWResPath(string relPath)
        {
            string local = FileUtils.resRoot + "/" + relPath;
            if (File.Exists(local) || Directory.Exists(local))
            {
                return local;
            }
            return Application.streamingAssetsPath + "/" + relPath;
        }
    }
}
