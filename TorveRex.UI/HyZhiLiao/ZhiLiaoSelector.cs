/*
 * Lets the user tick records of one integrity-database table and saves the ticks back. The
 * constructor only builds the controls. CLBM, TableName, tbwhere and TagName must be set before
 * the form loads, because the Load handler queries TableName and then passes these fields to
 * InitGrid. On OK, IsChoose is updated for each IsNode=0 row of dt, and the form closes with
 * DialogResult.OK.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Alvorio.CtlSkin;

namespace TorveRex.UI.HyZhiLiao
{
    /// <summary>
    /// 挑选材料：列出诚信库表 TableName 中的记录（IsNode=0，可加条件 tbwhere），勾选要用的，确定时写回 IsChoose。
    /// </summary>
    public class ZhiLiaoSelector : BaseForm
    {
        /// <summary>资料分类编码、诚信库表、附加条件、分类名称</summary>
        public string CLBM = "", TableName = "", tbwhere = "", TagName = "";
        protected GroupBox groupBox1;
        protected EpDataGridView dgBasicInfo;
        protected Label lblTitle;
        protected DataTable dt;
        protected EpButton btnOK;

        public ZhiLiaoSelector()
        {
            Text = "挑选材料";
            ClientSize = new Size(760, 460);
            dgBasicInfo = new EpDataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            groupBox1 = new GroupBox { Dock = DockStyle.Fill };
            groupBox1.Controls.Add(dgBasicInfo);
            lblTitle = new Label { Dock = DockStyle.Top, Height = 22 };
            btnOK = new EpButton { Text = "确定", Size = new Size(80, 26), Dock = DockStyle.Right };
            btnOK.Click += btnOK_Click;
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 32 };
            bottom.Controls.Add(btnOK);
            mainPanel.Controls.Add(groupBox1);
            mainPanel.Controls.Add(lblTitle);
            mainPanel.Controls.Add(bottom);
            // The lambda calls the virtual handler, so a subclass override runs instead.
            Load += (s, e) => ZhiShengSelector2_Load(s, e);
        }

        /// <summary>表达式 tbwhere 接在条件后（以 and 开头时接在 1=1 之后）</summary>
        protected string Where(string baseWhere)
        {
            if (string.IsNullOrEmpty(tbwhere))
                return baseWhere;
            // With tbwhere "Type=1" this gives "IsNode=0 and Type=1". With "and Type=1" only a
            // space is added. The check is case-sensitive.
            return baseWhere + (tbwhere.TrimStart().StartsWith("and") ? " " : " and ") + tbwhere;
        }

        protected virtual void ZhiShengSelector2_Load(object sender, EventArgs e)
        {
            dt = TBContext.ProjectFileInfo.ExecuteDataView("select * from " + TableName + " where " + Where("IsNode=0")).Table;
            string naName = "", badge = "";
            new HyZhiLiaoManage { TBContext = TBContext }.InitGrid(CLBM, ref TableName, dgBasicInfo, ref naName, ref badge);
            // A non-empty TagName replaces the category name that InitGrid returns.
            Text = groupBox1.Text = string.IsNullOrEmpty(TagName) ? naName : TagName;
            dgBasicInfo.DataSource = dt;
        }

        /// <summary>把勾选写回诚信库表</summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a pending checkbox edit to dt before the rows are read.
            dgBasicInfo.EndEdit();
            // A DBNull IsChoose is saved as false. One UPDATE is issued per record, keyed on Guid.
            foreach (DataRow row in dt.Select("IsNode=0"))
                TBContext.ProjectFileInfo.ExecuteNonQuery("update " + TableName + " set IsChoose=@p0 where Guid=@p1 and IsNode=0", Convert.ToBoolean(row["IsChoose"] == DBNull.Value ? false : row["IsChoose"]), row["Guid"].ToString());
            DialogResult = DialogResult.OK;
        }
    }
}
