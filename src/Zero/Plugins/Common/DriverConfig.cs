/*
 * Holds the fixed resolution, the frame-rate settings and the url list. The static constructor
 * fills the list from streaming assets the first time any member is touched.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Zero.Plugins.Base;

namespace Zero.Plugins.Common
{
    /// <summary>
    /// Launcher settings; the url list is read from the packaged url-list file on first use.
    /// </summary>
    public static class DriverConfig
    {
        public static readonly int GameResolutionWidth = 1280;
        public static readonly int GameResolutionHeight = 720;

        public static int defaultFrame = 30;
        public static int lowFrame = 20;

        public static bool isCheckUpdate = false;

        public static byte[] urlListContent;
        public static UrlList urlList;

        static DriverConfig()
        {
            string path = Path.Combine(Application.streamingAssetsPath, DriverCommPaths.UrlListFilePath);
            urlList = new UrlList();
            if (File.Exists(path))
            {
                // The raw bytes are kept alongside the parsed list.
                urlListContent = File.ReadAllBytes(path);
                urlList.LoadConfig(Encoding.UTF8.GetString(urlListContent));
            }
            else
            {
                // A missing file leaves urlListContent null and every field of urlList null.
                BaseLogger.Error("url list file not found: {0}", path);
            }
        }
    }
}
