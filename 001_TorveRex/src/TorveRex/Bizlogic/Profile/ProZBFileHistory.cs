/*
 * Keeps a most-recent-first list of file paths as entries File0 to File9 of one INI section. Each
 * change reads the list, edits it in memory and rewrites the whole section; name comparisons
 * ignore case.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TorveRex.Bizlogic.Profile
{
    /// <summary>The tender files used lately (newest first, at most ten), kept in ZBFileHistory.ini beside the program.</summary>
    public class ProZBFileHistory
    {
        private const string Section = "ZBFileHistory";
        private const int Max = 10;
        private readonly Ini ini = new Ini(Path.Combine(Application.StartupPath, "ZBFileHistory.ini"));

        /// <summary>The files of the history that still exist.</summary>
        public string[] ShowHistory()
        {
            // Missing files are hidden here but stay stored until they are removed.
            return Read().Where(File.Exists).ToArray();
        }

        public void InsertHistory(string fileName)
        {
            List<string> files = Read();
            // Moves an entry to the front: history [a, b] becomes [B, a] after inserting B, and
            // Take drops anything past the tenth.
            files.RemoveAll(f => string.Equals(f, fileName, System.StringComparison.OrdinalIgnoreCase));
            files.Insert(0, fileName);
            Write(files.Take(Max).ToList());
        }

        public void RemoveHistory(string fileName)
        {
            List<string> files = Read();
            files.RemoveAll(f => string.Equals(f, fileName, System.StringComparison.OrdinalIgnoreCase));
            Write(files);
        }

        private List<string> Read()
        {
            List<string> files = new List<string>();
            for (int i = 0; i < Max; i++)
            {
                string file = ini.GetValue(Section, "File" + i, "");
                if (file != "")
                    files.Add(file);
            }
            return files;
        }

        private void Write(List<string> files)
        {
            // The section is removed first so that entries beyond the new count disappear. Each
            // SetValue then reads and writes the file once more, and the section is recreated at
            // the end of the file.
            ini.RemoveSection(Section);
            for (int i = 0; i < files.Count; i++)
                ini.SetValue(Section, "File" + i, files[i]);
        }
    }
}
