// Stand-in for Unity's engine: Application, Screen and Debug on a console host, without rendering.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English, Korean
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed here, while Unity reports the real display.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        private static string _cacheDir;
        private static string _dataDir;

        static Application()
        {
            ResetState();
        }

        public static string version => "1.0.0";
        public static NetworkReachability internetReachability { get; set; }
        public static SystemLanguage systemLanguage { get; private set; }

        public static string temporaryCachePath => Ensure(_cacheDir);

        internal static string PrefsFolder => _dataDir;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);

        /// <summary>
        /// Quit only logs here, while Unity closes the built player.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");

        internal static void ResetState()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            _cacheDir = Setting("CACHE_DIR", Path.Combine(Path.GetTempPath(), "game-cache"));
            _dataDir = Setting("PREFS_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "arcade-game"));
            string language = Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE");
            systemLanguage = Enum.TryParse(language, true, out SystemLanguage parsed) ? parsed : SystemLanguage.English;
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static string Ensure(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(string.Empty, message);
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);

        public static void LogException(Exception exception)
        {
            Write("[exception] ", exception.GetType().FullName + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        private static void Write(string prefix, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(prefix + text.Replace("\r", string.Empty).Replace("\n", " "));
        }
    }
}
