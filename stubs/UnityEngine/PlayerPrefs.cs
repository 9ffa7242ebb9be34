// Part of the Unity engine stand-in: PlayerPrefs kept in <persistentDataPath>/PlayerPrefs.json, written by Save().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;

        static PlayerPrefs()
        {
            // A reset drops the cache, so changes not yet written by Save are lost and the next
            // read reloads the file.
            StandIn.OnReset += () => _store = null;
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    try
                    {
                        _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null;
                    }
                    catch (JsonException)
                    {
                    }

                    _store ??= new Store();
                }

                return _store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.Int.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.String.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.Int.ContainsKey(key) || Data.String.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.Int[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.String[key] = value;
        }

        private static void Remove(string key)
        {
            Data.Int.Remove(key);
            Data.String.Remove(key);
        }

        public static void Save()
        {
            var data = Data;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
