// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value preferences kept in the JSON file the
// PLAYERPREFS_FILE setting names (playerprefs.json in the current directory when unset). Loaded on first use,
// written after every change. Each key holds one int, float or string, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// All calls go through this lock, so any thread may use them, unlike Unity, which throws
        /// when PlayerPrefs is called off the main thread.
        /// </summary>
        private static readonly object Gate = new object();
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.json") : path;
            }
        }

        // Stand-in only: forget the in-memory copy so the next call reads the file again (a new launch).
        public static void Reload()
        {
            lock (Gate)
            {
                values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        string json = File.ReadAllText(path);
                        if (!string.IsNullOrWhiteSpace(json))
                        {
                            using JsonDocument doc = JsonDocument.Parse(json);
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                JsonElement v = p.Value.GetProperty("value");
                                switch (p.Value.GetProperty("type").GetString())
                                {
                                    case "int": values[p.Name] = v.GetInt32(); break;
                                    case "float": values[p.Name] = v.GetSingle(); break;
                                    default: values[p.Name] = v.GetString() ?? ""; break;
                                }
                            }
                        }
                    }
                }
                return values;
            }
        }

        private static void Write()
        {
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions
                {
                    Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in values)
                    {
                        w.WriteStartObject(kv.Key);
                        switch (kv.Value)
                        {
                            case int i: w.WriteString("type", "int"); w.WriteNumber("value", i); break;
                            case float f: w.WriteString("type", "float"); w.WriteNumber("value", f); break;
                            default: w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); break;
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                string tmp = path + ".tmp";
                File.WriteAllBytes(tmp, stream.ToArray());
                File.Move(tmp, path, true);
            }
        }

        private static void Set(string key, object value)
        {
            lock (Gate)
            {
                Values[key] = value;
                // Each Set rewrites the whole file at once, whereas Unity keeps changes in memory
                // until PlayerPrefs.Save or a normal quit.
                Write();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
            }
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");

        public static bool HasKey(string key)
        {
            lock (Gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteAll()
        {
            lock (Gate)
            {
                Values.Clear();
                Write();
            }
        }
    }
}
