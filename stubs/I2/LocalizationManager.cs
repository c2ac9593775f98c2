// Stand-in for I2 Localization (Inter Illusion): LocalizationManager reading StreamingAssets/I2Languages.csv.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string PrefsKey = "I2 Language";
        private static List<string> _languages;
        private static Dictionary<string, string[]> _terms;
        private static string _current;

        // The language chosen last (kept in PlayerPrefs); the first one of the file until set.
        public static string CurrentLanguage
        {
            get
            {
                Load();
                return _current;
            }
            set
            {
                Load();
                string name = Find(value);
                if (name != null)
                {
                    // Setting the language here only stores it, unlike I2, which also relocalizes
                    // the loaded texts and raises its localize event.
                    _current = name;
                    PlayerPrefs.SetString(PrefsKey, name);
                }
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(_languages);
        }

        // The current language's text of the term; null when the term is missing.
        public static string GetTermTranslation(string term)
        {
            Load();
            int col = _languages.IndexOf(_current);
            if (term == null || col < 0 || !_terms.TryGetValue(term, out string[] row))
            {
                return null;
            }
            return col + 1 < row.Length ? row[col + 1] : "";
        }

        // Reads the file again.
        public static void UpdateSources()
        {
            _languages = null;
            Load();
        }

        private static string Find(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }
            if (_languages.Contains(language))
            {
                return language;
            }
            return _languages.Find(l => l.Contains(language));
        }

        private static void Load()
        {
            if (_languages != null)
            {
                return;
            }
            _languages = new List<string>();
            _terms = new Dictionary<string, string[]>();
            string path = Path.Combine(Application.streamingAssetsPath, "I2Languages.csv");
            List<string[]> rows = File.Exists(path) ? ParseCsv(File.ReadAllText(path)) : new List<string[]>();
            for (int i = 1; i < rows.Count; i++)
            {
                if (rows[i].Length > 0 && rows[i][0] != "")
                {
                    _terms[rows[i][0]] = rows[i];
                }
            }
            if (rows.Count > 0)
            {
                _languages.AddRange(rows[0]);
                _languages.RemoveAt(0);
                while (_languages.Count > 0 && _languages[_languages.Count - 1] == "")
                {
                    _languages.RemoveAt(_languages.Count - 1);
                }
            }
            string kept = Find(_current) ?? Find(PlayerPrefs.GetString(PrefsKey, ""));
            _current = kept ?? (_languages.Count > 0 ? _languages[0] : "");
        }

        // Comma-separated rows; a quoted field may hold commas, newlines and doubled quotes.
        internal static List<string[]> ParseCsv(string text)
        {
            List<string[]> rows = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            int i = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row.ToArray());
                    row.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row.ToArray());
            }
            return rows;
        }
    }

    // Base of the project's I2CustomPersistentStorage, which overrides nothing.
    public class I2BasePersistentStorage
    {
    }
}
