// Stand-in for UnityEngine's Application, Screen and SystemInfo: host settings and real machine values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    // The paths and names are settings of the host; unset paths follow the player's layout.
    public static class Application
    {
        static string _dataPath, _persistentDataPath, _streamingAssetsPath;

        public static bool isPlaying => EngineHost.IsRunning;
        /// <summary>
        /// Unity reads this and the next two from player settings and makes them read-only; here
        /// they are settable.
        /// </summary>
        public static string productName { get; set; } = "ElveTro";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string version { get; set; } = "1.0";
        public static bool isFocused => EngineHost.HasFocus;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; set; } = CurrentPlatform();
        public static SystemLanguage systemLanguage { get; set; } = CurrentLanguage();
        // URLs passed to OpenURL, in order (nothing is opened).
        public static readonly List<string> openedUrls = new List<string>();

        static Application() { EngineHost.OnReset += openedUrls.Clear; }

        public static string dataPath
        {
            get => _dataPath ?? Path.Combine(AppContext.BaseDirectory, "Data");
            set => _dataPath = value;
        }

        /// <summary>
        /// On Windows this is Local app data, where Unity uses LocalLow.
        /// </summary>
        public static string persistentDataPath
        {
            get => _persistentDataPath ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
            set => _persistentDataPath = value;
        }

        public static string streamingAssetsPath
        {
            get => _streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets");
            set => _streamingAssetsPath = value;
        }

        public static void Quit() { EngineHost.Quit(); }

        /// <summary>
        /// Unity would open the URL in the browser.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); }

        /// <summary>
        /// Only player values: never an editor one, and any OS but Windows or macOS reports Linux.
        /// </summary>
        static RuntimePlatform CurrentPlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
            return RuntimePlatform.LinuxPlayer;
        }

        static SystemLanguage CurrentLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            if (culture.Name.StartsWith("zh"))
                return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            while (!culture.IsNeutralCulture && culture.Parent != culture && !culture.Equals(CultureInfo.InvariantCulture))
                culture = culture.Parent;
            return Enum.TryParse(culture.EnglishName, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
        }
    }

    // The window the game would have; the host sets its size with SetResolution.
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// Takes effect at once, while Unity switches at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    // Real values of this machine where .NET gives them; the graphics device is none (nothing renders).
    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType => CpuInfo("model name") ?? RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// Off Linux this is 0, unlike Unity, which reports the clock everywhere.
        /// </summary>
        public static int processorFrequency => (int)double.Parse(CpuInfo("cpu MHz") ?? "0", CultureInfo.InvariantCulture);
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string graphicsDeviceName => "Null Device";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;

        // Linux lists the CPU in /proc/cpuinfo; elsewhere .NET does not give the name or clock.
        static string CpuInfo(string key)
        {
            if (!File.Exists("/proc/cpuinfo"))
                return null;
            foreach (var line in File.ReadLines("/proc/cpuinfo"))
                if (line.StartsWith(key))
                    return line.Substring(line.IndexOf(':') + 1).Trim();
            return null;
        }
    }
}
