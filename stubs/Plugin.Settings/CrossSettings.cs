// Stand-in for Plugin.Settings: the app's settings kept in settings.json in the phone's data folder (GARSANIA_DATA).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> settings = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => settings.Value;
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();

        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("GARSANIA_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "garsania-data");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "settings.json");
            }
        }

        Dictionary<string, object> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, object>();
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>();
        }

        void Save(Dictionary<string, object> values)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                var values = Load();
                if (!values.TryGetValue(key, out var value) || value == null)
                    return defaultValue;
                return (T)Convert.ChangeType(value, typeof(T));
            }
        }

        bool Set(string key, object value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
                return true;
            }
        }

        /// <summary>
        /// Every overload ignores fileName, so all values share settings.json, whereas the library
        /// keeps a separate named store per file name.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue);

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue);

        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value);

        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value);

        /// <summary>
        /// Clear empties the whole settings.json whatever fileName is given, since this stub has
        /// only one store.
        /// </summary>
        public void Clear(string fileName = null)
        {
            lock (gate)
            {
                Save(new Dictionary<string, object>());
            }
        }
    }
}

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, bool and int values here; the library's interface also covers other types and
    /// has Remove and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        void Clear(string fileName = null);
    }
}
