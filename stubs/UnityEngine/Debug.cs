// Stand-in for the Unity engine: Debug (logging to the console) and StackTraceUtility.
// Every message also goes to Application's log callbacks, as in the engine.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public sealed class Debug
    {

        /// <summary>
        /// The context argument is ignored in this stub, while Unity uses it to link the message to
        /// that object in the editor.
        /// </summary>
        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = type == LogType.Error || type == LogType.Exception || type == LogType.Assert ? new StackTrace(2, false).ToString() : string.Empty;
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLog(text, stack, type);
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), context); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), context); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            string text = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            Console.Error.WriteLine("Exception: " + (exception == null ? "Null" : exception.ToString()));
            Application.RaiseLog(text, exception == null ? string.Empty : exception.StackTrace ?? string.Empty, LogType.Exception);
        }
        /// <summary>
        /// These checks run in every build here, whereas Unity compiles Assert calls only when
        /// UNITY_ASSERTIONS is defined.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        /// <summary>
        /// Break does nothing in this stub; in Unity it pauses the editor.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// DrawLine and DrawRay draw nothing here, while Unity draws the lines in the editor's
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
        public static string ExtractStringFromException(object exception)
        {
            Exception e = exception as Exception;
            if (e == null) return string.Empty;
            return e.GetType().Name + ": " + e.Message + "\n" + (e.StackTrace ?? string.Empty);
        }
    }
}
