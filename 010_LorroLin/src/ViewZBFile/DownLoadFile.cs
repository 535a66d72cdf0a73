/*
 * A panel with a notice and a button that copies the file at downFilePath to a place picked in a
 * save dialog.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LorroLin.ViewZBFile
{
    /// <summary>A file that cannot be shown here (downFilePath): the user saves a copy of it.</summary>
    public class DownLoadFile : UserControl
    {
        /// <summary>
        /// Read only when the button is clicked, so it can be set after construction.
        /// </summary>
        public string downFilePath;

        public DownLoadFile()
        {
            Button btnDown = new Button { Text = "下载", Location = new Point(20, 50), Size = new Size(90, 28) };
            btnDown.Click += (s, e) =>
            {
                // Backslashes become slashes, so the suggested name is the last path part
                // whichever separator is used; an existing target is overwritten.
                SaveFileDialog dialog = new SaveFileDialog { FileName = Path.GetFileName(downFilePath.Replace('\\', '/')) };
                if (dialog.ShowDialog() == DialogResult.OK)
                    File.Copy(downFilePath, dialog.FileName, true);
            };
            Controls.Add(new Label { Text = "该文件不能在此查看，请下载后查看。", Location = new Point(20, 20), AutoSize = true });
            Controls.Add(btnDown);
        }
    }
}
