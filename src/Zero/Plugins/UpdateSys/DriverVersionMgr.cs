using System.Collections.Generic;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;
using Zero.TelnoLio.Base;

namespace Zero.Plugins.UpdateSys
{
    /// <summary>
    /// The launcher's version list (resRoot's DriverVersion_local.txt, else the packaged
    /// DriverVersion.txt), read once.
    /// </summary>
    public class DriverVersionMgr
    {
        private static DriverVersionMgr _instance = null;
        public static DriverVersionMgr Instance
        {
            get
            {
                if (_instance == null) _instance = new DriverVersionMgr();
                return _instance;
            }
        }

        public static void Release()
        {
            _instance = null;
        }

        private readonly Dictionary<string, GameResVerEntry> _res;

        private DriverVersionMgr()
        {
            string path = FileUtils.resRoot + "/" + DriverCommPaths.LocalDriverVerFilePath;
            if (!FileUtils.IsFileExists(path)) path = UnityEngine.Application.streamingAssetsPath + "/" + DriverCommPaths.ServerDriverVerFilePath;
            string content = FileUtils.IsFileExists(path) ? FileUtils.ReadTxtFromFile(path) : null;
            GameVersionEntryUtils.LoadVersionsInfoFromStr(content, out _, out _res, out _, out _);
        }

        /// <summary>
        /// The svn column of the file's line (an int), or null when it is not listed.
        /// </summary>
        public object GetLocalSvnVersion(string path)
        {
            GameResVerEntry entry;
            return _res.TryGetValue(path, out entry) ? (object)entry.svnVersion : null;
        }
    }
}
