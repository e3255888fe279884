// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in a file in a per-user data folder, written on each set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_File;

        // The folder: $GAME_DATA_DIR, else the user's local application data folder.
        internal static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RunnerGame");
                return Path.Combine(dir, "playerprefs.txt");
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                // Unity has no path to follow; here a change of GAME_DATA_DIR between calls drops
                // the cached values and rereads the file at the new path.
                if (s_Values != null && s_File == file)
                    return s_Values;
                s_File = file;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                            s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return s_Values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in s_Values)
                lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(s_File, lines, Encoding.UTF8);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            // Every value is kept as text, unlike Unity, where a key holds one type: a string key
            // such as "5" reads back through GetInt as 5, and an int key reads back through
            // GetString as its digits.
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Save();
        }
    }
}
