// Stand-in for the Unity engine: Debug. Prints to the console and raises Application.logMessageReceived. Not the engine.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

        public static bool quiet;

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            if (!quiet)
            {
                var writer = type == LogType.Log ? Console.Out : Console.Error;
                writer.WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            // Log messages get no stack trace here, unlike Unity's default, and exceptions get
            // this call's stack rather than their own.
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
    }
}
