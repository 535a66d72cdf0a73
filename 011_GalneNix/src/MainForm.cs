/*
 * The bill conversion tool's window: a project tree on the left and tabs on the right, with all
 * data read and written through the shared ConvertContext.Instance. OpenProject copies the first
 * section row into the context, then LoadTree builds nodes whose Tag has the form "kind*key".
 * treeView1_AfterSelect switches on that kind: the project node shows the editable info grid, and
 * a unit work shows one tab per bill table with the selected tab's rows. Excel import, clearing
 * and bill generation act on the selected unit work and tab. A host calls StartTB to make or open
 * the project and GenQD to write the bill.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using AlvorioWinLib.Common;
using GalneNix.Bizlogic;

namespace GalneNix
{
    /// <summary>
    /// 清单转换工具主窗体: the project tree (project "BD*guid", single works "DX*no", unit works "DW*no"), the info grid
    /// of the project and one tab per bill table of a unit work, with the Excel import, clearing and bill generation.
    /// Hosts embed its main panel (GetMainPanel) and drive it through StartTB and GenQD.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>The kind (BD/DX/DW) of the node selected before the current one.</summary>
        protected string Oldtype = "";

        /// <summary>Raised after a unit work's imported data is cleared.</summary>
        public event EventHandler ItemClearHandler;

        /// <summary>
        /// All controls are built in code by InitializeComponent.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        public Panel GetMainPanel()
        {
            return mainPanel;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The history list is the first page shown until a project is opened.
            Text = ConvertContext.Instance.GetSysName();
            ShowHistory();
        }

        #region 工程
        /// <summary>Opens a project file: its section, project type and bill type, then the tree.</summary>
        public void OpenProject(string path)
        {
            // The path is stored in the shared context before the section info is read.
            ConvertContext ctx = ConvertContext.Instance;
            ctx.CurrentProjectFilePath = path;
            DataView dv = ctx.GetBiaoDuanInfo();
            // Only the first section row is used, and an empty view makes this indexer throw.
            ctx.BiaoDuanGuid = dv[0]["BiaoDuanGuid"].ToString();
            ctx.BiaoDuanNo = dv[0]["BiaoDuanNo"].ToString();
            ctx.BiaoDuanName = dv[0]["BiaoDuanName"].ToString();
            ctx.JianSheDanWei = dv[0]["JianSheDanWei"].ToString();
            // An empty Domain keeps the ProjectType already in the context.
            if (dv[0]["Domain"].ToString() != "")
                ctx.ProjectType = dv[0]["Domain"].ToString();
            int qdType;
            // BeiZhu holds the bill type as a number; for example, "1" sets QDType to 1, and text
            // that is not a number keeps the old value.
            if (int.TryParse(dv[0]["BeiZhu"].ToString(), out qdType))
                ctx.QDType = qdType;
            // Projects opened by a host are not added to the history.
            if (!ctx.IsFromZTBTool)
                ctx.AddDataToHSDB(ctx.BiaoDuanNo, ctx.BiaoDuanName, path, ctx.ProjectType);
            Text = ctx.GetSysName() + " - " + path;
            LoadTree();
        }

        /// <summary>The project node, its single works (no Parent_No) and their unit works.</summary>
        public void LoadTree()
        {
            // Mono's TabControl fails when the tabs are cleared while a control on them has the focus.
            treeView1.Select();
            // Oldtype is reset so that the first unit work selected after loading builds its tabs.
            treeView1.Nodes.Clear();
            Oldtype = "";
            TreeNode root = treeView1.Nodes.Add(ConvertContext.Instance.BiaoDuanName);
            root.Tag = "BD*" + ConvertContext.Instance.BiaoDuanGuid;
            DataView gc = ConvertContext.Instance.GetGCFromDB("");
            // A second view over the same table; its filter is set again for each single work.
            DataView dw = new DataView(gc.Table);
            // Single works are the rows with no Parent_No.
            gc.RowFilter = "Parent_No is null or Parent_No = ''";
            foreach (DataRowView dx in gc)
            {
                TreeNode dxNode = root.Nodes.Add(dx["DanWeiGCName"].ToString());
                dxNode.Tag = "DX*" + dx["DanWeiGCNO"];
                // Quotes are doubled for the filter syntax; for example, O'1 becomes 'O''1'.
                dw.RowFilter = "Parent_No = '" + dx["DanWeiGCNO"].ToString().Replace("'", "''") + "'";
                foreach (DataRowView unit in dw)
                    dxNode.Nodes.Add(unit["DanWeiGCName"].ToString()).Tag = "DW*" + unit["DanWeiGCNO"];
            }
            root.ExpandAll();
            // Selecting the root raises AfterSelect, which shows the project info grid.
            treeView1.SelectedNode = root;
        }

        /// <summary>The history list (pgList); a double click opens the project.</summary>
        public void ShowHistory()
        {
            // Any tabs from a project are removed when the history is shown.
            tabControl1.TabPages.Clear();
            TabPage tp = new TabPage("历史工程");
            tabControl1.TabPages.Add(tp);
            EpDataGridView grid = NewGrid(tp);
            grid.ReadOnly = true;
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "项目编号", DataPropertyName = "xmbh", Width = 150 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "项目名称", DataPropertyName = "xmmc", Width = 250 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "工程文件", DataPropertyName = "projectFilePath", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.DataSource = ConvertContext.Instance.GetHistoryProject();
            grid.CellDoubleClick += (s, e) =>
            {
                // A double click on the header row, index -1, is ignored.
                if (e.RowIndex < 0) return;
                DataRowView drv = (DataRowView)grid.Rows[e.RowIndex].DataBoundItem;
                if (File.Exists(drv["projectFilePath"].ToString()))
                    OpenProject(drv["projectFilePath"].ToString());
                else if (MsgBox.ShowQuestionYesNo("工程文件不存在，是否从历史工程中删除？"))
                {
                    // A missing file can be removed by its id, after which the list is rebuilt.
                    ConvertContext.Instance.DeleteDataFromHSDB(Convert.ToInt32(drv["id"]));
                    ShowHistory();
                }
            };
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // Cleared so that the path the dialog sets after OK is the one that gets opened.
            ConvertContext.Instance.CurrentProjectFilePath = "";
            Form frm = new Common().GetFrm("FormNewZB", new object[] { ConvertContext.Instance.ProjectType }, null);
            if (frm.ShowDialog(this) == DialogResult.OK)
                OpenProject(ConvertContext.Instance.CurrentProjectFilePath);
        }

        private void btnNewFromZB_Click(object sender, EventArgs e)
        {
            Form frm = new Common().GetFrm("Form_ChooseFileTB", null, null);
            if (frm.ShowDialog(this) == DialogResult.OK)
                OpenProject(ConvertContext.Instance.CurrentProjectFilePath);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // Both project file extensions are accepted.
            dlg.Filter = "工程文件(*.ezcp;*.etcp)|*.ezcp;*.etcp";
            if (dlg.ShowDialog(this) == DialogResult.OK)
                OpenProject(dlg.FileName);
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // The region passed to the updater comes from the DiQu app setting.
            new UpdateThread().SoftUpdate(true, System.Configuration.ConfigurationManager.AppSettings["DiQu"], this);
        }
        #endregion

        #region 树与表格
        public virtual void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null) return;
            // The kind is the part of the Tag before '*'.
            string type = e.Node.Tag.ToString().Split('*')[0];
            if (type == "DW")
            {
                // The tabs are rebuilt only when coming from a node that is not a unit work;
                // moving between unit works keeps them and only reloads the data.
                if (Oldtype != "DW")
                    showDwGcTab(e.Node.Tag.ToString().Split('*')[1]);
                RefreshGridData();
            }
            else
                setBiaoDuanGrid();
            // Save applies only to the project node; import and clear apply only to unit works.
            btnSave.Visible = type == "BD";
            btnImportExcel.Visible = btnClear.Visible = type == "DW";
            Oldtype = type;
        }

        /// <summary>The project's info as an editable name/value grid; the hidden Field and Table columns say where
        /// each value is saved.</summary>
        public virtual void setBiaoDuanGrid()
        {
            tabControl1.TabPages.Clear();
            TabPage tp = new TabPage("工程信息");
            tabControl1.TabPages.Add(tp);
            EpDataGridView grid = NewGrid(tp);
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "名称", DataPropertyName = "Name", Width = 250, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "内容", DataPropertyName = "Value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Value");
            dt.Columns.Add("Field");
            dt.Columns.Add("Table");
            DataView bd = ConvertContext.Instance.GetBiaoDuanInfo();
            // Each row carries its field and table, which addXMInfoToDB uses when saving.
            dt.Rows.Add("项目名称", bd[0]["BiaoDuanName"], "BiaoDuanName", "PingBiao_BiaoDuan");
            dt.Rows.Add("项目编号", bd[0]["BiaoDuanNo"], "BiaoDuanNo", "PingBiao_BiaoDuan");
            dt.Rows.Add("建设单位", bd[0]["JianSheDanWei"], "JianSheDanWei", "PingBiao_BiaoDuan");
            grid.CellFormatting += dataGridView1_CellFormatting;
            grid.DataSource = dt;
        }

        /// <summary>The editable value column stands out.</summary>
        public void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Only the editable value column is tinted, because the name column is read-only.
            if (e.ColumnIndex >= 0 && !grid.Columns[e.ColumnIndex].ReadOnly)
                e.CellStyle.BackColor = Color.FromArgb(255, 255, 192);
        }

        /// <summary>One tab per bill table of the project's kind (TableInfo); the tab's Tag is the table's guid.</summary>
        public void showDwGcTab(string DanWeiGCNo)
        {
            tabControl1.TabPages.Clear();
            DataView tables = ConvertContext.Instance.GetForTabInfo();
            // A null table list leaves the right side empty.
            if (tables == null) return;
            foreach (DataRowView table in tables)
            {
                TabPage tp = new TabPage(table["TableName"].ToString());
                // The guid in the Tag is what RefreshGridData and ImportExcel read.
                tp.Tag = table["TableGuid"].ToString();
                NewGrid(tp).ReadOnly = true;
                tabControl1.TabPages.Add(tp);
            }
        }

        /// <summary>Shows the selected unit work's rows of the selected tab's table.</summary>
        public void RefreshGridData()
        {
            TabPage tp = tabControl1.SelectedTab;
            // Nothing is loaded unless a bill tab and a unit work are both selected.
            if (tp == null || tp.Tag == null || CurrentDW() == null) return;
            DataView header = ConvertContext.Instance.GetTableHeaderInfo(tp.Tag.ToString());
            DataView table = ConvertContext.Instance.GetTableInfo(tp.Tag.ToString());
            DataGridView grid = (DataGridView)tp.Controls[0];
            grid.Columns.Clear();
            grid.DataSource = null;
            if (header == null) return;
            // Only columns with a positive ShowLength and a field name are shown; a field such as
            // A,B binds as A_B.
            header.RowFilter = "ShowLength>0 and FieldName<>''";
            foreach (DataRowView cell in header)
                grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = cell["CellName"].ToString(), DataPropertyName = cell["FieldName"].ToString().Replace(",", "_") });
            // The filter is cleared so that ToTable passes every header row to GetProjectData.
            header.RowFilter = "";
            // The storage table and its Where filter come from the first row of the table info,
            // and the unit work number selects its rows.
            grid.DataSource = ConvertContext.Instance.GetProjectData(table[0]["SaveDateTable"].ToString(), table[0]["Where"].ToString(), header.ToTable(), CurrentDW()[0]);
        }

        /// <summary>The selected unit work: its number and name, or null.</summary>
        string[] CurrentDW()
        {
            TreeNode node = treeView1.SelectedNode;
            if (node == null || !node.Tag.ToString().StartsWith("DW*")) return null;
            // Strips the "DW*" prefix; for example, DW*0102 gives 0102.
            return new string[] { node.Tag.ToString().Substring(3), node.Text };
        }

        static EpDataGridView NewGrid(TabPage tp)
        {
            EpDataGridView grid = new EpDataGridView();
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoGenerateColumns = false;
            grid.Dock = DockStyle.Fill;
            grid.SetDefaultStyle();
            // The grid is the page's first control, which RefreshGridData and btnSave_Click reach
            // through Controls[0].
            tp.Controls.Add(grid);
            return grid;
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs reloads that table for the same unit work.
            RefreshGridData();
        }

        /// <summary>Saves the info grid into the tables its rows name.</summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The info grid is on the only tab, because setBiaoDuanGrid clears all others; EndEdit
            // commits a cell still being edited.
            DataGridView grid = (DataGridView)tabControl1.TabPages[0].Controls[0];
            grid.EndEdit();
            ConvertContext.Instance.addXMInfoToDB(((DataTable)grid.DataSource).DefaultView);
            MsgBox.ShowInformation("保存成功");
        }
        #endregion

        #region 导入与清除
        private void btnImportExcel_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx";
            if (dlg.ShowDialog(this) == DialogResult.OK)
                ImportExcel(dlg.FileName);
        }

        /// <summary>Imports a sheet of the Excel file into the selected tab's table for the selected unit work, then
        /// checks the table's code column (Check) for repeated codes.</summary>
        public void ImportExcel(string ExcelPath)
        {
            TabPage tp = tabControl1.SelectedTab;
            string[] dw = CurrentDW();
            if (tp == null || tp.Tag == null || dw == null) return;
            // The import form is created by its short name, so the region's own version can be
            // used.
            ExcelImport frm = new Common().GetFrm("ExcelImport", null, null) as ExcelImport;
            frm.ExcelPath = ExcelPath;
            frm.TableGuid = tp.Tag.ToString();
            frm.ProjectType = ConvertContext.Instance.ProjectType;
            frm.DQInfo = ConvertContext.Instance.DQInfo;
            frm.DanWeiGCNo = dw[0];
            frm.DanWeiGCName = dw[1];
            // A failed import saves nothing and skips the code check.
            if (!frm.ImportExcel(false)) return;
            // Passes the table guid, the Excel path and the unit name to SaveBinFile.
            ConvertContext.Instance.SaveBinFile(frm.TableGuid, ExcelPath, dw[1]);
            DataView table = ConvertContext.Instance.GetTableInfo(frm.TableGuid);
            string check = table[0]["Check"].ToString();
            // Tables with an empty Check column are not checked.
            if (check != "")
            {
                string where = table[0]["Where"].ToString();
                string notice = ConvertContext.Instance.CheckBM(table[0]["SaveDateTable"].ToString(), check, ConvertContext.Instance.BiaoDuanGuid, ConvertContext.Instance.DanWeiGuid, dw[0], dw[1], where);
                if (notice != "")
                    MsgBox.ShowWarning(notice);
            }
            RefreshGridData();
        }

        /// <summary>Clears everything imported into the selected unit work.</summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            string[] dw = CurrentDW();
            if (dw == null || !MsgBox.ShowQuestionOKCancel("确定清除“" + dw[1] + "”已导入的数据吗？")) return;
            // Every bill table of the kind is cleared, not only the selected tab.
            foreach (DataRowView table in ConvertContext.Instance.GetForTabInfo())
            {
                ConvertContext.Instance.ClearData(table["SaveDateTable"].ToString(), dw[0], table["Where"].ToString());
                ConvertContext.Instance.DelBinFile(table["TableGuid"].ToString());
            }
            // Subscribers hear of it after all tables are cleared and before the grid reloads.
            if (ItemClearHandler != null)
                ItemClearHandler(this, e);
            RefreshGridData();
        }
        #endregion

        #region 生成清单
        /// <summary>Writes the bill file through the region's bill plug-in: to SaveQDPath when a host started the
        /// tool, else where the user chooses.</summary>
        public virtual void GenBtn_Click(object sender, EventArgs e)
        {
            byte[] buffer;
            try
            {
                buffer = ConvertContext.Instance.ExortEco();
            }
            catch (Exception ex)
            {
                // The message includes the whole exception text, not only its Message.
                MsgBox.ShowError("生成清单失败:" + ex);
                return;
            }
            // A host supplies SaveQDPath through StartTB, so no dialog is shown for it.
            if (!ConvertContext.Instance.IsFromZTBTool)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                ConvertContext.Instance.SaveQDPath = dlg.FileName;
            }
            // An existing file at that path is overwritten.
            File.WriteAllBytes(ConvertContext.Instance.SaveQDPath, buffer);
        }

        /// <summary>For a host: writes the bill to the SaveQDPath given to StartTB.</summary>
        public void GenQD()
        {
            GenBtn_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// For a host (the tender client): opens the bid project ProjectFile, making it first from the tender bill
        /// ZBQDFile when it does not exist yet. Returns false when the project could not be made.
        /// </summary>
        public bool StartTB(string ZBQDFile, string XmBh, string XmMc, string TBDW, string ProjectType, string BiaoDuanType, string DQInfo, string ProjectFile, string QDPDFWriterDll, string SaveQDPath, string DiQu)
        {
            ConvertContext ctx = ConvertContext.Instance;
            // These context values are set before any project is made or opened, so the steps
            // below see host mode.
            ctx.IsFromZTBTool = true;
            ctx.SysType = "2";
            ctx.QDType = 1;
            ctx.ProjectType = ProjectType;
            ctx.BiaoDuanType = BiaoDuanType;
            ctx.QDPDFWriterDllPath = QDPDFWriterDll;
            ctx.SaveQDPath = SaveQDPath;
            // An existing project is opened as it is, and the tender bill file is not read.
            if (!File.Exists(ProjectFile))
            {
                if (!File.Exists(ZBQDFile))
                {
                    MsgBox.ShowWarning("招标清单文件不存在！");
                    return false;
                }
                // The schema is created first; the import then fills the new file.
                Common.GenProjectFile(ProjectFile);
                ctx.CurrentProjectFilePath = ProjectFile;
                try
                {
                    ctx.ImportZBQD(File.ReadAllBytes(ZBQDFile));
                }
                catch (Exception ex)
                {
                    // The half-made project would be opened by the next call as if it were made.
                    File.Delete(ProjectFile);
                    MsgBox.ShowError("导入招标清单失败:" + ex.Message);
                    return false;
                }
                // A section row is added only when the import left none, so OpenProject finds a
                // first row.
                if (ctx.GetBiaoDuanInfo().Count == 0)
                    ctx.addDataToDB(XmBh, XmMc, TBDW, ProjectType);
                // Stores bill type 1 in the file, matching the QDType set above, so OpenProject
                // reads it back.
                ctx.UpdateQDType(1);
                ctx.UpdateDQInfo(DQInfo);
            }
            OpenProject(ProjectFile);
            return true;
        }
        #endregion

        /// <summary>
        /// The panel GetMainPanel gives to hosts; it holds the toolbar and the split view.
        /// </summary>
        protected Panel mainPanel;
        protected TreeView treeView1;
        protected TabControl tabControl1;
        protected EpButton btnSave;
        protected EpButton btnImportExcel;
        protected EpButton btnClear;

        EpButton AddButton(FlowLayoutPanel bar, string text, EventHandler click)
        {
            EpButton btn = new EpButton { Text = text, Size = new Size(110, 30) };
            btn.SetDefaultStyle();
            btn.Click += click;
            bar.Controls.Add(btn);
            return btn;
        }

        /// <summary>
        /// Save, import and clear start hidden until treeView1_AfterSelect shows them for the
        /// node's kind; the tree takes the left 260 pixels and the tabs the rest.
        /// </summary>
        private void InitializeComponent()
        {
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(4) };
            AddButton(bar, "新建工程", btnNew_Click);
            AddButton(bar, "由招标清单新建", btnNewFromZB_Click);
            AddButton(bar, "打开工程", btnOpen_Click);
            AddButton(bar, "历史工程", (s, e) => ShowHistory());
            btnSave = AddButton(bar, "保存", btnSave_Click);
            btnImportExcel = AddButton(bar, "导入Excel", btnImportExcel_Click);
            btnClear = AddButton(bar, "清除数据", btnClear_Click);
            AddButton(bar, "生成清单", GenBtn_Click);
            AddButton(bar, "检查更新", btnUpdate_Click);
            btnSave.Visible = btnImportExcel.Visible = btnClear.Visible = false;
            treeView1 = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            treeView1.AfterSelect += treeView1_AfterSelect;
            tabControl1 = new TabControl { Dock = DockStyle.Fill };
            tabControl1.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Size = new Size(1200, 720) };
            split.SplitterDistance = 260;
            split.Panel1.Controls.Add(treeView1);
            split.Panel2.Controls.Add(tabControl1);
            mainPanel = new Panel { Dock = DockStyle.Fill };
            mainPanel.Controls.Add(split);
            mainPanel.Controls.Add(bar);
            Controls.Add(mainPanel);
            ClientSize = new Size(1200, 760);
            StartPosition = FormStartPosition.CenterScreen;
            Load += MainForm_Load;
        }
    }
}
