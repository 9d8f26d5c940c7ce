// Stand-in for Unity's UnityEngine.Debug, written for this project: not Unity's code.
using System;

namespace UnityEngine
{
    internal enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    // To the console and into Host.Log (the message text only).
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));

        private static string Text(object message) => message?.ToString() ?? "Null";

        internal static void Write(LogType type, string text)
        {
            lock (Host.Log) Host.Log.Add(text);
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine($"{type}: {text}");
        }
    }
}
