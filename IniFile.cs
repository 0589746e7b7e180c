/*
 * A Windows INI file ([section] / key=value lines, Shift-JIS like the ANSI profile API, names
 * compared without case). Every read loads the file and every write rewrites it, so several
 * IniFile objects on one path stay in step. Writing creates the folder when it is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace mom10
{
    public class IniFile
    {
        private static readonly Encoding enc = Encoding.GetEncoding(932);

        /// <summary>
        /// The path as given, with backslashes turned into the system's separator off Windows.
        /// </summary>
        public string FilePath { get; }

        public IniFile(string path)
        {
            FilePath = Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The value, or null when the key (or the file) is missing. Setting null deletes the key.
        /// </summary>
        public string this[string section, string key]
        {
            get
            {
                List<string> lines = Load();
                int i = FindKey(lines, section, key, out _);
                return i < 0 ? null : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            }
            set { Write(section, key, value); }
        }

        public string this[string section, string key, string def]
        {
            get { return this[section, key] ?? def; }
        }

        public void DeleteKey(string section, string key)
        {
            Write(section, key, null);
        }

        public void DeleteSection(string section)
        {
            List<string> lines = Load();
            int s = FindSection(lines, section);
            if (s < 0) return;
            int e = s + 1;
            while (e < lines.Count && !IsSection(lines[e])) e++;
            lines.RemoveRange(s, e - s);
            Save(lines);
        }

        private void Write(string section, string key, string value)
        {
            List<string> lines = Load();
            int i = FindKey(lines, section, key, out int end);
            if (value == null)
            {
                if (i < 0) return;
                lines.RemoveAt(i);
            }
            else if (i >= 0)
            {
                lines[i] = key + "=" + value;
            }
            else if (end < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                // After the section's last non-empty line.
                while (end > 0 && lines[end - 1].Trim() == "" && !IsSection(lines[end - 1])) end--;
                lines.Insert(end, key + "=" + value);
            }
            Save(lines);
        }

        private List<string> Load()
        {
            return File.Exists(FilePath) ? new List<string>(File.ReadAllLines(FilePath, enc)) : new List<string>();
        }

        private void Save(List<string> lines)
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (dir != "" && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, string.Join("\r\n", lines) + "\r\n", enc);
        }

        private static bool IsSection(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string t = lines[i].Trim();
                if (IsSection(t) && string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        // Line of the key, or -1; end is the line after the section (-1 when there is no section).
        private static int FindKey(List<string> lines, string section, string key, out int end)
        {
            end = -1;
            int s = FindSection(lines, section);
            if (s < 0) return -1;
            int found = -1;
            for (end = s + 1; end < lines.Count && !IsSection(lines[end]); end++)
            {
                int eq = lines[end].IndexOf('=');
                if (found < 0 && eq > 0 && !lines[end].TrimStart().StartsWith(";")
                    && string.Equals(lines[end].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    found = end;
            }
            return found;
        }
    }
}
