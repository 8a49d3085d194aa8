// Replacement for the FileBasedPrefs plug-in: string keys and values kept in one JSON file under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Plugins.FileBasedPrefs
{
    public static class FileBasedPrefs
    {
        private static Dictionary<string, string> _cache;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        private static Dictionary<string, string> Data
        {
            get
            {
                if (_cache == null)
                {
                    _cache = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _cache;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Data.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        }

        public static void ClearCache() { _cache = null; }
    }
}
