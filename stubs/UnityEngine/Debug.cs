// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;

namespace UnityEngine
{
    /// <summary>Logging to the console.</summary>
    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + (message == null ? "Null" : message.ToString()));
        }
    }
}
