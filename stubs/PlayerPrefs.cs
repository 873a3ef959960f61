// Stand-in for Unity's PlayerPrefs: ints and strings kept in memory and written by Save to the
// file Host.PrefsPath, one key a line ("i|s <TAB> key <TAB> value", tabs, newlines and backslashes escaped).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> data = new SortedDictionary<string, object>(StringComparer.Ordinal);
        internal static string path;

        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => data[key] = value ?? "";
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static void DeleteKey(string key) => data.Remove(key);

        /// <summary>
        /// Unity's PlayerPrefs are also written to disk when the application quits. Here only this
        /// call writes the file, and it writes nothing while path is null or empty.
        /// </summary>
        public static void Save()
        {
            if (string.IsNullOrEmpty(path)) return;
            var sb = new StringBuilder();
            foreach (var kv in data)
                sb.Append(kv.Value is int ? 'i' : 's').Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(Text(kv.Value))).Append('\n');
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
        }

        internal static string Text(object v) => Convert.ToString(v, CultureInfo.InvariantCulture);

        /// <summary>Forgets what is in memory and reads the file (if there is one).</summary>
        internal static void Load(string file)
        {
            data.Clear();
            path = file;
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i;
                else if (parts[0] == "s") data[key] = value;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
