using System;
using System.IO;
using UnityEngine;
using Zero.Plugins.Base;

namespace Zero.TelnoLio.Base
{
    /// <summary>
    /// The game's logger: logs through BaseLogger (console and Application.logMessageReceived) and,
    /// while writing is on, also appends each line to a log file under the persistent data path.
    /// </summary>
    public static class ZLogger
    {
        private static bool _writeState = true;
        private static StreamWriter _writer = null;

        public static void Info(string fmt, params object[] args)
        {
            Log(LogLevel.Info, fmt, args);
        }

        public static void Warning(string fmt, params object[] args)
        {
            Log(LogLevel.Warning, fmt, args);
        }

        public static void Error(string fmt, params object[] args)
        {
            Log(LogLevel.Error, fmt, args);
        }

        /// <summary>
        /// A failed assertion is logged as an error and the caller goes on.
        /// </summary>
        public static void Assert(bool condition, string msg = null)
        {
            if (!condition) Error("Assert failed: {0}", msg ?? string.Empty);
        }

        /// <summary>
        /// false stops writing the log file; the console and the log event still get every line.
        /// </summary>
        public static void SetWriteState(bool write)
        {
            _writeState = write;
        }

        public static void Release()
        {
            if (_writer != null)
            {
                _writer.Dispose();
                _writer = null;
            }
        }

        private static void Log(LogLevel level, string fmt, object[] args)
        {
            if ((BaseLogger.currentLogLevels & level) == 0) return;
            string msg = BaseLogger.Format(fmt, args);
            if (level == LogLevel.Info) BaseLogger.Info(msg);
            else if (level == LogLevel.Warning) BaseLogger.Warning(msg);
            else BaseLogger.Error(msg);
            if (_writeState) WriteFile(level, msg);
        }

        private static void WriteFile(LogLevel level, string msg)
        {
            try
            {
                if (_writer == null)
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    var fs = new FileStream(Path.Combine(Application.persistentDataPath, "log.txt"),
                        FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    _writer = new StreamWriter(fs) { AutoFlush = true };
                }
                _writer.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, msg);
            }
            catch (Exception)
            {
                _writeState = false;
            }
        }
    }
}
