// Stand-in for UnityEngine's Debug: log lines go to the console (warnings and errors to stderr).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(Console.Out, "", message, null); }
        public static void Log(object message, Object context) { Write(Console.Out, "", message, context); }
        public static void LogWarning(object message) { Write(Console.Error, "Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write(Console.Error, "Warning: ", message, context); }
        public static void LogError(object message) { Write(Console.Error, "Error: ", message, null); }
        public static void LogError(object message, Object context) { Write(Console.Error, "Error: ", message, context); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        // Pauses the editor in Unity; a player (and this stand-in) goes on.
        public static void Break() { }

        static void Write(System.IO.TextWriter to, string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            // The context object is named the way the editor's console links it.
            to.WriteLine(context ? level + text + " (" + context.name + ")" : level + text);
        }
    }
}
