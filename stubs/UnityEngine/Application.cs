// Stand-in for the Unity engine's Application, Debug and PlayerPrefs: an Android player whose log
// goes to logMessageReceived and whose prefs live in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, OSXPlayer, IPhonePlayer, Android, tvOS }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Log }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.game";
        // Settable here as the device's network would change it.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static void Write(object message, LogType type) => logMessageReceived?.Invoke(message?.ToString(), string.Empty, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message, LogType.Log);
        public static void LogError(object message) => Application.Write(message, LogType.Error);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> _prefs = new Dictionary<string, string>();

        public static int GetInt(string key) => _prefs.TryGetValue(key, out var value) ? int.Parse(value) : 0;
        public static void SetInt(string key, int value) => _prefs[key] = value.ToString();
        public static void SetString(string key, string value) => _prefs[key] = value;
        public static bool HasKey(string key) => _prefs.ContainsKey(key);
        public static void Save() { }
        public static void DeleteAll() => _prefs.Clear();
    }
}
