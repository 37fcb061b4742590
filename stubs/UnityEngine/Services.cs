// A plain stand-in for the Unity engine (not the engine): Time, PlayerPrefs, RemoteSettings, Resources, Debug,
// Application, Screen, Input and the CN joystick input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
        internal static void Clear() { deltaTime = 0.02f; fixedDeltaTime = 0.02f; frameCount = 0; }
    }

    /// <summary>In memory; values are typed, so a key read under another type gives the default.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing in this stub. Unity's PlayerPrefs.Save writes the preferences to disk, but
        /// here values live only in memory for the running process.
        /// </summary>
        public static void Save() { }
    }

    /// <summary>The host plays the server: it sets values and calls ForceUpdate, which raises Updated.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f)
            => values.TryGetValue(key, out var v) ? (v is float f ? f : v is int i ? i : defaultValue) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void ForceUpdate() => Updated?.Invoke();
        internal static void Clear(bool keepValues) { if (!keepValues) values.Clear(); Updated = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset read from `&lt;path&gt;.*` in the Resources folder beside the game assembly, or null.</summary>
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            if (files.Length == 0) return null;
            Array.Sort(files, StringComparer.Ordinal);
            return new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(path) };
        }
    }

    /// <summary>Records every line in Logs as "Log: …", "Error: …" or "Exception: …".</summary>
    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();
        public static int Errors
        {
            get { int n = 0; foreach (var l in Logs) if (l.StartsWith("Error: ") || l.StartsWith("Exception: ")) n++; return n; }
        }
        public static void Log(object message) => Logs.Add("Log: " + (message ?? "Null"));
        public static void LogError(object message) => Logs.Add("Error: " + (message ?? "Null"));
        public static void LogException(Exception exception) => Logs.Add("Exception: " + exception.GetType().Name + ": " + exception.Message);
        public static void Break() { }
    }

    public static class Application
    {
        public static bool isEditor;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1920 by 1080 and can be set. In Unity, Screen.width and Screen.height
        /// are read-only and report the actual screen or window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }
}

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        internal static void Clear() => axes.Clear();
    }
}
