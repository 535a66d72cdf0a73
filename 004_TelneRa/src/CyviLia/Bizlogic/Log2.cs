/*
 * Appends one timestamped entry to a per-day text file in a Logs folder beside the application's
 * executable, creating the folder and file if they are missing.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace CyviLia.Bizlogic
{
    public class Log2
    {
        public static void InsertLog(string info)
        {
            // The invariant culture keeps the timestamp layout the same on every machine locale.
            string line = String.Format("{0} | {1}", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", DateTimeFormatInfo.InvariantInfo), info);
            string s = DateTime.Now.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo) + ".txt";

            String path = Application.StartupPath;
            path += @"\Logs\";
            Directory.CreateDirectory(path);
            // Slashes become dashes because they cannot appear in a file name, so each day writes
            // to its own file named MM-dd-yyyy.txt.
            path = path + @"\" + s.Replace('/', '-');

            if (!File.Exists(path))
            {
                File.Create(path).Close();
            }
            FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write);
            // Encoding.Default is the machine's default code page, so the bytes written depend on
            // the system settings.
            Byte[] bytes =
               Encoding.Default.GetBytes(line);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }

    }
}
