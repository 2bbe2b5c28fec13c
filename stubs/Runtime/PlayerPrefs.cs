// Stand-in for UnityEngine's PlayerPrefs: int/float/string values kept in a JSON file (FilePath, a host
// setting; null keeps them in memory only). EngineHost.Reset clears them.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string filePath;

        /// <summary>
        /// Reset empties the values in memory without writing them, so the file keeps the old ones
        /// until the next Set or Delete saves over it; Unity's PlayerPrefs has no such reset.
        /// </summary>
        static PlayerPrefs() { EngineHost.OnReset += () => values = new Dictionary<string, object>(); }

        public static string FilePath
        {
            get => filePath;
            set { filePath = value; values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (filePath != null && File.Exists(filePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(filePath)).Properties())
                        values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
                            : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        // Every change is written at once, so the file is current whenever the process ends.
        public static void Save()
        {
            if (filePath == null)
                return;
            var dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
