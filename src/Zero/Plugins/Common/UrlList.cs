/*
 * Parses key=value text into fixed url fields; unknown keys are ignored, and a repeated key keeps
 * its last value.
 */
namespace Zero.Plugins.Common
{
    /// <summary>
    /// The server addresses, read from a key=value text (one pair a line; '#' starts a comment line).
    /// </summary>
    public class UrlList
    {
        public string baseUrl;
        public string configFileUrl;
        public string updateUrl;
        public string updatePacakgeUrl;
        public string versionCustomContent;
        public string gameReleaseVersion;
        public string useBackup;

        public void LoadConfig(string content)
        {
            // Null or empty text leaves every field as it was.
            if (string.IsNullOrEmpty(content)) return;
            foreach (var rawLine in content.Split('\n'))
            {
                // Trimming also drops the '\r' of CRLF line ends.
                string line = rawLine.Trim();
                int eq = line.IndexOf('=');
                // eq <= 0 skips lines with no '=' and lines whose key would be empty, such as
                // "=x".
                if (line.StartsWith("#") || eq <= 0) continue;
                // The value is everything after the first '=', so "useBackup = a=b" stores "a=b".
                string value = line.Substring(eq + 1).Trim();
                switch (line.Substring(0, eq).Trim())
                {
                    case "baseUrl": baseUrl = value; break;
                    case "configFileUrl": configFileUrl = value; break;
                    case "updateUrl": updateUrl = value; break;
                    case "updatePacakgeUrl": updatePacakgeUrl = value; break;
                    case "versionCustomContent": versionCustomContent = value; break;
                    case "gameReleaseVersion": gameReleaseVersion = value; break;
                    case "useBackup": useBackup = value; break;
                }
            }
        }

        /// <summary>
        /// Marks that the backup servers are in use.
        /// </summary>
        public void SetBackupState()
        {
            useBackup = "1";
        }
    }
}
