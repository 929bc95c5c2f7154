using System.Collections.Generic;
using System.Text;
using Zero.Plugins.Common;
using Zero.Plugins.Utils;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Keeps two version lists: local (what resRoot holds, saved as GameVersion_local.txt) and load
    /// (the server's lists, merged). Updates compare the two and mark what they fetched in local.
    /// </summary>
    public class GameVersionMgr
    {
        class VersionSet
        {
            public GameMajorVersion major;
            public Dictionary<string, GameResVerEntry> res = new Dictionary<string, GameResVerEntry>();
            public Dictionary<string, GameUpdatePkgVerEntry> pkgs = new Dictionary<string, GameUpdatePkgVerEntry>();
            public Dictionary<string, string> config = new Dictionary<string, string>();
        }

        private static GameVersionMgr _instance = null;
        public static GameVersionMgr Instance
        {
            get
            {
                if (_instance == null) _instance = new GameVersionMgr();
                return _instance;
            }
        }

        private VersionSet _local = new VersionSet();
        private VersionSet _load = new VersionSet();

        /// <summary>
        /// Starts a new sync: local from the given text (null = empty), load empty.
        /// </summary>
        public void InitLocalVersion(string content)
        {
            _local = Parse(content);
            _load = new VersionSet();
        }

        /// <summary>
        /// Merges a server list into load (later entries win). With no list (offline) and nothing
        /// loaded yet, load mirrors local, so nothing counts as outdated and local settings hold.
        /// </summary>
        public void InitLoadVersion(string content)
        {
            var set = content == null && _load.major == null && _load.res.Count == 0 ? _local : Parse(content);
            if (set.major != null) _load.major = set.major;
            foreach (var kv in set.res) _load.res[kv.Key] = kv.Value.Clone();
            foreach (var kv in set.pkgs) _load.pkgs[kv.Key] = kv.Value.Clone();
            foreach (var kv in set.config) _load.config[kv.Key] = kv.Value;
        }

        /// <summary>
        /// Local takes the server's settings, dropping those the server dropped (for an offline start;
        /// dlcVersion is local only) and is saved.
        /// </summary>
        public void MarkLoadDone()
        {
            foreach (var key in new List<string>(_local.config.Keys)) if (key != "dlcVersion" && !_load.config.ContainsKey(key)) _local.config.Remove(key);
            foreach (var kv in _load.config) if (kv.Key != "dlcVersion") _local.config[kv.Key] = kv.Value;
            Save();
        }

        public string GetLoadConfigValue(string key)
        {
            string value;
            return _load.config.TryGetValue(key, out value) ? value : null;
        }

        public string GetLocalConfigValue(string key)
        {
            string value;
            return _local.config.TryGetValue(key, out value) ? value : null;
        }

        public void MarkConfig(string key, string value)
        {
            _local.config[key] = value;
            Save();
        }

        public bool IsNeedToUpdate(string path)
        {
            GameResVerEntry entry;
            return _load.res.TryGetValue(path, out entry) && IsNeedToUpdateWithServerEntry(path, entry);
        }

        public bool IsNeedToUpdateWithServerEntry(string path, GameResVerEntry serverEntry)
        {
            GameResVerEntry local;
            return !_local.res.TryGetValue(path, out local) || !local.IsTheSameVersionWith(serverEntry);
        }

        /// <summary>
        /// The packages not yet applied, their bytes (still to fetch) and the bytes of all the
        /// server's packages.
        /// </summary>
        public void CollectUpdatePkgs(out List<GameUpdatePkgVerEntry> pkgs, out int leftBytes, out int totalBytes)
        {
            pkgs = new List<GameUpdatePkgVerEntry>();
            leftBytes = 0;
            totalBytes = 0;
            foreach (var pkg in _load.pkgs.Values)
            {
                totalBytes += pkg.byteSize;
                GameUpdatePkgVerEntry local;
                if (_local.pkgs.TryGetValue(pkg.filePath, out local) && local.IsTheSameVersionWith(pkg)) continue;
                pkgs.Add(pkg);
                leftBytes += pkg.byteSize;
            }
        }

        /// <summary>
        /// The outdated files and their bytes. Files of the downloadable types (DLC) count only for a
        /// DLC download or when every DLC is installed; the two-argument form (the older DLC updater)
        /// takes every outdated file.
        /// </summary>
        public void CollectNeedToUpdateGameReses(out List<GameResVerEntry> entries, out int bytes, int dlc = 0, bool isMax = true)
        {
            entries = new List<GameResVerEntry>();
            bytes = 0;
            foreach (var entry in _load.res.Values)
            {
                if (entry.resType > GameResVerEntry.RT_NECESSARY && dlc <= 0 && !isMax) continue;
                if (!IsNeedToUpdateWithServerEntry(entry.filePath, entry)) continue;
                entries.Add(entry);
                bytes += entry.byteSize;
            }
        }

        /// <summary>
        /// The server version of a file or package, or null.
        /// </summary>
        public string GetLoadVersion(string path)
        {
            GameResVerEntry res;
            if (_load.res.TryGetValue(path, out res)) return res.version.ToString();
            GameUpdatePkgVerEntry pkg;
            return _load.pkgs.TryGetValue(path, out pkg) ? pkg.version.ToString() : null;
        }

        public bool IsTheSameVersionWithLoad(string path, string version)
        {
            var load = GetLoadVersion(path);
            return load != null && load == version;
        }

        public void MarkUpdated(string path)
        {
            GameResVerEntry entry;
            if (!_load.res.TryGetValue(path, out entry)) return;
            _local.res[path] = entry.Clone();
            Save();
        }

        /// <summary>
        /// Applies the file lines of a package's list to local.
        /// </summary>
        public void UpdateResVersByStr(string content)
        {
            foreach (var entry in Parse(content).res.Values) _local.res[entry.filePath] = entry;
            Save();
        }

        public void MarkPkgUpdated(string pkgPath)
        {
            GameUpdatePkgVerEntry entry;
            if (!_load.pkgs.TryGetValue(pkgPath, out entry)) return;
            _local.pkgs[pkgPath] = entry.Clone();
            Save();
        }

        public void UpdateMajorVersion()
        {
            if (_load.major != null) _local.major = new GameMajorVersion(_load.major.version);
            Save();
        }

        private static VersionSet Parse(string content)
        {
            var set = new VersionSet();
            GameVersionEntryUtils.LoadVersionsInfoFromStr(content, out set.major, out set.res, out set.pkgs, out set.config);
            return set;
        }

        private void Save()
        {
            var sb = new StringBuilder();
            if (_local.major != null) sb.AppendLine(_local.major.ToVersionStr());
            foreach (var kv in _local.config) sb.AppendFormat("#{0},{1}\n", kv.Key, kv.Value);
            foreach (var pkg in _local.pkgs.Values) sb.AppendLine(pkg.ToVersionStr());
            foreach (var res in _local.res.Values) sb.AppendLine(res.ToVersionStr());
            FileUtils.CreateTxtFile(FileUtils.resRoot + "/" + DriverCommPaths.GameVersionFilePath_local, sb.ToString());
        }
    }
}
