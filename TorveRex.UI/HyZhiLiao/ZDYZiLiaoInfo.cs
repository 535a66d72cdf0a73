/*
 * Lists the catalogue entries below this node's catalogue in the left tree. For a chosen menu
 * code, it writes an HTML table page from a template or, if none is found, from a built-in
 * three-column layout. LoadTree falls back to the base tree when nothing matches. GetHTMLPath sets
 * TableName first, looks for the template in the project's template-code folder and then the area
 * folder, and passes the text through ExpandRows before saving.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TorveRex.UI.HyZhiLiao
{
    /// <summary>
    /// 自定义资料：节点的子菜单（TBFileForm 中目录在本节点之下的菜单）列在左边，Tag 为“编码★标题”；
    /// 挑选材料后按选中的记录生成该菜单的表格页（区域模板 TbWordFile\编码.html，没有时为序号、名称、链接三列）。
    /// </summary>
    [Bizlogic.TBUI("23", false)]
    public class ZDYZiLiaoInfo : HyZhiLiaoInfo
    {
        protected override void LoadTree()
        {
            treeView.Nodes.Clear();
            // The pattern FileCatalog + ".%" matches every deeper catalogue. For catalogue 3 it
            // matches 3.1 and 3.1.2, but not 3 or 31. Single quotes are doubled so they stay
            // inside the SQL literal.
            DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog from TBFileForm where FileCatalog like '" + FileCatalog.Replace("'", "''") + ".%' order by FileCatalog");
            foreach (DataRowView row in dv)
                treeView.Nodes.Add(new TreeNode(row["FileName"].ToString()) { Tag = row["FileName"].ToString(), Name = row["FileCatalog"].ToString() });
            if (treeView.Nodes.Count == 0)
                base.LoadTree();
        }

        /// <summary>
        /// 生成菜单 RealName 的表格页 tmpFile\RealName.html：编码 NodeType 的模板中带 {{表达式}} 的行按选中的记录展开，
        /// 标题为 NodeCatalogy；没有时为空。
        /// </summary>
        protected override string GetHTMLPath(string tmpFile, string RealName, string NodeType, string NodeCatalogy)
        {
            TableName = HyZhiLiaoManage.GetTableName(NodeType);
            // An empty table name means the code is not an integrity-database category, so the
            // base page is used.
            if (string.IsNullOrEmpty(TableName))
                return base.GetHTMLPath(tmpFile, RealName, NodeType, NodeCatalogy);
            string dir = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\";
            string template = dir + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + NodeType + ".html";
            if (!File.Exists(template))
                template = dir + NodeType + ".html";
            // The default row binds the category's name column. Code A1 gives {{@root.Pmname}},
            // and an unknown code gives {{@root.MC}}.
            string html = File.Exists(template) ? File.ReadAllText(template, Encoding.UTF8)
                : "<html><head><meta charset=\"utf-8\"></head><body><h3>" + Html(NodeCatalogy)
                  + "</h3><table border=\"1\"><tr><th>序号</th><th>名称</th><th>扫描件</th></tr><tr><td>{{@root.xh}}</td><td>{{@root." + HyZhiLiaoManage.GetNameColumn(NodeType) + "}}</td><td><a href=\"{{@root.url}}\">点击查看</a></td></tr></table></body></html>";
            // tmpFile is joined without a separator, so it must already end with one.
            string path = tmpFile + RealName + ".html";
            File.WriteAllText(path, ExpandRows(html), Encoding.UTF8);
            return path;
        }
    }
}
