// Stand-in for Unity's Debug, Application, SystemInfo and PlayerPrefs: logs print to stdout,
// OpenURL prints the URL, prefs live in memory. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild = true;
        public static bool enabled = true;

        public static void Log(object message) { if (enabled) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (enabled) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { if (enabled) Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string version = "1.0.0";
        public static string dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");
        /// <summary>
        /// The platform, isEditor and version values are fixed, settable values here, while Unity
        /// reports them from the running build.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static bool isEditor = true;

        public static readonly List<string> openedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in device";
        public static string deviceUniqueIdentifier = "stand-in-device-0001";
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static void SetString(string key, string value) { _values[key] = value; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void DeleteAll() { _values.Clear(); }
        /// <summary>
        /// Save does nothing and values live only in memory, so they are lost when the process
        /// ends, unlike Unity, which writes prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    //---------------------------------------
    // Attributes

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
}
