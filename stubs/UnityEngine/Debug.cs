// Part of the plain stand-in for the Unity engine's API (Unity is not here): the console, the
// application and the screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// The context object is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        /// <summary>
        /// Draws nothing; Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message)
        {
            string text = (type == LogType.Log ? "" : type + ": ") + (message ?? "Null");
            Host.log.Add(text);
            if (type == LogType.Error || type == LogType.Exception) Host.errors++;
            Host.onLog?.Invoke(text);
        }
    }


    public static class Application
    {
        static string dataPath;
        /// <summary>The save folder: the PERSISTENT_DATA_PATH environment variable, else what the host set, else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
            internal set => dataPath = value;
        }
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }
}
