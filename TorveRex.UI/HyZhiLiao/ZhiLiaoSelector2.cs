/*
 * Adds a right-hand panel to the material picker. Whenever the user enters a record row, the panel
 * lists that record's scan entries. RowEnter filters the shared dt to IsNode=1 rows with the
 * entered record's Guid, so dt must hold those rows as well as the records. The constructor also
 * adds a red label and a hidden multi-manager check box next to the OK button. ColContainsVal
 * tests a column for any value in a view. The static GetMeterialLink builds the query-string link
 * to one material on the material page.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI.HyZhiLiao
{
    /// <summary>
    /// 挑选材料（资料镜像方式）：左边是诚信库记录（IsNode=0），右边是所选记录的各类扫描件（IsNode=1，
    /// 已上传的 IsNode=2 标为勾）及其查看链接和有效期。
    /// </summary>
    public class ZhiLiaoSelector2 : ZhiLiaoSelector
    {
        protected GroupBox groupBox2;
        protected DataGridView dataGridView2;
        protected DataGridViewTextBoxColumn Column6;
        protected DataGridViewLinkColumn Column7;
        protected Label lblUnSM;
        /// <summary>项目经理可选多个</summary>
        protected CheckBox ckbMultXMJL;
        /// <summary>
        /// Images are loaded from the assembly resources when each form is created.
        /// </summary>
        protected Image gouImage = Properties.Resources.gou, kongImage = Properties.Resources.kong, warnImage = Properties.Resources.warn;

        public ZhiLiaoSelector2()
        {
            dataGridView2 = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false, ReadOnly = true, BackgroundColor = Color.White };
            Column6 = new DataGridViewTextBoxColumn { Name = "Column6", HeaderText = "有效期", DataPropertyName = "yxqShow", Width = 160 };
            Column7 = new DataGridViewLinkColumn { Name = "Column7", HeaderText = "扫描件", DataPropertyName = "ViewAddr", Width = 90 };
            dataGridView2.Columns.Add(new DataGridViewImageColumn { Name = "ChooseImg", HeaderText = "", DataPropertyName = "ChooseImg", Width = 30 });
            dataGridView2.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column5", HeaderText = "类别", DataPropertyName = "Type", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            dataGridView2.Columns.Add(Column6);
            dataGridView2.Columns.Add(Column7);
            groupBox2 = new GroupBox { Text = "扫描件", Dock = DockStyle.Right, Width = 330 };
            groupBox2.Controls.Add(dataGridView2);
            lblUnSM = new Label { Dock = DockStyle.Bottom, Height = 36, ForeColor = Color.Red };
            ckbMultXMJL = new CheckBox { Text = "多个项目经理", Dock = DockStyle.Left, Visible = false };
            mainPanel.Controls.Add(groupBox2);
            mainPanel.Controls.Add(lblUnSM);
            // The check box goes into the bottom panel that holds the OK button.
            btnOK.Parent.Controls.Add(ckbMultXMJL);
            // Keeps the grid to the columns that InitGrid defines rather than every column of dt.
            dgBasicInfo.AutoGenerateColumns = false;
            dgBasicInfo.RowEnter += (s, e) => dgBasicInfo_RowEnter(s, e);
        }

        /// <summary>右边列出所选记录的扫描件</summary>
        protected virtual void dgBasicInfo_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index, or a row with no bound DataRowView, clears the right-hand
            // panel.
            DataRowView drv = e.RowIndex < 0 ? null : dgBasicInfo.Rows[e.RowIndex].DataBoundItem as DataRowView;
            // Quotes in the Guid are doubled so the filter expression stays valid.
            dataGridView2.DataSource = drv == null ? null : new DataView(dt, "IsNode=1 and [Guid]='" + drv["Guid"].ToString().Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
        }

        /// <summary>视图中是否有一行的 col 列不为空</summary>
        protected bool ColContainsVal(DataView dv, string col)
        {
            // A column missing from the table counts as empty instead of throwing.
            if (!dv.Table.Columns.Contains(col))
                return false;
            foreach (DataRowView row in dv)
                if (!string.IsNullOrEmpty(Convert.ToString(row[col])))
                    return true;
            return false;
        }

        /// <summary>
        /// 资料镜像页（ShowZhiLiaoIP）上一份材料的链接：单位、记录、单位类型、资料编码、表名，及会员信息同步时间
        /// （stamptime，yyyy/MM/dd HH:mm:ss，空格记为 %20）。
        /// </summary>
        public static string GetMeterialLink(TBContext context, string danweiGuid, string tableGuid, string DanweiType, string CLBM, string TableName, string TableName2)
        {
            DateTime date;
            // If parsing fails, date stays DateTime.MinValue and is still sent.
            DateTime.TryParse(context.ProjectFileInfo.FetchHuiYuanInfoDate, out date);
            string url = context.BasicDB.ShowZhiLiaoIP;
            // A "?" is added unless the base address already ends with one. Only DanweiType is
            // escaped; the other values are appended as given.
            return url + (url.EndsWith("?") ? "" : "?") + "danweiguid=" + danweiGuid + "&clientguid=" + tableGuid + "&danweitype=" + Uri.EscapeDataString(DanweiType ?? "")
                + "&filecode=" + CLBM + "&tablename=" + TableName + "&tablename2=" + TableName2
                + "&stamptime=" + date.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo).Replace(" ", "%20");
        }
    }
}
