/*
 * Shows string pairs in a read-only two-column grid inside a borderless popup, and closes with OK
 * when its button is clicked. On load it fills a DataTable from the first source that is set: the
 * dicSuffix dictionary, then the txtSuffix string, then rows read from BasicDB. Set these
 * properties before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinControl;
using CCWin.SkinClass;
using System.Collections;
using CCWin;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic.@global;
using Alvorio.Data;
using TorveRex.Bizlogic.Common;

namespace LorroLin
{
    public class SuffixForm : Alvorio.CtlSkin.PopupBaseForm
    {
        protected EpDataGridView dgvSuffix;
        protected EpButton btnNew;
        private DataGridViewTextBoxColumn Info;
        private DataGridViewTextBoxColumn Suffix;
        private IContainer components;

        /// <summary>
        /// Used only when dicSuffix is null; must hold at least one '|', since the text before and
        /// after the first one fill the two columns.
        /// </summary>
        public string txtSuffix { get; set; }
         /// <summary>
         /// Takes precedence over txtSuffix; each entry becomes one row, with the key in the first
         /// column.
         /// </summary>
         public Dictionary<string, string> dicSuffix { get; set; }
        public SuffixForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle infoStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle suffixStyle = new DataGridViewCellStyle();
            this.dgvSuffix = new EpDataGridView();
            this.btnNew = new EpButton(this.components);
            this.Info = new DataGridViewTextBoxColumn();
            this.Suffix = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvSuffix).BeginInit();
            this.SuspendLayout();
            // 
            // dgvSuffix
            // 
            this.dgvSuffix.AllowUserToAddRows = false;
            this.dgvSuffix.AllowUserToDeleteRows = false;
            this.dgvSuffix.AllowUserToResizeColumns = false;
            this.dgvSuffix.AllowUserToResizeRows = false;
            this.dgvSuffix.AlternatingCellBackColor = Color.FromArgb(242, 242, 242);
            alternatingStyle.BackColor = Color.FromArgb(242, 242, 242);
            this.dgvSuffix.AlternatingRowsDefaultCellStyle = alternatingStyle;
            this.dgvSuffix.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvSuffix.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dgvSuffix.BackgroundColor = Color.White;
            this.dgvSuffix.BorderStyle = BorderStyle.Fixed3D;
            this.dgvSuffix.ColumnFont = null;
            this.dgvSuffix.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            headerStyle.ForeColor = Color.White;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvSuffix.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvSuffix.ColumnHeadersHeight = 25;
            this.dgvSuffix.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvSuffix.Columns.AddRange(new DataGridViewColumn[] { this.Info, this.Suffix });
            this.dgvSuffix.ColumnSelectForeColor = SystemColors.HighlightText;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = Color.White;
            cellStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            cellStyle.ForeColor = Color.White;
            cellStyle.SelectionBackColor = Color.FromArgb(59, 188, 240);
            cellStyle.SelectionForeColor = Color.White;
            cellStyle.WrapMode = DataGridViewTriState.True;
            this.dgvSuffix.DefaultCellStyle = cellStyle;
            this.dgvSuffix.EnableHeadersVisualStyles = false;
            this.dgvSuffix.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.dgvSuffix.GridColor = Color.White;
            this.dgvSuffix.HeadFont = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.dgvSuffix.HeadForeColor = Color.White;
            this.dgvSuffix.HeadSelectForeColor = SystemColors.HighlightText;
            this.dgvSuffix.Location = new Point(11, 42);
            this.dgvSuffix.MouseCellBackColor = Color.FromArgb(255, 255, 192);
            this.dgvSuffix.Name = "dgvSuffix";
            this.dgvSuffix.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dgvSuffix.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dgvSuffix.RowHeadersVisible = false;
            this.dgvSuffix.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsStyle.ForeColor = SystemColors.WindowText;
            rowsStyle.SelectionBackColor = SystemColors.Highlight;
            rowsStyle.SelectionForeColor = SystemColors.HighlightText;
            rowsStyle.WrapMode = DataGridViewTriState.True;
            this.dgvSuffix.RowsDefaultCellStyle = rowsStyle;
            this.dgvSuffix.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(255, 255, 192);
            this.dgvSuffix.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dgvSuffix.RowTemplate.Height = 23;
            this.dgvSuffix.ScrollBars = ScrollBars.Vertical;
            this.dgvSuffix.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvSuffix.Size = new Size(333, 140);
            this.dgvSuffix.SkinGridColor = Color.White;
            this.dgvSuffix.TabIndex = 6;
            this.dgvSuffix.TitleBack = null;
            this.dgvSuffix.TitleBackColorBegin = Color.FromArgb(78, 134, 219);
            this.dgvSuffix.TitleBackColorEnd = Color.FromArgb(78, 134, 219);
            // 
            // btnNew
            // 
            this.btnNew.BackColor = Color.FromArgb(78, 134, 219);
            this.btnNew.BaseColor = Color.Transparent;
            this.btnNew.BorderColor = Color.Empty;
            this.btnNew.ControlState = ControlState.Normal;
            this.btnNew.Cursor = Cursors.Hand;
            this.btnNew.DownBack = null;
            this.btnNew.DownBaseColor = Color.FromArgb(240, 153, 75);
            this.btnNew.FadeGlow = false;
            this.btnNew.FlatStyle = FlatStyle.Flat;
            this.btnNew.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.btnNew.ForeColor = Color.White;
            this.btnNew.IsDrawBorder = false;
            this.btnNew.IsDrawGlass = false;
            this.btnNew.Location = new Point(141, 192);
            this.btnNew.MouseBack = null;
            this.btnNew.MouseBaseColor = Color.FromArgb(102, 149, 223);
            this.btnNew.Name = "btnNew";
            this.btnNew.NormlBack = null;
            this.btnNew.Radius = 4;
            this.btnNew.Size = new Size(75, 23);
            this.btnNew.TabIndex = 11;
            this.btnNew.Text = "确定";
            this.btnNew.UseVisualStyleBackColor = false;
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            // 
            // Info
            // 
            this.Info.DataPropertyName = "key";
            infoStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            infoStyle.WrapMode = DataGridViewTriState.True;
            this.Info.DefaultCellStyle = infoStyle;
            this.Info.FillWeight = 50F;
            this.Info.HeaderText = "软件";
            this.Info.Name = "key";
            this.Info.ReadOnly = true;
            this.Info.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Suffix
            // 
            this.Suffix.DataPropertyName = "value";
            suffixStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            suffixStyle.WrapMode = DataGridViewTriState.True;
            this.Suffix.DefaultCellStyle = suffixStyle;
            this.Suffix.FillWeight = 50F;
            this.Suffix.HeaderText = "后缀";
            this.Suffix.Name = "value";
            this.Suffix.ReadOnly = true;
            this.Suffix.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // SuffixForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.BackColor = Color.White;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(355, 226);
            this.ControlBox = false;
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.dgvSuffix);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "SuffixForm";
            this.Shadow = true;
            this.ShadowColor = Color.DimGray;
            this.ShadowWidth = 5;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "后缀";
            this.TopMost = true;
            this.VisibleTitle = false;
            this.Load += new EventHandler(this.SuffixForm_Load);
            this.Controls.SetChildIndex(this.dgvSuffix, 0);
            this.Controls.SetChildIndex(this.btnNew, 0);
            ((ISupportInitialize)this.dgvSuffix).EndInit();
            this.ResumeLayout(false);
        }

        private void SuffixForm_Load(object sender, EventArgs e)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("key", typeof(string));
            dt.Columns.Add("value", typeof(string));

            if (dicSuffix != null)
            {
                foreach (KeyValuePair<string, string> item in dicSuffix)
                {
                    DataRow row = dt.NewRow();
                    row["key"] = item.Key;
                    row["value"] = item.Value;
                    dt.Rows.Add(row);
                }
            }
            else if (!string.IsNullOrEmpty(txtSuffix))
            {
                // Only this branch renames the first column's header.
                dgvSuffix.Columns[0].HeaderText = "当前使用后缀";
                DataRow row = dt.NewRow();
                // Text after a second '|' is ignored.
                row["key"] = txtSuffix.Split('|')[0];
                row["value"] = txtSuffix.Split('|')[1];
                dt.Rows.Add(row);
            }
            else
            {
                IList recordArea = BasicDB.Instance.SoftWameAreaInfo("");
                // Each list element must be a DataRowView, or the cast throws.
                foreach (DataRowView o in recordArea)
                {
                    DataRow row = dt.NewRow();
                    row["key"] = o["SoftWareName"];
                    // Builds four slash-separated variants from the name. For "A": "#A#/# A#/#外网
                    // A#外网/#未审 A#未审".
                    row["value"] = "#" + o["SoftWareName"]?.ToString() + "#/# " + o["SoftWareName"]?.ToString() + "#/#外网 " + o["SoftWareName"]?.ToString() + "#外网/#未审 " + o["SoftWareName"]?.ToString() + "#未审";
                    dt.Rows.Add(row);
                }
            }

            // Without this the grid would add its own columns; the designer columns bind by
            // DataPropertyName to "key" and "value".
            dgvSuffix.AutoGenerateColumns = false;
            dgvSuffix.DataSource = dt.DefaultView;
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // When shown with ShowDialog, setting this closes the form and returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
