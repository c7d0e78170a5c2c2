// Stand-in for Unity's Application, Time, Screen, Input, Debug, PlayerPrefs, SystemInfo and Random: the settings come
// from the start program (or a test), the clock is a fixed step, input is what the start program pressed this frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStandIn;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Russian = 30, ChineseSimplified = 40, ChineseTraditional = 41 }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4 }

    public enum KeyCode { Escape = 27 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// These paths come from environment variables or Engine.Boot and can be assigned; Unity's
        /// are read-only and set by the player.
        /// </summary>
        public static string dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.GetFullPath("001_Spine/Assets");
        public static string persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "UnityPlayer", "persistent");
        public static string temporaryCachePath = Environment.GetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH") ?? Path.Combine(Path.GetTempPath(), "UnityPlayer", "cache");

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static bool isPlaying { get; internal set; }

        /// <summary>A local network, as a desktop player's; no server is reached through it.</summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English; Unity reports the device's language.
            get { return SystemLanguage.English; }
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestSceneAsync(name, false);
        }

        public static void OpenURL(string url)
        {
            // Only prints the URL; Unity opens it in the browser or matching handler.
            Output.Line("url " + url);
        }

        public static void Quit()
        {
            Output.Line("quit");
            Engine.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            // Always true; Unity returns true only in the Editor and in development builds.
            get { return true; }
        }

        static void Write(string kind, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Output.Line(kind + " " + text);
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }

        public static void Log(object message)
        {
            Write("log", message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write("warning", message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write("error", message, LogType.Error);
        }
    }

    public static class Time
    {
        /// <summary>The fixed step of every frame, so that runs repeat exactly.</summary>
        public const float Step = 0.02f;

        public static int frameCount { get; private set; }

        public static float time { get; private set; }

        public static float deltaTime
        {
            get { return Step; }
        }

        public static float unscaledDeltaTime
        {
            get { return Step; }
        }

        internal static void Advance()
        {
            frameCount++;
            time = frameCount * Step;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Input
    {
        static Vector3 _mouse;
        static bool _down, _held, _up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return _mouse; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever pressed here; Unity also reports the other mouse buttons.
            return button == 0 && _down;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        internal static void Press(Vector3 at)
        {
            _mouse = at;
            _down = _held = true;
            _up = false;
        }

        internal static void Release()
        {
            _down = _held = false;
            _up = true;
        }

        internal static void KeyDown(KeyCode key)
        {
            keys.Add(key);
        }

        internal static void Clear()
        {
            _down = _held = _up = false;
            keys.Clear();
        }
    }

    /// <summary>Kept as one JSON file under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // A fixed string; Unity returns an identifier of the device.
            get { return "standin-device"; }
        }
    }

    public static class Random
    {
        /// <summary>
        /// A System.Random seeded with 0, or by Engine.Boot, so its numbers differ from Unity's
        /// generator for any seed.
        /// </summary>
        static System.Random rng = new System.Random(0);

        internal static void Seed(int seed)
        {
            rng = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // Never returns max, since NextDouble stays below 1; Unity's float Range includes max.
            return min + (float)rng.NextDouble() * (max - min);
        }
    }
}
