// Stand-in of the game's script API (ScriptHookVDotNet v3): settings kept in an INI file.
// Section and key names match without regard to case.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GTA
{
    public sealed class ScriptSettings
    {
        readonly string path;
        readonly List<(string section, List<(string key, string value)> keys)> sections = new List<(string, List<(string, string)>)>();

        ScriptSettings(string path) { this.path = path; }

        public static ScriptSettings Load(string filename)
        {
            var s = new ScriptSettings(filename);
            if (!File.Exists(filename)) return s;
            List<(string, string)> current = null;
            foreach (string raw in File.ReadAllLines(filename))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("//")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = s.Section(line.Substring(1, line.Length - 2).Trim(), true);
                else if (line.Contains("=") && current != null)
                {
                    int eq = line.IndexOf('=');
                    current.Add((line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
                }
            }
            return s;
        }

        List<(string key, string value)> Section(string name, bool create)
        {
            foreach (var sec in sections)
                if (string.Equals(sec.section, name, StringComparison.OrdinalIgnoreCase)) return sec.keys;
            if (!create) return null;
            var keys = new List<(string, string)>();
            sections.Add((name, keys));
            return keys;
        }

        public T GetValue<T>(string section, string name, T defaultvalue)
        {
            var keys = Section(section, false);
            int i = keys == null ? -1 : keys.FindIndex(k => string.Equals(k.key, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) return defaultvalue;
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, keys[i].value);
            }
            catch (Exception) { return defaultvalue; }
        }

        public void SetValue<T>(string section, string name, T value)
        {
            var keys = Section(section, true);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            int i = keys.FindIndex(k => string.Equals(k.key, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) keys.Add((name, text)); else keys[i] = (keys[i].key, text);
        }

        public bool Save()
        {
            try
            {
                File.WriteAllLines(path, sections.SelectMany(s => new[] { "[" + s.section + "]" }.Concat(s.keys.Select(k => k.key + "=" + k.value)).Concat(new[] { "" })));
                return true;
            }
            catch (IOException) { return false; }
        }
    }
}
