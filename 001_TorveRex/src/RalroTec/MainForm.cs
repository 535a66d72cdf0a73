/*
 * Shows a window whose menus pick a file through a dialog and pass it either to the docked viewer
 * or to one of the FileExport commands. BuildControls builds the whole window from scratch. Both
 * the constructor and every language switch run it, so the menu texts and the viewer are recreated
 * each time, and any document shown before is gone. Export holds the shared dialog step, and each
 * menu lambda supplies only a filter and a FileExport call.
 */
using System;
using System.Windows.Forms;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Component;
using TorveRex.Bizlogic.global;

namespace RalroTec
{
    /// <summary>
    /// The tool's window: the document viewer (FileShowCtl) under a menu of the FileExport commands, the
    /// language switch and About.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Replaced by a new instance on each BuildControls run.
        /// </summary>
        private FileShowCtl fileShowCtl;

        public MainForm()
        {
            Width = 1000;
            Height = 700;
            StartPosition = FormStartPosition.CenterScreen;
            BuildControls();
        }

        private void BuildControls()
        {
            // Clearing first lets a rebuild after a language switch replace the old menu and
            // viewer instead of adding a second set.
            Controls.Clear();
            Text = "文件查看工具";
            fileShowCtl = new FileShowCtl { Dock = DockStyle.Fill, PDFViewMode = 6 };
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("文件");
            file.DropDownItems.Add("打开文件", null, (s, e) => OpenFile());
            file.DropDownItems.Add("解开招标/答疑文件", null, (s, e) => Export("招标文件、答疑文件|" + Filter("ZF", "ZS", "CF", "CS"), f => new FileExport().ExpZBOrDYFile(f)));
            file.DropDownItems.Add("解开控制价文件", null, (s, e) => Export("控制价文件|" + Filter("BD"), f => new FileExport().ExpBDFile(f)));
            file.DropDownItems.Add("解开投标文件", null, (s, e) => Export("投标文件|" + Filter("TF", "SF"), f => new FileExport().ExpTBFile(f)));
            ToolStripMenuItem language = new ToolStripMenuItem("语言");
            language.DropDownItems.Add("中文", null, (s, e) => SwitchLanguage(ResourceCulture.LanguageType.中文));
            language.DropDownItems.Add("English", null, (s, e) => SwitchLanguage(ResourceCulture.LanguageType.英文));
            ToolStripMenuItem help = new ToolStripMenuItem("帮助");
            help.DropDownItems.Add("关于", null, (s, e) => ShowAbout());
            menu.Items.AddRange(new ToolStripItem[] { file, language, help });
            // The fill viewer is added before the menu, so WinForms docks the menu at the top
            // first and the viewer fills only the space left below it.
            Controls.Add(fileShowCtl);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // Called last, so every control it is given already exists.
            ResourceCulture.SetUIChanges(this);
        }

        private void ShowAbout()
        {
            AboutForm about = new AboutForm();
            ResourceCulture.SetUIChanges(about);
            about.ShowDialog(this);
        }

        private static string Filter(params string[] ends)
        {
            // The codes go to BasicDB for their patterns, and "*.*" is appended last; callers put
            // a label and "|" in front.
            return BasicDB.Instance.GetAllFileFilter(ends) + "*.*";
        }

        private void OpenFile()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "PDF|*.pdf|*.*|*.*" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                fileShowCtl.ShowFile(dialog.FileName, true);
        }

        private void Export(string filter, Action<string> export)
        {
            // A cancelled dialog runs nothing, and a new FileExport is created only once a file is
            // chosen.
            OpenFileDialog dialog = new OpenFileDialog { Filter = filter };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                export(dialog.FileName);
        }

        /// <summary>Keeps the language for the next start and shows the window in it now.</summary>
        private void SwitchLanguage(ResourceCulture.LanguageType type)
        {
            ResourceCulture.setDefaultLanguageType(type);
            ResourceCulture.SetCurrentCulture(type);
            // Rebuilding after the culture is set is what makes the texts appear in the new
            // language.
            BuildControls();
        }
    }
}
