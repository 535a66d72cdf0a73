using System;
using System.IO;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    /// <summary>
    /// Reads one value from an ini file: "[section]" headers, "key=value" lines, names matched
    /// without regard to case. A missing file, section or key gives def.
    /// </summary>
    public class IniUtil
    {
        public static string Read(string section, string key, string def, string filePath)
        {
            if (!File.Exists(filePath))
            {
                return def;
            }
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(filePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (inSection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return def;
        }
    }
}
