/*
 * Shows one DataView row per list entry, with the selected row's PDF in the viewer control. When
 * IsQianZhang is set, it saves the signed file back to the project after each completed sign. The
 * list index is used directly as the row index into dv, so the list and dv must stay in the same
 * order. IsQianZhang is read only in the Shown handler, so callers set it after construction and
 * before showing the form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TorveRex.Bizlogic.Component;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// 查看或签章一组章节的 PDF：左边列出章节，右边显示所选章节；签章时查看控件签章完成（AfterSign）后
    /// 把签章后的文件存回工程。dv 的每行有 RealName、FileCatalog，或直接给出 PdfPath。
    /// </summary>
    public class SignfrmViewPDF : BaseForm
    {
        private readonly DataView dv;
        private readonly ListBox lstFiles;
        private readonly FileShowCtl fileShowCtl;

        /// <summary>是否签章（否则只查看、打印）</summary>
        public bool IsQianZhang { get; set; }

        public SignfrmViewPDF(DataView dv, TBContext context)
        {
            this.dv = dv;
            TBContext = context;
            Text = "查看/签章投标文件";
            Size = new System.Drawing.Size(900, 640);
            lstFiles = new ListBox { Dock = DockStyle.Left, Width = 200 };
            foreach (DataRowView drv in dv)
                lstFiles.Items.Add(drv["RealName"].ToString());
            lstFiles.SelectedIndexChanged += (s, e) => ShowSelected();
            fileShowCtl = new FileShowCtl { Dock = DockStyle.Fill };
            fileShowCtl.AfterSign += fileShowCtl_AfterSign;
            mainPanel.Controls.Add(fileShowCtl);
            // Added after the Fill control, so the list docks on the left first and the viewer
            // takes the space that is left.
            mainPanel.Controls.Add(lstFiles);
            Shown += (s, e) =>
            {
                Text = IsQianZhang ? "签章投标文件" : "查看投标文件";
                fileShowCtl.CanHandSignFile = IsQianZhang;
                // Selecting index 0 raises SelectedIndexChanged, which shows the first row's PDF;
                // an empty view leaves the viewer blank.
                if (lstFiles.Items.Count > 0)
                    lstFiles.SelectedIndex = 0;
            };
        }

        private string PdfPath(DataRowView drv)
        {
            // When the table has a PdfPath column, that column is used instead of the path built
            // from RealName and FileCatalog.
            return drv.Row.Table.Columns.Contains("PdfPath") ? drv["PdfPath"].ToString()
                : TBContext.ProjectFileInfo.GetPDFFile(drv["RealName"].ToString(), drv["FileCatalog"].ToString());
        }

        private void ShowSelected()
        {
            if (lstFiles.SelectedIndex >= 0)
                fileShowCtl.ShowFile(PdfPath(dv[lstFiles.SelectedIndex]), true);
        }

        private void fileShowCtl_AfterSign(object sender, EventArgs e)
        {
            // View-only mode never saves, even if the control raises AfterSign.
            if (!IsQianZhang || lstFiles.SelectedIndex < 0)
                return;
            DataRowView drv = dv[lstFiles.SelectedIndex];
            TBContext.ProjectFileInfo.SaveSignedPDF(drv["RealName"].ToString(), drv["FileCatalog"].ToString(), fileShowCtl.strNewFileName, "");
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closes the viewer's open file before the base closing logic runs.
            fileShowCtl.CloseFile();
            base.OnFormClosing(e);
        }
    }
}
