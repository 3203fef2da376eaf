// Stand-in for Xamarin.Essentials Preferences: the device's shared preferences, kept in a JSON file on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Key/value settings of the app. They are kept in the JSON file named by the environment variable
    /// LANBEVIA_PREFERENCES (default: lanbeVia/preferences.json under the user's local application data),
    /// so a run can start with its own settings. The file is read on every Get and written on every Set.
    /// </summary>
    public static class Preferences
    {
        public const string FileVariable = "LANBEVIA_PREFERENCES";

        private static readonly object _sync = new object();

        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(FileVariable);
                if (!string.IsNullOrEmpty(path))
                    return path;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "lanbeVia", "preferences.json");
            }
        }

        public static string Get(string key, string defaultValue)
        {
            JsonNode node = Read(key);
            if (node == null)
                return defaultValue;
            // A value written by hand as a number or true/false still reads as its text.
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        public static bool Get(string key, bool defaultValue)
        {
            JsonNode node = Read(key);
            if (node == null)
                return defaultValue;
            switch (node.GetValueKind())
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return bool.TryParse(node.GetValue<string>(), out bool parsed) ? parsed : defaultValue;
                default: return defaultValue;
            }
        }

        public static int Get(string key, int defaultValue)
        {
            JsonNode node = Read(key);
            if (node == null)
                return defaultValue;
            switch (node.GetValueKind())
            {
                case JsonValueKind.Number: return node.GetValue<int>();
                case JsonValueKind.String: return int.TryParse(node.GetValue<string>(), out int parsed) ? parsed : defaultValue;
                default: return defaultValue;
            }
        }

        /// <summary>
        /// Setting null removes the key, as on the device.
        /// </summary>
        public static void Set(string key, string value)
        {
            Write(key, value == null ? null : JsonValue.Create(value));
        }

        public static void Set(string key, bool value)
        {
            Write(key, JsonValue.Create(value));
        }

        public static void Set(string key, int value)
        {
            Write(key, JsonValue.Create(value));
        }

        private static JsonNode Read(string key)
        {
            lock (_sync)
            {
                JsonObject all = Load(FilePath);
                return all.TryGetPropertyValue(key, out JsonNode node) && node != null ? node.DeepClone() : null;
            }
        }

        private static void Write(string key, JsonNode value)
        {
            lock (_sync)
            {
                string path = FilePath;
                JsonObject all = Load(path);
                if (value == null)
                    all.Remove(key);
                else
                    all[key] = value;

                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);
                string temporary = path + ".tmp";
                File.WriteAllText(temporary, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temporary, path, true);
            }
        }

        private static JsonObject Load(string path)
        {
            if (!File.Exists(path))
                return new JsonObject();
            string text = File.ReadAllText(path);
            if (string.IsNullOrWhiteSpace(text))
                return new JsonObject();
            return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
        }
    }
}
