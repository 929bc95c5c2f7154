using UnityEngine;

namespace Zero.Plugins.Base
{
    /// <summary>
    /// Logs through Debug.Log* for the levels in currentLogLevels. The text is formatted only when
    /// arguments are given, so already formatted text may hold braces.
    /// </summary>
    public static class BaseLogger
    {
        public static LogLevel currentLogLevels = LogLevel.All;

        public static void Info(string fmt, params object[] args)
        {
            if ((currentLogLevels & LogLevel.Info) != 0) Debug.Log(Format(fmt, args));
        }

        public static void Warning(string fmt, params object[] args)
        {
            if ((currentLogLevels & LogLevel.Warning) != 0) Debug.LogWarning(Format(fmt, args));
        }

        public static void Error(string fmt, params object[] args)
        {
            if ((currentLogLevels & LogLevel.Error) != 0) Debug.LogError(Format(fmt, args));
        }

        public static void Assert(bool condition, string msg)
        {
            if (!condition) Error("Assert failed: {0}", msg);
        }

        public static string Format(string fmt, object[] args)
        {
            if (args == null || args.Length == 0) return fmt;
            return string.Format(fmt, args);
        }
    }
}
