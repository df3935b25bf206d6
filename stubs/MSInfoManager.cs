// Stand-in for MSLib.MSInfo, the recording server's settings: the install folder and the
// INI file MSInfo.ini in it, read and written by section and key.
using System;
using System.Collections.Generic;
using System.IO;

namespace MSLib.MSInfo
{
    public static class MSInfoManager
    {
        private static string _path = Environment.GetEnvironmentVariable("MSINFO_PATH") ?? AppDomain.CurrentDomain.BaseDirectory;

        public static string CommonSession = "Common";

        /// <summary>The install folder, always ending in a separator.</summary>
        public static string Path
        {
            get { return _path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? _path : _path + System.IO.Path.DirectorySeparatorChar; }
            set { _path = value; }
        }

        private static string IniFile
        {
            get { return Path + "MSInfo.ini"; }
        }

        public static string IniReadValue(string section, string key)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int index = FindKey(lines, section, key, out sectionEnd);
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public static void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int index = FindKey(lines, section, key, out sectionEnd);
            if (index >= 0)
                lines[index] = key + "=" + value;
            else if (sectionEnd >= 0)
                lines.Insert(sectionEnd, key + "=" + value);
            else
                lines.AddRange(new[] { "[" + section + "]", key + "=" + value });

            Directory.CreateDirectory(Path);
            File.WriteAllLines(IniFile, lines);
        }

        private static List<string> ReadLines()
        {
            return File.Exists(IniFile) ? new List<string>(File.ReadAllLines(IniFile)) : new List<string>();
        }

        /// <summary>
        /// The index of the key's line in the section, or -1; sectionEnd is the index after the
        /// section's last line, or -1 when there is no such section.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            bool inSection = false;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
                if (inSection) sectionEnd = i + 1;
            }
            return -1;
        }
    }
}
