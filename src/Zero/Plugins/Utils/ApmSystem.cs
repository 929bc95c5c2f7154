using Zero.Plugins.Base;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// The performance monitor's reports; here they go to the log.
    /// </summary>
    public static class ApmSystem
    {
        public static string gameVersion = "";

        public static void Send(int code, string msg)
        {
            BaseLogger.Warning("APM [{0}] {1} {2}", gameVersion, code, msg);
        }
    }
}
