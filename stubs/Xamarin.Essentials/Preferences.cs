// Stand-in for Xamarin.Essentials.Preferences (the NuGet package is only a throwing reference
// assembly on net10). Only the overloads the app calls (string and int values, with and without a
// shared name). The values are kept in the JSON file "preferences.json" in the data folder named by
// the environment variable LABELPRINTER_DATA; without it, the folder "labelprinter-data" under the
// current directory. Each shared name is its own section of the file (no shared name: section
// "default"). The file is read on each Get and written on each Set/Remove; access is serialized.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private const string DefaultSharedName = "default";
        private static readonly object Sync = new object();

        /// <summary>The data folder: LABELPRINTER_DATA, else ./labelprinter-data.</summary>
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("LABELPRINTER_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "labelprinter-data") : folder;
            }
        }

        private static string FilePath => Path.Combine(DataFolder, "preferences.json");

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, null);

        public static string Get(string key, string defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);

        public static int Get(string key, int defaultValue) => Get(key, defaultValue, null);

        public static int Get(string key, int defaultValue, string sharedName) => GetValue(key, defaultValue, sharedName);

        /// <summary>A null value removes the key, as on Android.</summary>
        public static void Set(string key, string value) => Set(key, value, null);

        public static void Set(string key, string value, string sharedName)
        {
            if (value == null)
                Remove(key, sharedName);
            else
                SetValue(key, new JValue(value), sharedName);
        }

        public static void Set(string key, int value) => Set(key, value, null);

        public static void Set(string key, int value, string sharedName) => SetValue(key, new JValue(value), sharedName);

        public static void Remove(string key) => Remove(key, null);

        public static void Remove(string key, string sharedName)
        {
            lock (Sync)
            {
                var root = Load();
                if (root[sharedName ?? DefaultSharedName] is JObject section && section.Remove(key))
                    Save(root);
            }
        }

        private static T GetValue<T>(string key, T defaultValue, string sharedName)
        {
            lock (Sync)
            {
                var token = (Load()[sharedName ?? DefaultSharedName] as JObject)?[key];
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        private static void SetValue(string key, JToken value, string sharedName)
        {
            lock (Sync)
            {
                var root = Load();
                var name = sharedName ?? DefaultSharedName;
                if (!(root[name] is JObject section))
                    root[name] = section = new JObject();
                section[key] = value;
                Save(root);
            }
        }

        private static JObject Load()
        {
            var path = FilePath;
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        private static void Save(JObject root)
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(FilePath, root.ToString(Formatting.Indented));
        }
    }
}
