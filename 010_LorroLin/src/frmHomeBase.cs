/*
 * The tender client's home window, where every File and Tools menu item and both start buttons
 * pass a module code to OpenFormByModuleCode. OpenCustomForm opens or closes the project itself
 * for M_OpenFile and M_CloseProj. For any other code it looks up a type through TBUIReg and either
 * runs it as an IModule or shows it as a modal BaseForm. A project window is embedded in Tab_Home
 * in place of the start panel, and projectForm tracks it. CloseWindow must succeed before another
 * window is embedded, before the project is left and before the application closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using AlvorioWinLib.Common.Entity;
using LorroLin.Inferface;
using LorroLin.Reg;
using TorveRex.Bizlogic.global;
using TorveRex.UI;

namespace LorroLin
{
    /// <summary>
    /// The client's home form: the start page in Tab_Home and the menu of modules. A module code opens the region's
    /// [TBUI] screen (a dialog) or runs its module; M_OpenFile and M_CloseProj open and close the project window.
    /// </summary>
    public class frmHomeBase : Form, IFrmHome
    {
        /// <summary>
        /// Put back as the tab title whenever CloseWindow returns the tab to the start page.
        /// </summary>
        private const string HomeTitle = "首页";
        private readonly string appTitle = "电子投标工具";
        private readonly Panel panStart;
        /// <summary>
        /// The form embedded in Tab_Home, or null while the start page shows; only CloseWindow and
        /// OpenNewFrm change it.
        /// </summary>
        private Form projectForm;

        public frmHomeBase()
        {
            Text = appTitle;
            Size = new Size(1100, 720);
            StartPosition = FormStartPosition.CenterScreen;
            Font = new Font("宋体", 9F);
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("文件");
            // Only M_OpenFile and M_CloseProj are handled in this class; the other codes go
            // through the TBUIReg lookup in OpenCustomForm.
            AddItem(file, "新建投标工程", "M_NewFile");
            AddItem(file, "打开投标工程", "M_OpenFile");
            AddItem(file, "关闭投标工程", "M_CloseProj");
            ToolStripMenuItem tool = new ToolStripMenuItem("工具");
            AddItem(tool, "解开招标文件", "M_ExpZBFile");
            AddItem(tool, "解开答疑文件", "M_ExpDYFile");
            menu.Items.AddRange(new ToolStripItem[] { file, tool });
            // The start panel is hidden rather than removed, so CloseWindow can show it again by
            // setting Visible.
            panStart = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            panStart.Controls.Add(StartButton("新建投标工程", "M_NewFile", 120));
            panStart.Controls.Add(StartButton("打开投标工程", "M_OpenFile", 380));
            Tab_Home = new TabPage(HomeTitle);
            Tab_Home.Controls.Add(panStart);
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(Tab_Home);
            Controls.Add(tabs);
            // The menu is added after the fill-docked tabs, so it docks at the top first and the
            // tabs fill the rest.
            Controls.Add(menu);
            MainMenuStrip = menu;
            // Closing the application is cancelled when the embedded window refuses to close; only
            // the window is closed here, and ProjectFileInfo is not touched.
            FormClosing += (s, e) => e.Cancel = !CloseWindow();
        }

        /// <summary>
        /// Must be set before any menu is used, because opening and closing a project read BasicDB
        /// and ProjectFileInfo from it.
        /// </summary>
        public TBContext TBContext { get; set; }

        public TabPage Tab_Home { get; private set; }

        private void AddItem(ToolStripMenuItem parent, string text, string code)
        {
            parent.DropDownItems.Add(text, null, (s, e) => OpenFormByModuleCode(code, null));
        }

        private Button StartButton(string text, string code, int left)
        {
            Button button = new Button { Text = text, Location = new Point(left, 160), Size = new Size(200, 90), Font = new Font("宋体", 14F), BackColor = SystemColors.Control };
            button.Click += (s, e) => OpenFormByModuleCode(code, null);
            return button;
        }

        /// <summary>
        /// Wraps the code in an EpModule that has only ModuleCode set.
        /// </summary>
        public virtual void OpenFormByModuleCode(string moduleCode, object[] parameters)
        {
            OpenCustomForm(new EpModule { ModuleCode = moduleCode }, parameters);
        }

        public virtual void OpenCustomForm(EpModule module, object[] parameters)
        {
            try
            {
                if (module.ModuleCode == "M_OpenFile")
                {
                    // A first parameter that is not a string gives null, so the user is asked for
                    // the file.
                    OpenProject(parameters != null && parameters.Length > 0 ? parameters[0] as string : null);
                    return;
                }
                if (module.ModuleCode == "M_CloseProj")
                {
                    CloseProject();
                    return;
                }
                Type type = TBUIReg.GetUIType(module.ModuleCode);
                if (type == null)
                {
                    MsgBox.ShowWarning("未找到模块" + module.ModuleCode + "！");
                    return;
                }
                // The registered type needs a public parameterless constructor.
                object ui = Activator.CreateInstance(type);
                if (ui is IModule)
                {
                    ((IModule)ui).TBContext = TBContext;
                    ((IModule)ui).RunModule(parameters ?? new object[0]);
                    return;
                }
                // A type that is neither IModule nor BaseForm fails this cast; the catch below
                // logs it and shows the message.
                BaseForm frm = (BaseForm)ui;
                frm.TBContext = TBContext;
                if (frm is frmBase)
                    ((frmBase)frm).frmHomeBase = this;
                // A false OnPrepareOpen means nothing is shown; ShowDialog is inside the try, so
                // errors raised while the dialog runs are reported the same way.
                if (frm.OnPrepareOpen())
                    frm.ShowDialog(this);
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error(module.ModuleCode, ex);
                MsgBox.ShowError(ex.Message);
            }
        }

        /// <summary>Opens a project file (asked for when none is given) in the project window.</summary>
        private void OpenProject(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "投标工程文件(*" + TBContext.BasicDB.ExtendFileName + ")|*" + TBContext.BasicDB.ExtendFileName;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            // The current project is closed only after a file is chosen; if its window refuses to
            // close, the new file is not opened.
            if (!CloseProject())
                return;
            MainForm frm = new MainForm(fileName);
            frm.TBContext = TBContext;
            frm.frmHomeBase = this;
            // The old project is already closed at this point, so a refusal here leaves only the
            // start page.
            if (!frm.OnPrepareOpen())
            {
                frm.Dispose();
                return;
            }
            // An empty title makes OpenNewFrm use the window's own Text.
            OpenNewFrm(frm, "");
        }

        /// <summary>Closes the project window and leaves the project; false when the window refuses to close.</summary>
        private bool CloseProject()
        {
            // The window is asked first, so a refusal leaves the project open and the context
            // unchanged.
            if (!CloseWindow())
                return false;
            if (TBContext.ProjectFileInfo.CurrentProject != null)
                TBContext.ProjectFileInfo.CloseProject();
            TBContext.ProjectFilePathName = "";
            return true;
        }

        private bool CloseWindow()
        {
            if (projectForm != null)
            {
                // Only a BaseForm can refuse; any other embedded form is closed without asking.
                if (projectForm is BaseForm && !((BaseForm)projectForm).OnPrepareClose())
                    return false;
                // The form is taken off the tab before Dispose, so the tab never holds a disposed
                // control.
                Tab_Home.Controls.Remove(projectForm);
                projectForm.Dispose();
                projectForm = null;
            }
            // These steps also run when no window is embedded, so the method then just resets the
            // page and returns true.
            panStart.Visible = true;
            Text = appTitle;
            Tab_Home.Text = HomeTitle;
            return true;
        }

        /// <summary>Shows frm in Tab_Home in place of the start page.</summary>
        public void OpenNewFrm(Form frm, string title)
        {
            // Showing the form that is already embedded again does not close it first.
            if (projectForm != frm && !CloseWindow())
                return;
            // A form must stop being top-level before it can be added as a child control.
            frm.TopLevel = false;
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.Dock = DockStyle.Fill;
            panStart.Visible = false;
            Tab_Home.Controls.Add(frm);
            frm.Show();
            frm.BringToFront();
            projectForm = frm;
            // The window title and the tab title are set to the same text.
            Text = Tab_Home.Text = string.IsNullOrEmpty(title) ? frm.Text : title;
        }
    }
}
