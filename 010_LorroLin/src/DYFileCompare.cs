/*
 * Dialog that, when loaded, compares the bid materials inside a clarification file with the
 * project's TBFileForm rows and lists what differs in a grid. Only the NeedChange column can be
 * edited. The caller must set TBContext and dyFileInfo before showing it, because Compare runs on
 * Load, and after OK reads tbfilelst. Every listed row starts checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;

namespace LorroLin
{
    /// <summary>
    /// Before a clarification file is imported: the bid materials it adds (新增), changes (修改: other content) or
    /// drops (删除) against the project's; the user picks which to take (NeedChange). tbfilelst holds the list
    /// (RealName, FileCatalog, DisplayType, ChangeDesc, NeedChange) for ProjectFileInfo.ImportDYFile.
    /// </summary>
    public class DYFileCompare : Form
    {
        /// <summary>
        /// With AllowUserToAddRows off, the bound table gets no blank new row.
        /// </summary>
        private readonly DataGridView dgvChange = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };

        public DYFileCompare()
        {
            Text = "答疑文件变更内容";
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "取消", Size = new Size(75, 28), DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "导入", Size = new Size(75, 28), DialogResult = DialogResult.OK };
            // The right-to-left flow puts Cancel at the far right and Import to its left.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            // The Fill grid is added first: docking lays out the last-added controls first, so the
            // button bar and label claim their edges and the grid fills the rest.
            Controls.Add(dgvChange);
            Controls.Add(new Label { Text = "请勾选需要按答疑文件更新的投标材料：", Dock = DockStyle.Top, Height = 24 });
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            // Running Compare on Load, not in the constructor, lets properties set after
            // construction be in place.
            Load += (s, e) => Compare();
        }

        public TBContext TBContext { get; set; }

        public ZBFileInfo dyFileInfo { get; set; }

        public DataTable tbfilelst { get; private set; }

        private void Compare()
        {
            // Called before GetTBFileTender is read, as ZBFileExp also does before reading the
            // unpacked files.
            dyFileInfo.SeparateZBFile();
            tbfilelst = new DataTable();
            tbfilelst.Columns.Add("NeedChange", typeof(bool));
            foreach (string column in new[] { "RealName", "FileCatalog", "DisplayType", "ChangeDesc" })
                tbfilelst.Columns.Add(column);
            DataView old = TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog,DisplayType from TBFileForm");
            List<string> kept = new List<string>();
            foreach (DataRowView row in dyFileInfo.GetTBFileTender())
            {
                string name = row["RealName"].ToString(), catalog = row["FileCatalog"].ToString();
                // An existing material matches on FileName and DisplayType; the catalog plays no
                // part in the match.
                DataRowView same = old.Cast<DataRowView>().FirstOrDefault(o => o["FileName"].ToString() == name && o["DisplayType"].ToString() == row["DisplayType"].ToString());
                if (same != null)
                {
                    // '★' joins name and catalog into one key; the deletion pass at 502 looks old
                    // rows up by the same pair.
                    kept.Add(name + "★" + catalog);
                    // A null BinFile counts as empty content.
                    byte[] content = row["BinFile"] as byte[] ?? new byte[0];
                    string path = TBContext.ProjectFileInfo.GetFile(name, catalog);
                    // && binds tighter than ||. A match is skipped when the stored file has the
                    // same bytes, or when there is no stored file and the new content is empty;
                    // otherwise it is listed as 修改.
                    if (!string.IsNullOrEmpty(path) && File.ReadAllBytes(path).SequenceEqual(content) || string.IsNullOrEmpty(path) && content.Length == 0)
                        continue;
                }
                // Only rows that are new or changed reach here; same == null marks new ones.
                tbfilelst.Rows.Add(true, name, catalog, row["DisplayType"], same == null ? "新增" : "修改");
            }
            // Old materials whose name and catalog no new row kept are listed as 删除.
            foreach (DataRowView row in old)
                if (!kept.Contains(row["FileName"] + "★" + row["FileCatalog"]))
                    tbfilelst.Rows.Add(true, row["FileName"], row["FileCatalog"], row["DisplayType"], "删除");
            dgvChange.DataSource = tbfilelst;
            foreach (DataGridViewColumn column in dgvChange.Columns)
                column.ReadOnly = column.Name != "NeedChange";
            dgvChange.Columns["NeedChange"].HeaderText = "更新";
            dgvChange.Columns["RealName"].HeaderText = "材料名称";
            // FileCatalog and DisplayType are hidden but stay in tbfilelst for the import.
            dgvChange.Columns["FileCatalog"].Visible = dgvChange.Columns["DisplayType"].Visible = false;
            dgvChange.Columns["ChangeDesc"].HeaderText = "变更";
        }
    }
}
