/*
 * Maps material category codes to integrity-database tables through a fixed lookup table of code,
 * table, display name and name column. Find compares one column case-insensitively and treats null
 * as empty. InitGrid resolves a row by code, then by table, and otherwise builds one from its
 * arguments. It returns the table, display name and code through ref parameters and rebuilds the
 * grid's three columns. InitGrid2 maps a table back to its code and then reuses InitGrid.
 * GetZhiliaoUpInfo lists required materials that have no uploaded file.
 */
using System.Data;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI
{
    /// <summary>
    /// 会员资料（诚信库）：资料分类编码 CLBM 与同步下来的诚信库表的对照，挑选材料时的表格列，以及未上传的必备资料。
    /// 诚信库表的记录分三级：IsNode=0 记录本身（Guid、DanWeiGuid、MC、IsChoose、shdate），IsNode=1 其各类扫描件
    /// （Type、yxq），IsNode=2 已上传的扫描件文件（Type、FileID）。
    /// </summary>
    public class HyZhiLiaoManage
    {
        /// <summary>编码、表、名称、名称列</summary>
        private static readonly string[][] Tables =
        {
            new[] { "A0", "QyXinYongList", "投标人基本情况信息", "DWName" },
            new[] { "A1", "QyPMList", "项目经理基本信息", "Pmname" },
            new[] { "A2", "QyAQSCList", "安全生产考核合格信息", "Name" },
            new[] { "A3", "QyXMManageList", "项目管理人员信息", "Name" },
            new[] { "A5", "QyYeJiList", "业绩信息", "XMname" },
        };

        public TBContext TBContext { get; set; }

        /// <summary>
        /// Returns the first matching row, or null when none matches.
        /// </summary>
        private static string[] Find(int column, string value)
        {
            foreach (string[] t in Tables)
                if (t[column].Equals(value ?? "", System.StringComparison.OrdinalIgnoreCase))
                    return t;
            return null;
        }

        /// <summary>资料分类的诚信库表；不是诚信库资料时为空</summary>
        public static string GetTableName(string CLBM)
        {
            string[] t = Find(0, CLBM);
            return t == null ? "" : t[1];
        }

        /// <summary>资料分类的诚信库表中记录名称的列（如项目经理的 Pmname）；不是诚信库资料时为 MC</summary>
        public static string GetNameColumn(string CLBM)
        {
            string[] t = Find(0, CLBM);
            return t == null ? "MC" : t[3];
        }

        /// <summary>按资料分类设好挑选表格的列：选择、名称、审核日期；TableName 为空时按分类取表</summary>
        public void InitGrid(string CLBM, ref string TableName, DataGridView dgv, ref string naName, ref string Badge)
        {
            // Fallback example: CLBM "B7" with TableName "X" gives {B7, X, X, MC}, so the header
            // shows X and the grid binds MC.
            string[] t = Find(0, CLBM) ?? Find(1, TableName) ?? new[] { CLBM, TableName, TableName, "MC" };
            // A caller's non-empty TableName is kept even when the code maps to another table.
            if (string.IsNullOrEmpty(TableName))
                TableName = t[1];
            naName = t[2];
            Badge = t[0];
            dgv.AutoGenerateColumns = false;
            // Columns are cleared first so repeated calls do not add duplicates.
            dgv.Columns.Clear();
            dgv.Columns.Add(new DataGridViewCheckBoxColumn { Name = "IsChoose", HeaderText = "选择", DataPropertyName = "IsChoose", Width = 50 });
            // The column is always named MC whatever it binds. For A1 it binds Pmname under the
            // header 项目经理基本信息.
            dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = "MC", HeaderText = t[2], DataPropertyName = t[3], ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            dgv.Columns.Add(new DataGridViewTextBoxColumn { Name = "shdate", HeaderText = "审核日期", DataPropertyName = "shdate", ReadOnly = true, Width = 100 });
        }

        /// <summary>按诚信库表设好挑选表格的列，并给出其资料分类</summary>
        public void InitGrid2(out string CLBM, string TableName, DataGridView dgv, out string naName, out string Badge)
        {
            // An unknown table gives CLBM "". InitGrid then finds no row by code or by table and
            // uses its fallback row.
            string[] t = Find(1, TableName);
            CLBM = t == null ? "" : t[0];
            naName = "";
            Badge = "";
            InitGrid(CLBM, ref TableName, dgv, ref naName, ref Badge);
        }

        /// <summary>招标文件要求（NetZiLiao 中 NetType=1）而诚信库中没有上传扫描件的资料，一行一个</summary>
        public string GetZhiliaoUpInfo(TBContext context, string CLBM, string TableName)
        {
            string names = "";
            // Runs one count query per required material. It looks for IsNode=2 rows in
            // QyXinYongList whose Type equals that material's CLBM.
            foreach (DataRowView row in context.ProjectFileInfo.ExecuteDataView("select CLBM,CLMC from NetZiLiao where NetType=1 and Depth=2"))
                if (context.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList where IsNode=2 and Type=@p0", row["CLBM"].ToString()) == 0)
                    names += row["CLMC"] + "\r\n";
            // Drops the final line break: "a\r\nb\r\n" becomes "a\r\nb", and no missing items
            // gives "".
            return names.TrimEnd('\n').TrimEnd('\r');
        }
    }
}
