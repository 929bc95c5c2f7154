/*
 * Turns a version list text into a major version, resource entries, update-package entries and
 * config pairs, sorting each line by its prefix and first field. It also hashes file content into
 * a version string.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// Reads a version list text: "#version,major,0,0", "#pkg.zip,md5,size,0", "#key,value" (config)
    /// and "path,md5,size,svn[,resType]", one entry a line.
    /// </summary>
    public static class GameVersionEntryUtils
    {
        /// <summary>
        /// The version of a file's content: its MD5 as lower-case hex.
        /// </summary>
        public static string GenVersion(byte[] content)
        {
            // Always 32 hex characters, since MD5 gives 16 bytes.
            return Convert.ToHexStringLower(MD5.HashData(content));
        }

        public static void LoadVersionsInfoFromStr(string str, out GameMajorVersion major,
                                                   out Dictionary<string, GameResVerEntry> resEntries,
                                                   out Dictionary<string, GameUpdatePkgVerEntry> pkgEntries,
                                                   out Dictionary<string, string> config)
        {
            // Every out value is set first, so empty input yields a null major and three empty
            // dictionaries.
            major = null;
            resEntries = new Dictionary<string, GameResVerEntry>();
            pkgEntries = new Dictionary<string, GameUpdatePkgVerEntry>();
            config = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(str)) return;
            foreach (var rawLine in str.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0) continue;
                if (!line.StartsWith("#"))
                {
                    var res = GameResVerEntry.CreateFromStr(line);
                    // Lines that fail to parse are dropped; a repeated path keeps the last entry.
                    if (res != null) resEntries[res.filePath] = res;
                    continue;
                }
                int comma = line.IndexOf(',');
                // The key is the text between '#' and the first comma, or the whole rest of the
                // line when there is no comma.
                string key = comma < 0 ? line.Substring(1) : line.Substring(1, comma - 1);
                if (key == "version")
                {
                    // A line that fails to parse keeps the major already read.
                    major = GameMajorVersion.CreateFromStr(line) ?? major;
                }
                else if (key.EndsWith(".zip"))
                {
                    var pkg = GameUpdatePkgVerEntry.CreateFromStr(line);
                    if (pkg != null) pkgEntries[pkg.filePath] = pkg;
                }
                else if (comma > 0)
                {
                    // The value keeps any later commas: "#lang,a,b" stores "a,b" under "lang". A
                    // '#' line with no comma is dropped.
                    config[key] = line.Substring(comma + 1);
                }
            }
        }
    }
}
