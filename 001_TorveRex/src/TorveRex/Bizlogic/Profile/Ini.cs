/*
 * Reads and edits an INI file by loading all of its lines, finding a section header and an entry
 * inside it, and writing all lines back; the file name is the only state kept between calls.
 * Section headers and entry names match case-insensitively, and only the first matching section
 * and entry count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TorveRex.Bizlogic.Profile
{
    /// <summary>
    /// An INI file profile: "[Section]" lines followed by "Entry=Value" lines. Every call reads the file and
    /// every change writes it back at once.
    /// </summary>
    public class Ini
    {
        public Ini(string fileName)
        {
            Name = fileName;
        }

        public string Name { get; private set; }

        public string GetValue(string section, string entry, string defaultValue)
        {
            List<string> lines = Read();
            int index = FindEntry(lines, section, entry);
            // The value is everything after the first '=' and is not trimmed: for the line 'Port =
            // 80', entry Port gives ' 80'.
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1);
        }

        public void SetValue(string section, string entry, object value)
        {
            List<string> lines = Read();
            // value is formatted by string concatenation, so null writes 'entry='. The entry name
            // is written as passed and replaces the old line's spelling.
            string line = entry + "=" + value;
            int index = FindEntry(lines, section, entry);
            if (index >= 0)
                lines[index] = line;
            else
            {
                // A new entry goes before the next section header, that is after the section's
                // last line: with [A], x=1, [B], setting y=2 in A inserts it at index 2. A missing
                // section is appended, with its header, at the end of the file.
                int start = FindSection(lines, section);
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(line);
                }
                else
                    lines.Insert(SectionEnd(lines, start), line);
            }
            Write(lines);
        }

        public void RemoveSection(string section)
        {
            List<string> lines = Read();
            int start = FindSection(lines, section);
            if (start < 0)
                return;
            lines.RemoveRange(start, SectionEnd(lines, start) - start);
            Write(lines);
        }

        private List<string> Read()
        {
            // A missing file reads as empty, so GetValue then returns the default and the first
            // SetValue creates the file.
            return File.Exists(Name) ? File.ReadAllLines(Name, Encoding.UTF8).ToList() : new List<string>();
        }

        private void Write(List<string> lines)
        {
            File.WriteAllLines(Name, lines, Encoding.UTF8);
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(l => l.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The index after the section's last line, i.e. of the next section header or the end.</summary>
        private static int SectionEnd(List<string> lines, int start)
        {
            // Any line whose first non-space character is '[' ends the section.
            int next = lines.FindIndex(start + 1, l => l.TrimStart().StartsWith("["));
            return next < 0 ? lines.Count : next;
        }

        private static int FindEntry(List<string> lines, string section, string entry)
        {
            int start = FindSection(lines, section);
            if (start < 0)
                return -1;
            for (int i = start + 1; i < SectionEnd(lines, start); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && lines[i].Substring(0, eq).Trim().Equals(entry, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
