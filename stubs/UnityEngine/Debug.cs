// Stand-in for UnityEngine.Debug and its logger (engine not available here): writes to the standard error stream.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        LogType filterLogType { get; set; }
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();
        public static ILogger logger { get { return s_Logger; } }
        public static ILogger unityLogger { get { return s_Logger; } }
        /// <summary>
        /// Fixed at false here, while Unity reports true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        // Receives every line; the start program and tests may listen (e.g. to see exceptions).
        public static event Action<LogType, string> LogMessage;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            LogMessage?.Invoke(type, text);
            if (!s_Logger.logEnabled || type > s_Logger.filterLogType && type != LogType.Exception) return;
            // Log, Warning and Assert lines reach the error stream only when the MERGESHIP_LOG
            // environment variable is set, while Unity prints every allowed line to its console.
            if (Environment.GetEnvironmentVariable("MERGESHIP_LOG") == null && type != LogType.Exception && type != LogType.Error) return;
            Console.Error.WriteLine("[" + type + "] " + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
        public static void LogException(Exception e, Object context) { Write(LogType.Exception, e); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// Both DrawLine overloads do nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }
}
