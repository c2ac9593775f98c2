// Stand-in for UnityEngine (Unity engine): Debug (to standard output), Application, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Application
    {
        static string _persistent;

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath
        {
            get { return _persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "NonogramGame"); }
            set
            {
                // Unity's persistentDataPath is read-only; setting it here also makes PlayerPrefs
                // read its file again from the new folder.
                _persistent = value;
                PlayerPrefs.Forget();
            }
        }

        public static void Quit()
        {
            // Quitting only raises a flag for the host here, unlike Unity's player, which closes.
            EngineHost.QuitRequested = true;
        }
    }

    // Keys kept in "playerprefs.txt" under persistentDataPath, one escaped "key=value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Forget()
        {
            _values = null;
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                            {
                                _values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                            }
                        }
                    }
                }
                return _values;
            }
        }

        static string Get(string key)
        {
            return Values.TryGetValue(key, out string v) ? v : null;
        }

        static void Set(string key, string value)
        {
            // Each set writes the file at once, whereas Unity keeps changes in memory until Save
            // or quit.
            Values[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Get(key), out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in Values)
                {
                    lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value));
                }
                File.WriteAllLines(FilePath, lines);
            }
            catch (IOException e)
            {
                Debug.LogWarning("PlayerPrefs not saved: " + e.Message);
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only prefabs given to EngineHost.RegisterPrefab are found, unlike Unity, which loads
            // any asset under a Resources folder.
            return Engine.Prefabs.TryGetValue(path, out GameObject go) ? go : null;
        }
    }
}
