/*
 * User control holding two text boxes for a folder and a project name, read and written as
 * FilePath and FileName. Its "..." button only raises Browse. The host handles Browse, for example
 * with a folder dialog, and writes the choice back through FilePath.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroLin
{
    /// <summary>Where a new project file goes: its folder and its name; "..." raises Browse.</summary>
    public class FilePathBox : UserControl
    {
        private readonly TextBox txtPath = new TextBox { Location = new Point(80, 4), Width = 330 };
        private readonly TextBox txtName = new TextBox { Location = new Point(80, 34), Width = 330 };

        public FilePathBox()
        {
            Size = new Size(460, 62);
            Button btnBrowse = new Button { Text = "...", Location = new Point(414, 3), Size = new Size(36, 23) };
            // With no subscriber, the null-conditional call makes the click do nothing.
            btnBrowse.Click += (s, e) => Browse?.Invoke(this, EventArgs.Empty);
            Controls.AddRange(new Control[] {
                new Label { Text = "保存路径：", Location = new Point(4, 8), AutoSize = true }, txtPath, btnBrowse,
                new Label { Text = "工程名称：", Location = new Point(4, 38), AutoSize = true }, txtName });
        }

        public event EventHandler Browse;

        public string FilePath { get { return txtPath.Text; } set { txtPath.Text = value; } }

        public string FileName { get { return txtName.Text; } set { txtName.Text = value; } }
    }
}
