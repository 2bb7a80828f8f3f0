// Stand-in for Unity's UnityEngine.PlayerPrefs, written for this project to run the game under .NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Key/value settings kept in memory and in the JSON file PlayerPrefs.json under
    /// Application.persistentDataPath (written on Save; the Set methods change memory only).
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        internal static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                // Settings are tied to Application.persistentDataPath and reload from the new file
                // whenever that path changes; Unity keeps PlayerPrefs in a per-platform store,
                // such as the registry on Windows, that does not follow this path.
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = Load(file);
                }
                return values;
            }
        }

        static Dictionary<string, object> Load(string file)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(file))
                return result;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                    {
                        foreach (JsonProperty p in section.Value.EnumerateObject())
                        {
                            if (section.Name == "ints")
                                result[p.Name] = p.Value.GetInt32();
                            else if (section.Name == "strings")
                                result[p.Name] = p.Value.GetString();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Unity also writes the settings when the application quits; this class writes the file
        /// only here.
        /// </summary>
        public static void Save()
        {
            Dictionary<string, object> all = Values;
            SortedDictionary<string, int> ints = new SortedDictionary<string, int>(StringComparer.Ordinal);
            SortedDictionary<string, string> strings = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, object> kv in all)
            {
                if (kv.Value is int i)
                    ints[kv.Key] = i;
                else
                    strings[kv.Key] = (string)kv.Value;
            }
            var doc = new Dictionary<string, object> { { "ints", ints }, { "strings", strings } };
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : 0;
        }

        public static string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : "";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>
        /// Empties the settings and deletes their file (for UnityStandIn.PlayerLoop.Reset).
        /// </summary>
        internal static void ResetAll()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (File.Exists(loadedFrom))
                File.Delete(loadedFrom);
        }
    }
}
