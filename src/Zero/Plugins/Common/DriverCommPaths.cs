/*
 * Holds the file names the launcher reads, as constants, plus the url-list name picked for the
 * running platform.
 */
using UnityEngine;

namespace Zero.Plugins.Common
{
    /// <summary>
    /// Paths of the launcher's files, relative to the packaged data, the server or resRoot.
    /// </summary>
    public static class DriverCommPaths
    {
        public const string ABFilePostfix = ".assetbundle";

        public const string UrlListFilePath_ForAndroid = "UrlList_Android.txt";
        public const string UrlListFilePath_ForIOS = "UrlList_IOS.txt";
        public const string UrlListFilePath_ForOther = "UrlList_Other.txt";
        /// <summary>
        /// Chosen once, when the class is first used: Android and iOS players get their own list,
        /// and every other platform, the editor included, gets the Other one.
        /// </summary>
        public static readonly string UrlListFilePath =
            Application.platform == RuntimePlatform.Android ? UrlListFilePath_ForAndroid :
            Application.platform == RuntimePlatform.IPhonePlayer ? UrlListFilePath_ForIOS : UrlListFilePath_ForOther;

        public const string LocalDriverVerFilePath = "DriverVersion_local.txt";
        public const string ServerDriverVerFilePath = "DriverVersion.txt";
        /// <summary>
        /// Bundle names carry ABFilePostfix, so DriverLoadingBG becomes
        /// "DriverLoadingBG.assetbundle".
        /// </summary>
        public const string DriverLoadingBGPath = "DriverLoadingBG" + ABFilePostfix;
        public const string DriverLoadViewPath = "DriverLoadView" + ABFilePostfix;

        public const string GameVersionFilePath = "GameVersion.txt";
        /// <summary>{0} is the DLC number.</summary>
        public const string GameVersionPkgFilePath = "GameVersion_dlc{0}.txt";
        /// <summary>
        /// Each _local name pairs with the same-named file without the suffix.
        /// </summary>
        public const string GameVersionFilePath_local = "GameVersion_local.txt";

        public const string DllFilePath = "GameDll" + ABFilePostfix;
        public const string GameStartDataFilePath = "GameStartData.txt";
        public const string ZeroJarFilePath = "Zero.jar";

        public const string ExtraVersionFilePath = "ExtraVersion.txt";
        public const string ExtraVersionFilePath_local = "ExtraVersion_local.txt";
    }
}
