// Stand-in for Xamarin.Essentials.Preferences: values kept in preferences.json in the phone's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object Gate = new object();

        static string FilePath => PhoneFolder.File("preferences.json");

        static Dictionary<string, JToken> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, JToken>();
            return JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) ?? new Dictionary<string, JToken>();
        }

        static T Read<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                if (!Load().TryGetValue(key, out var value) || value == null || value.Type == JTokenType.Null)
                    return defaultValue;
                return value.ToObject<T>();
            }
        }

        static void Write(string key, JToken value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (Gate)
            {
                return Load().ContainsKey(key);
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// A null string is kept here as a JSON null, so ContainsKey still returns true.
        /// Xamarin.Essentials removes the key instead. Get returns the default either way.
        /// </summary>
        public static void Set(string key, string value) => Write(key, value == null ? JValue.CreateNull() : new JValue(value));

        public static void Set(string key, bool value) => Write(key, new JValue(value));

        public static void Set(string key, int value) => Write(key, new JValue(value));

        public static void Set(string key, DateTime value) => Write(key, new JValue(value));
    }
}
