/*
 * Builds a new project from a dialog: the user types the project code, name and 建设单位, then grows a
 * grid of single works and unit works. AddRow numbers each new row and gives it the numeric ordXH
 * key, which keeps the grid in xh order. NewDX_Click and NewDW_Click work out the next free number
 * from the rows already there, and NewDW stays disabled until a row exists. OK runs IsEmpty,
 * IsCheck and IsRepeat in turn and stops at the first failure. It then makes the project file and
 * writes the project, the history entry and the works through ConvertContext.
 */
using System;
using System.Data;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using GalneNix.Bizlogic;

namespace GalneNix.UI
{
    /// <summary>
    /// 新建工程: project code, name and 建设单位, and the grid of single works (xh "N") and unit works (xh "N.MM")
    /// with their trade (专业). OK writes a new project file and records it in the history list.
    /// </summary>
    public class FormNewZB : Alvorio.CtlSkin.PopupBaseForm
    {
        /// <summary>The works: xh, bh (code), mc (name), zy (trade value), ordXH (sort key from xh).</summary>
        protected DataView dwgctbl;

        /// <summary>
        /// Read from ConvertContext when the form is made and passed to both project writes in
        /// OK_Btn_Click, so a caller may replace it before OK is pressed.
        /// </summary>
        public string ProjectType { get; set; }

        public FormNewZB()
        {
            InitializeComponent();
            ProjectType = ConvertContext.Instance.ProjectType;
            DataTable dt = new DataTable();
            dt.Columns.Add("xh");
            dt.Columns.Add("bh");
            dt.Columns.Add("mc");
            dt.Columns.Add("zy");
            dt.Columns.Add("ordXH", typeof(double));
            // The view is sorted by ordXH, so single work N comes before its unit works N.01,
            // N.02, and those come before N+1.
            dwgctbl = new DataView(dt, "", "ordXH", DataViewRowState.CurrentRows);
            // Only the four designed columns show; ordXH stays hidden.
            dataGridView1.AutoGenerateColumns = false;
            InitCombobox();
            ShowData();
            DisplayButton();
        }

        /// <summary>The trades of the 专业 column; a region fills them.</summary>
        public virtual void InitCombobox()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("value");
            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).DataSource = dt.DefaultView;
            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).DisplayMember = "name";
            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).ValueMember = "value";
        }

        /// <summary>The sort key of an xh: the first point stays, later ones go ("1.01.02" gives "1.0102").</summary>
        protected string RemovePoint(string xh)
        {
            int i = xh.IndexOf('.');
            // Example: "2.05" keeps its point and parses to 2.05, and "3" parses to 3, so every
            // unit work of 2 sorts between 2 and 3.
            return i < 0 ? xh : xh.Substring(0, i + 1) + xh.Substring(i + 1).Replace(".", "");
        }

        /// <summary>Makes the row whose sort key is pos the current row.</summary>
        protected void Position(double pos)
        {
            // The grid is bound to this same sorted view, so index i is the same row in both.
            for (int i = 0; i < dwgctbl.Count; i++)
                if (Convert.ToDouble(dwgctbl[i]["ordXH"]) == pos)
                    dataGridView1.CurrentCell = dataGridView1.Rows[i].Cells["编码"];
        }

        /// <summary>A unit work needs a single work to sit under.</summary>
        protected void DisplayButton()
        {
            NewDW.Enabled = dwgctbl.Count > 0;
        }

        protected void ShowData()
        {
            dataGridView1.DataSource = dwgctbl;
        }

        /// <summary>Adds the next single work ("N").</summary>
        public virtual void NewDX_Click(object sender, EventArgs e)
        {
            // The leading number of every xh counts, unit works included: rows "1", "1.01" and "2"
            // give "3", and an empty table gives "1".
            int max = 0;
            foreach (DataRow item in dwgctbl.Table.Rows)
                max = Math.Max(max, int.Parse(item["xh"].ToString().Split('.')[0]));
            AddRow((max + 1).ToString());
        }

        /// <summary>Adds the next unit work ("N.MM") under the single work of the current row.</summary>
        public virtual void NewDW_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
            {
                MsgBox.ShowWarning("请选择单项工程！");
                return;
            }
            // The current row may be a unit work; the part before its point still names its single
            // work, so "2.03" gives "2".
            string dx = ((DataRowView)dataGridView1.CurrentRow.DataBoundItem)["xh"].ToString().Split('.')[0];
            int max = 0;
            foreach (DataRow item in dwgctbl.Table.Rows)
                if (item["xh"].ToString().StartsWith(dx + "."))
                    max = Math.Max(max, int.Parse(item["xh"].ToString().Split('.')[1]));
            // The suffix is two digits: rows "2", "2.01" and "2.03" give "2.04". The padding keeps
            // the sort key right, because "1.02" is 1.02 and "1.10" is 1.1, while an unpadded
            // "1.2" would sort after "1.10".
            AddRow(dx + "." + (max + 1).ToString("00"));
        }

        void AddRow(string xh)
        {
            // Only xh and ordXH are set here; bh, mc and zy are filled in through the grid.
            DataRow dr = dwgctbl.Table.NewRow();
            dr["xh"] = xh;
            dr["ordXH"] = double.Parse(RemovePoint(xh));
            dwgctbl.Table.Rows.Add(dr);
            // Selects the new row, then DisplayButton enables NewDW once the first row exists.
            Position((double)dr["ordXH"]);
            DisplayButton();
        }

        public virtual bool IsEmpty()
        {
            // Returns true only when both the code and the name hold text; if either is empty it
            // warns with both label texts and returns false.
            if (string.IsNullOrEmpty(ItemCodesTX.Text) || string.IsNullOrEmpty(ItemNameTX.Text))
            {
                MsgBox.ShowWarning(label1.Text + "、" + label4.Text + "不能为空");
                return false;
            }
            return true;
        }

        /// <summary>The project name becomes the file name: it may hold no character a file name can't.</summary>
        public virtual bool IsCheck()
        {
            if (ItemNameTX.Text.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                MsgBox.ShowWarning(label4.Text + "含有非法字符！");
                return false;
            }
            return true;
        }

        /// <summary>Each work's code appears once.</summary>
        public virtual bool IsRepeat()
        {
            foreach (DataRow dr in dwgctbl.Table.Rows)
                if (dwgctbl.Table.Select("bh='" + dr["bh"].ToString().Replace("'", "''") + "'").Length > 1)
                {
                    MsgBox.ShowWarning("编码“" + dr["bh"] + "”重复！");
                    return false;
                }
            return true;
        }

        /// <summary>Writes the works into the project file: a unit work's Parent_No is its single work's code.</summary>
        public virtual void WriteToDB()
        {
            ConvertContext.Instance.ClearDWGC();
            // Walks the view, not the table, so the rows reach AddGCToDB in ordXH order, with each
            // single work ahead of its unit works.
            foreach (DataRowView dv in dwgctbl)
            {
                string xh = dv["xh"].ToString();
                string parent = "";
                // Only unit works contain a point; a single work keeps an empty parent.
                if (xh.Contains("."))
                    foreach (DataRow dx in dwgctbl.Table.Select("xh='" + xh.Split('.')[0] + "'"))
                        parent = dx["bh"].ToString();
                ConvertContext.Instance.AddGCToDB(dv["bh"].ToString(), dv["mc"].ToString(), dv["zy"].ToString(), parent);
            }
        }

        public virtual void OK_Btn_Click(object sender, EventArgs e)
        {
            // Each check shows its own warning and the chain stops at the first false, so at most
            // one warning appears.
            if (!IsEmpty() || !IsCheck() || !IsRepeat()) return;
            SaveFileDialog sfd = new SaveFileDialog();
            // SysType "1" saves a .ezcp file; any other value saves .etcp.
            sfd.Filter = ConvertContext.Instance.SysType == "1" ? "工程文件(*.ezcp)|*.ezcp" : "工程文件(*.etcp)|*.etcp";
            sfd.FileName = ItemNameTX.Text;
            if (sfd.ShowDialog() != DialogResult.OK) return;
            // An existing file at the chosen path is removed before GenProjectFile makes the new
            // one there.
            if (System.IO.File.Exists(sfd.FileName))
                System.IO.File.Delete(sfd.FileName);
            Common.GenProjectFile(sfd.FileName);
            // The path is set on ConvertContext before the three writes that follow.
            ConvertContext.Instance.CurrentProjectFilePath = sfd.FileName;
            ConvertContext.Instance.addDataToDB(ItemCodesTX.Text.Trim(), ItemNameTX.Text.Trim(), JSDanWei.Text.Trim(), ProjectType);
            ConvertContext.Instance.AddDataToHSDB(ItemCodesTX.Text.Trim(), ItemNameTX.Text.Trim(), sfd.FileName, ProjectType);
            WriteToDB();
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void CancalBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label label3;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.TextBox ItemCodesTX;
        protected System.Windows.Forms.TextBox ItemNameTX;
        protected System.Windows.Forms.TextBox JSDanWei;
        protected System.Windows.Forms.GroupBox groupBox2;
        protected Alvorio.CtlSkin.EpDataGridView dataGridView1;
        protected Alvorio.CtlSkin.EpButton NewDX;
        protected Alvorio.CtlSkin.EpButton NewDW;
        protected Alvorio.CtlSkin.EpButton OK_Btn;
        protected Alvorio.CtlSkin.EpButton CancalBtn;

        private void InitializeComponent()
        {
            label1 = new Label { Text = "项目编号", Location = new System.Drawing.Point(20, 20), AutoSize = true };
            label4 = new Label { Text = "项目名称", Location = new System.Drawing.Point(20, 55), AutoSize = true };
            label3 = new Label { Text = "建设单位", Location = new System.Drawing.Point(20, 90), AutoSize = true };
            ItemCodesTX = new TextBox { Location = new System.Drawing.Point(100, 17), Width = 420 };
            ItemNameTX = new TextBox { Location = new System.Drawing.Point(100, 52), Width = 420 };
            JSDanWei = new TextBox { Location = new System.Drawing.Point(100, 87), Width = 420 };
            groupBox2 = new GroupBox { Text = "工程结构", Location = new System.Drawing.Point(20, 125), Size = new System.Drawing.Size(500, 260) };
            dataGridView1 = new Alvorio.CtlSkin.EpDataGridView { Location = new System.Drawing.Point(10, 20), Size = new System.Drawing.Size(380, 230), AllowUserToAddRows = false, RowHeadersVisible = false };
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "序号", DataPropertyName = "xh", ReadOnly = true, Width = 60 });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "编码", DataPropertyName = "bh", Width = 90 });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "名称", DataPropertyName = "mc", Width = 120 });
            dataGridView1.Columns.Add(new DataGridViewComboBoxColumn { Name = "专业", DataPropertyName = "zy", Width = 100 });
            NewDX = new Alvorio.CtlSkin.EpButton { Text = "新增单项", Location = new System.Drawing.Point(400, 20), Size = new System.Drawing.Size(90, 30) };
            NewDW = new Alvorio.CtlSkin.EpButton { Text = "新增单位", Location = new System.Drawing.Point(400, 60), Size = new System.Drawing.Size(90, 30) };
            OK_Btn = new Alvorio.CtlSkin.EpButton { Text = "确定", Location = new System.Drawing.Point(320, 400), Size = new System.Drawing.Size(90, 30) };
            CancalBtn = new Alvorio.CtlSkin.EpButton { Text = "取消", Location = new System.Drawing.Point(430, 400), Size = new System.Drawing.Size(90, 30) };
            NewDX.Click += NewDX_Click;
            NewDW.Click += NewDW_Click;
            OK_Btn.Click += OK_Btn_Click;
            CancalBtn.Click += CancalBtn_Click;
            groupBox2.Controls.AddRange(new Control[] { dataGridView1, NewDX, NewDW });
            Controls.AddRange(new Control[] { label1, label4, label3, ItemCodesTX, ItemNameTX, JSDanWei, groupBox2, OK_Btn, CancalBtn });
            ClientSize = new System.Drawing.Size(545, 445);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = "新建工程";
        }
    }
}
