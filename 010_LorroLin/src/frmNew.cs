/*
 * Creates a bid project from a tender or clarification file. The source file is picked from the
 * ProZBFileHistory list or by browsing, and the folder and name come from the FilePathBox of the
 * New or Copy tab. btnNew_Click checks the input, closes the current project through the home form
 * and reads the tender file with ZBFileInfo, asking for a section when there are several. It then
 * starts DoCreateProject on an STA thread. TBContext progress events reach the progress bar
 * through Listening and ShowProcess on the window's thread. CreateFinish then closes the dialog
 * with OK, stores the bill, detaches the handlers and embeds a MainForm in the home window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using LorroLin.ExpFile;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Profile;
using TorveRex.Bizlogic.global;

namespace LorroLin
{
    /// <summary>
    /// 新建投标工程: a tender or clarification file (from the history or browsed) and where the project file goes;
    /// the project is made on its own thread (TBContext.ProjectFileInfo.CreateProject), then CreateFinish opens it.
    /// </summary>
    public class frmNew : frmBase
    {
        /// <summary>
        /// Signature used to marshal CreateFinish from the worker thread with Invoke.
        /// </summary>
        protected delegate void dlgCreateFinish(string FileName);

        /// <summary>
        /// The worker that runs DoCreateProject; it is started once per click of btnNew.
        /// </summary>
        protected Thread thd;
        protected TabControl tabControlNew;
        protected TabPage tabPageNew;
        protected TabPage tabPageCopy;
        protected ComboBox cboZBFilePath;
        protected FilePathBox tbProjectNew;
        protected FilePathBox tbProjectCopy;
        protected Panel panTBDW;
        protected LinkLabel lbkNewTBFile;
        protected LinkLabel lbkDlZBFile;
        protected LinkLabel lbkSuffix;
        protected ProgressBar pross;
        protected Button btnNew;
        protected Button btnCancel;
        /// <summary>
        /// Filters are set in frmNew_Load, because TBContext is assigned only after construction.
        /// </summary>
        protected OpenFileDialog openFileDialog1 = new OpenFileDialog();
        protected SaveFileDialog saveFileDialog1 = new SaveFileDialog();
        /// <summary>
        /// The open dialog's filter, handed to SuffixForm when the suffix link is clicked.
        /// </summary>
        private string suffix;

        public frmNew()
        {
            Text = "新建投标工程";
            ClientSize = new Size(520, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            // DropDownList lets the user pick only entries from the history.
            cboZBFilePath = new ComboBox { Location = new Point(100, 14), Width = 330, DropDownStyle = ComboBoxStyle.DropDownList };
            Button btnSelZB = new Button { Text = "浏览", Location = new Point(436, 11), Size = new Size(64, 28) };
            btnSelZB.Click += btnSelZB_Click;
            tbProjectNew = new FilePathBox { Location = new Point(6, 8) };
            tbProjectCopy = new FilePathBox { Location = new Point(6, 8) };
            // Both boxes share one handler, which writes the result back into whichever box raised
            // it.
            tbProjectNew.Browse += tbProject_Browse;
            tbProjectCopy.Browse += tbProject_Browse;
            tabPageNew = new TabPage("新建投标工程");
            tabPageNew.Controls.Add(tbProjectNew);
            tabPageCopy = new TabPage("复制投标工程");
            tabPageCopy.Controls.Add(tbProjectCopy);
            tabControlNew = new TabControl { Location = new Point(10, 46), Size = new Size(496, 110) };
            tabControlNew.TabPages.AddRange(new[] { tabPageNew, tabPageCopy });
            panTBDW = new Panel { Location = new Point(10, 160), Size = new Size(496, 24) };
            panTBDW.Controls.Add(new Label { Text = "投标单位以CA数字证书中的单位为准", Location = new Point(4, 5), AutoSize = true });
            lbkNewTBFile = new LinkLabel { Text = "如何新建投标工程", Location = new Point(14, 192), AutoSize = true };
            lbkDlZBFile = new LinkLabel { Text = "下载招标文件", Location = new Point(160, 192), AutoSize = true };
            lbkSuffix = new LinkLabel { Text = "支持的文件后缀", Location = new Point(290, 192), AutoSize = true };
            // The suffix is read when the link is clicked, so it has the value frmNew_Load set.
            lbkSuffix.LinkClicked += (s, e) => new SuffixForm { txtSuffix = suffix }.ShowDialog(this);
            pross = new ProgressBar { Location = new Point(14, 220), Size = new Size(490, 18) };
            btnNew = new Button { Text = "新建", Location = new Point(330, 256), Size = new Size(80, 28) };
            // The Cancel result closes the modal dialog; through CancelButton, Esc does the same.
            btnCancel = new Button { Text = "取消", Location = new Point(424, 256), Size = new Size(80, 28), DialogResult = DialogResult.Cancel };
            btnNew.Click += btnNew_Click;
            mainPanel.Controls.AddRange(new Control[] {
                new Label { Text = "招标/答疑文件：", Location = new Point(10, 18), AutoSize = true }, cboZBFilePath, btnSelZB,
                tabControlNew, panTBDW, lbkNewTBFile, lbkDlZBFile, lbkSuffix, pross, btnNew, btnCancel });
            CancelButton = btnCancel;
            // The Load work runs once TBContext is set, because OpenCustomForm assigns it before
            // ShowDialog.
            Load += (s, e) => frmNew_Load(s, e);
        }

        protected virtual void frmNew_Load(object sender, EventArgs e)
        {
            // Accepts four file kinds in one filter built by BasicDB.GetAllFileFilter.
            openFileDialog1.Filter = "招标文件、答疑文件、资审文件、资审澄清文件|" + TBContext.BasicDB.GetAllFileFilter(new[] { "ZF", "CF", "ZS", "CS" });
            saveFileDialog1.Filter = "投标工程文件(*" + TBContext.BasicDB.ExtendFileName + ")|*" + TBContext.BasicDB.ExtendFileName;
            SetLinkSuffix(openFileDialog1.Filter);
            // With no file kind given, the list is filled with nothing selected.
            RefreshControl("", "");
            // Subscribed after the first fill, so the initial binding does not fill the name
            // fields; later refills do raise it.
            cboZBFilePath.SelectedIndexChanged += cboZBFilePath_SelectedIndexChanged;
        }

        /// <summary>The suffixes the file dialog takes ("label|patterns"), shown by the suffix link.</summary>
        protected void SetLinkSuffix(string filter)
        {
            suffix = filter;
        }

        /// <summary>Fills the history list; with FileLx "ZB" FilePath was just browsed and names the new project.</summary>
        protected void RefreshControl(string FileLx = "", string FilePath = "")
        {
            // Rebinds the list from a fresh read of the history on every call.
            cboZBFilePath.DataSource = new ProZBFileHistory().ShowHistory();
            if (string.IsNullOrEmpty(FileLx))
                cboZBFilePath.SelectedIndex = -1;
            else
                cboZBFilePath.SelectedItem = FilePath;
            // Example: after browsing D:\bid\x.zf, the project name becomes x and the folder
            // D:\bid.
            if (FileLx == "ZB")
            {
                tbProjectNew.FileName = Path.GetFileNameWithoutExtension(FilePath);
                tbProjectNew.FilePath = Path.GetDirectoryName(FilePath);
            }
            // The copy tab is removed unless BasicDB's IsCopyFromTBFile is "1".
            if (BasicDB.Instance.IsCopyFromTBFile != "1")
                tabControlNew.TabPages.Remove(tabPageCopy);
        }

        protected void cboZBFilePath_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means nothing is selected, as after RefreshControl with no file kind.
            if (cboZBFilePath.SelectedIndex == -1)
                return;
            string file = cboZBFilePath.SelectedValue.ToString();
            if (!File.Exists(file))
            {
                // A file that no longer exists is dropped from the stored history, and the name
                // fields are left unchanged.
                new ProZBFileHistory().RemoveHistory(file);
                return;
            }
            tbProjectNew.FileName = Path.GetFileNameWithoutExtension(file);
            tbProjectNew.FilePath = Path.GetDirectoryName(file);
        }

        private void btnSelZB_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) != DialogResult.OK)
                return;
            // Stored before the refresh, so the rebuilt list contains the file and it can be
            // selected.
            new ProZBFileHistory().InsertHistory(openFileDialog1.FileName);
            RefreshControl("ZB", openFileDialog1.FileName);
        }

        private void tbProject_Browse(object sender, EventArgs e)
        {
            FilePathBox box = (FilePathBox)sender;
            saveFileDialog1.FileName = box.FileName;
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
                return;
            // Only the folder and the bare name are kept; btnNew_Click adds ExtendFileName back.
            box.FilePath = Path.GetDirectoryName(saveFileDialog1.FileName);
            box.FileName = Path.GetFileNameWithoutExtension(saveFileDialog1.FileName);
        }

        protected void GetButtonState(bool enabled)
        {
            // Cancel is disabled as well, so the dialog cannot be dismissed by its button while a
            // project is being made.
            btnNew.Enabled = btnCancel.Enabled = enabled;
        }

        protected virtual void btnNew_Click(object sender, EventArgs e)
        {
            // Disabled first; each early return below enables both buttons again.
            GetButtonState(false);
            // The current project is closed before the input is checked, so it stays closed even
            // when a check fails.
            frmHomeBase.OpenFormByModuleCode("M_CloseProj", null);
            FilePathBox box = tabControlNew.SelectedTab == tabPageCopy ? tbProjectCopy : tbProjectNew;
            string warning = null;
            // The first failing check wins; for example, a name 101 characters long passes the
            // earlier checks and fails the length check.
            if (cboZBFilePath.SelectedValue == null || !File.Exists(cboZBFilePath.SelectedValue.ToString()))
                warning = "请选择招标或答疑文件!";
            else if (string.IsNullOrEmpty(box.FilePath) || !Directory.Exists(box.FilePath))
                warning = "请选择投标工程文件保存的路径或者所选目录不存在!";
            else if (string.IsNullOrEmpty(box.FileName))
                warning = "投标工程文件名称未填写，请修改!";
            else if (box.FileName.Length > 100)
                warning = "请限制投标工程文件名称在100字符以内!";
            if (warning != null)
            {
                MsgBox.ShowWarning(warning);
                GetButtonState(true);
                return;
            }
            ZBFileInfo zbInfo = ZBFileInfo.CreateInstance(TBContext.Area, "");
            try
            {
                zbInfo.InitFormFile(cboZBFilePath.SelectedValue.ToString());
                // The user is asked only when there is more than one section; the chosen index
                // goes to MultIndex before SeparateZBFile.
                if (zbInfo.MultBiaoDuanNo != null && zbInfo.MultBiaoDuanNo.Length > 1)
                {
                    SelBD frm = new SelBD();
                    frm.BiaoDuanS = zbInfo.MultBiaoDuanName;
                    if (frm.ShowDialog(this) != DialogResult.OK)
                    {
                        GetButtonState(true);
                        return;
                    }
                    zbInfo.MultIndex = frm.index;
                }
                zbInfo.SeparateZBFile();
            }
            catch (Exception ex)
            {
                GetButtonState(true);
                TorveRex.Bizlogic.Golobal.Log.Error("招标或答疑文件有问题，无法正常解析", ex);
                new MsgTips("NZB001").ShowDialog();
                return;
            }
            // The full path is FilePath, a backslash, FileName and ExtendFileName, for example
            // D:\bid plus p1 plus the extension.
            string fileName = box.FilePath + "\\" + box.FileName + TBContext.BasicDB.ExtendFileName;
            // Answering No keeps the existing file and enables the buttons again.
            if (File.Exists(fileName) && !MsgBox.ShowQuestionYesNo("目录下已存在相同文件，是否替换？"))
            {
                GetButtonState(true);
                return;
            }
            // ZbFilePathName receives the project name typed in the box, not the tender file's
            // path.
            TBContext.ProjectFilePathName = fileName;
            TBContext.ZbFilePathName = box.FileName;
            pross.Value = 0;
            // Attached before the thread starts, so the first progress event is not missed; they
            // are detached in CreateFinish, on failure or by Listening.
            TBContext.InitProcessBar += TBContext_InitProcessBar;
            TBContext.DoProcess += TBContext_DoProcess;
            thd = new Thread(DoCreateProject);
            // STA is required for COM and UI work on the worker thread.
            thd.SetApartmentState(ApartmentState.STA);
            // ParameterizedThreadStart takes one object, so the path and the tender info travel as
            // an array.
            thd.Start(new object[] { fileName, zbInfo });
        }

        /// <summary>Makes the project file (parameter: its path and the read tender file) and finishes on the window's thread.</summary>
        protected void DoCreateProject(object parameter)
        {
            object[] args = (object[])parameter;
            try
            {
                TBContext.ProjectFileInfo.CreateProject((string)args[0], (ZBFileInfo)args[1]);
                // Called on the worker thread; CreateFinish moves itself to the window's thread.
                CreateFinish((string)args[0]);
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("新建工程失败", ex);
                // Invoke waits, so the handlers are detached and the buttons enabled before the
                // worker ends.
                Invoke(new MethodInvoker(() =>
                {
                    TBContext.InitProcessBar -= TBContext_InitProcessBar;
                    TBContext.DoProcess -= TBContext_DoProcess;
                    MsgBox.ShowError("新建工程失败：" + ex.Message);
                    GetButtonState(true);
                }));
            }
        }

        /// <summary>After the project file is made: the tender's bill is kept and the project window opens.</summary>
        protected virtual void CreateFinish(string FileName)
        {
            if (InvokeRequired)
            {
                // Runs the same method again on the window's thread and waits for it.
                Invoke(new dlgCreateFinish(CreateFinish), FileName);
                return;
            }
            // Setting OK hides the modal dialog once this handler returns; the project window
            // opens first.
            DialogResult = DialogResult.OK;
            InsertQDZBFile();
            TBContext.InitProcessBar -= TBContext_InitProcessBar;
            TBContext.DoProcess -= TBContext_DoProcess;
            MainForm frm = new MainForm(FileName);
            frm.TBContext = TBContext;
            frm.frmHomeBase = frmHomeBase;
            // If OnPrepareOpen returns false, the project file exists but no window is embedded.
            if (frm.OnPrepareOpen())
                OpenNewFrm(frm, "");
        }

        /// <summary>Keeps the tender's bill of quantities in the project (see ZBQDExp.InsertQDZBFile).</summary>
        protected void InsertQDZBFile()
        {
            new ZBQDExp { TBContext = TBContext }.InsertQDZBFile();
        }

        protected void TBContext_InitProcessBar(object sender, ProcessEventArgs e)
        {
            // A closed dialog detaches itself here and ignores the event.
            if (!Listening())
                return;
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the worker is not held up by the window.
                BeginInvoke(new MethodInvoker(() => TBContext_InitProcessBar(sender, e)));
                return;
            }
            pross.Minimum = e.Min;
            // Keeps Maximum at least Minimum; for example, Min 5 and Max 3 give a range of 5 to 5.
            pross.Maximum = Math.Max(e.Min, e.Max);
            ShowProcess(e);
        }

        protected void TBContext_DoProcess(object sender, ProcessEventArgs e)
        {
            // Can be raised on the worker thread; ShowProcess does the marshalling.
            if (Listening())
                ShowProcess(e);
        }

        /// <summary>
        /// False once this dialog is closed (its window gone), its handlers then detached: a dialog left after a refused
        /// tender (a region may attach them before its checks) must not take the progress of a later dialog's project.
        /// </summary>
        private bool Listening()
        {
            if (IsHandleCreated && !IsDisposed)
                return true;
            TBContext.InitProcessBar -= TBContext_InitProcessBar;
            TBContext.DoProcess -= TBContext_DoProcess;
            return false;
        }

        private void ShowProcess(ProcessEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ShowProcess(e)));
                return;
            }
            // Clamps into the bar's range, since ProgressBar rejects values outside it; with 0 to
            // 100, a value of 120 shows 100 and -5 shows 0.
            pross.Value = Math.Max(pross.Minimum, Math.Min(pross.Maximum, e.Value));
        }
    }
}
