// Stand-in for the Unity engine (not rebuilt): time, input, application, logging, player prefs,
// inspector attributes and scene loading, as far as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one thirtieth of a second, whereas Unity measures each frame's real duration.
        /// </summary>
        public static float deltaTime { get { return 1f / 30; } }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && EngineLoop.escape; }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always "1.0" here, whereas Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static void Quit() { EngineLoop.quit = true; }
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Always 1080 here, whereas Unity reports the actual screen width in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    // A dictionary that the host loads from a file and saves to it between runs.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return prefs.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { prefs[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { prefs[key] = value; }

        internal static void Load(string file)
        {
            prefs.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        internal static void Save(string file) { File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value)); }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.LoadSceneAsync(sceneName); }
    }
}
