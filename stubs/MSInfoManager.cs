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
            if (!File.Exists(IniFile)) return "";

            string current = null;
            foreach (string raw in File.ReadAllLines(IniFile))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (IsKeyLine(line, current, section, key))
                    return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return "";
        }

        public static void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(IniFile) ? new List<string>(File.ReadAllLines(IniFile)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (IsKeyLine(line, current, section, key))
                {
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(IniFile, lines);
                    return;
                }
                if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) sectionEnd = i + 1;
            }

            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            Directory.CreateDirectory(Path);
            File.WriteAllLines(IniFile, lines);
        }

        private static bool IsKeyLine(string line, string current, string section, string key)
        {
            int eq = line.IndexOf('=');
            return eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
