// Stand-in for UnityEngine's Debug (Unity engine, not available here): each log call writes its
// message as a line to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }

        static void Write(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
    }
}
