/*
 * Reads and writes INI-style text by loading every line on each call, finding a bracketed section
 * line and then an entry line under it up to the next section. Any change rewrites the whole file.
 * Names match case-insensitively, surrounding spaces are ignored, and a missing file reads as
 * empty.
 */
using System.Collections.Generic;
using System.IO;

namespace QuaroNex.Profile
{
    /// <summary>
    /// INI文件读写：[节] 下的 项=值 行
    /// </summary>
    public class Ini
    {
        private readonly string name;

        public Ini(string fileName)
        {
            name = fileName;
        }

        /// <summary>节下所有项的名称；节不存在时返回null</summary>
        public string[] GetEntryNames(string section)
        {
            List<string> lines = ReadLines();
            int start = FindSection(lines, section);
            if (start < 0)
            {
                return null;
            }
            List<string> names = new List<string>();
            for (int i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
            {
                int eq = lines[i].IndexOf('=');
                // The check eq > 0 skips lines with no '=' and lines whose name part would be
                // empty, such as "=x".
                if (eq > 0)
                {
                    names.Add(lines[i].Substring(0, eq).Trim());
                }
            }
            return names.ToArray();
        }

        /// <summary>项的值；项不存在时返回空字符串</summary>
        public string GetValue(string section, string entry)
        {
            List<string> lines = ReadLines();
            int index = FindEntry(lines, section, entry);
            // The value is everything after the first '=', trimmed, so "key = a=b" gives "a=b".
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public void SetValue(string section, string entry, object value)
        {
            List<string> lines = ReadLines();
            // value becomes text through string concatenation, so a null value writes "key=".
            string line = entry + "=" + value;
            int index = FindEntry(lines, section, entry);
            if (index >= 0)
            {
                lines[index] = line;
            }
            else
            {
                int start = FindSection(lines, section);
                if (start < 0)
                {
                    // A missing section is appended at the end of the file together with its
                    // entry.
                    lines.Add("[" + section + "]");
                    lines.Add(line);
                }
                else
                {
                    int end = start + 1;
                    while (end < lines.Count && !IsSection(lines[end])) { end++; }
                    // New entries go after the section's last non-blank line, so blank lines
                    // before the next section stay below the entry. For example, with [A], x=1,
                    // blank, [B], the entry is inserted at index 2.
                    while (end > start + 1 && lines[end - 1].Trim().Length == 0) { end--; }
                    lines.Insert(end, line);
                }
            }
            File.WriteAllLines(name, lines);
        }

        public void RemoveEntry(string section, string entry)
        {
            List<string> lines = ReadLines();
            int index = FindEntry(lines, section, entry);
            if (index >= 0)
            {
                // Only the first matching entry is removed, and the file is rewritten only when a
                // match was found.
                lines.RemoveAt(index);
                File.WriteAllLines(name, lines);
            }
        }

        private List<string> ReadLines()
        {
            return File.Exists(name) ? new List<string>(File.ReadAllLines(name)) : new List<string>();
        }

        private static bool IsSection(string line)
        {
            line = line.Trim();
            return line.StartsWith("[") && line.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(l => IsSection(l) && string.Equals(l.Trim().Trim('[', ']').Trim(), section, System.StringComparison.OrdinalIgnoreCase));
        }

        private static int FindEntry(List<string> lines, string section, string entry)
        {
            int start = FindSection(lines, section);
            // Because start >= 0 is part of the loop condition, a missing section returns -1
            // without a separate check.
            for (int i = start + 1; start >= 0 && i < lines.Count && !IsSection(lines[i]); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && string.Equals(lines[i].Substring(0, eq).Trim(), entry, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
