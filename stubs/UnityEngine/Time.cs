// Stand-in for Unity's Time and Debug: fixed frames of 1/30 s; Debug writes to the host's log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float frame = 1f / 30f;
        public static float timeScale = 1;
        public static float time { get; internal set; }
        /// <summary>
        /// Always a fixed 1/30 s times timeScale, unlike Unity, where it is the measured frame
        /// time.
        /// </summary>
        public static float deltaTime { get { return frame * timeScale; } }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }

        static void Write(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.Logs.Add(line);
            if (Host.Log != null) Host.Log.WriteLine(line);
        }
    }
}
