namespace Zero.Plugins.Utils
{
    /// <summary>
    /// Codes of the hot-update reports sent to the performance monitor.
    /// </summary>
    public static class LogRespondData
    {
        public delegate void SimLogRespond(int code, string msg);

        public const int RES_WRITE_FAILED = 531001;
        public const int RES_MD5CHECK_FAILED = 531002;
        public const int RES_DOWNLOAD_FAILED = 531003;
    }
}
