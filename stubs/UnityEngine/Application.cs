// Stand-in for the Unity engine: Application (version, platform, paths, log event). Not the engine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string version = "1.0.0";
        /// <summary>
        /// Fixed to Android here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isMobilePlatform = true;
        public static bool isEditor = false;
        public static int targetFrameRate = -1;
        public static bool isQuitting { get; private set; }

        // the data root: the project's Assets folder (found above the working or program folder)
        public static string dataPath = FindAssets();
        public static string streamingAssetsPath = dataPath;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "TelnoLio", "persistent");

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// Only sets isQuitting here; Unity's Application.Quit shuts the player down.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
        }

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string assets = Path.Combine(dir.FullName, "Assets");
                    if (Directory.Exists(assets)) return assets;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }
}
