// Stand-in for UnityEngine.Debug: the log, written through a sink the host can replace; lines drawn in the editor draw nothing;
// a development build is one started with UNITY_DEVELOPMENT_BUILD=1.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static Action<LogType, string> Sink = (type, text) => Console.Error.WriteLine(type + ": " + text);
        public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD") == "1"; } }

        public static void Log(object message) { Sink(LogType.Log, message?.ToString() ?? "Null"); }
        /// <summary>
        /// The context is dropped; Unity uses it to point the editor at that object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Sink(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Sink(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Sink(LogType.Exception, exception?.ToString()); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
