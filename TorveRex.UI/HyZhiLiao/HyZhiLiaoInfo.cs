/*
 * Lists the depth-1 NetZiLiao categories in a tree and, on selection, shows that node's imported
 * PDF or its HTML form in the browser. Selecting a node sets TableName, which the pick button
 * needs. The button opens ZhiLiaoSelector on that table and, after OK, rewrites the form by
 * repeating each table row that holds {{...}} once per chosen record. The rewritten form is saved
 * into the project and the node's PDF is deleted, so ConvertToPDF has to build a new PDF from the
 * saved form.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic;

namespace TorveRex.UI.HyZhiLiao
{
    /// <summary>
    /// 会员资料：节点要求的资料分类（NetZiLiao 一级分类，编码 CLBM，如 A1 项目经理）列在左边；选中后显示该节点的
    /// 网页表单。挑选材料时从同步下来的诚信库表中选出记录，再把表单模板中带 {{表达式}} 的表格行按选中的
    /// 记录逐行展开（表达式由 GetCellValue 取值），存入工程并显示。
    /// </summary>
    public class HyZhiLiaoInfo : BaseForm
    {
        protected TreeView treeView;
        protected UserControls.HtmlBrowser webBrowser;
        protected EpButton epbtnSel;
        /// <summary>当前分类的诚信库表及附加条件</summary>
        protected string TableName = "", tblwhere = "";
        /// <summary>选中记录的扫描件（IsNode=2 的行）</summary>
        protected DataView PicItemdv;
        /// <summary>当前显示的节点及其目录</summary>
        protected string SubNodeName, NodeFileCatalog;

        public HyZhiLiaoInfo()
        {
            treeView = new TreeView { Dock = DockStyle.Left, Width = 220, HideSelection = false };
            treeView.AfterSelect += (s, e) => ShowNode();
            webBrowser = new UserControls.HtmlBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            epbtnSel = new EpButton { Text = "挑选材料", Size = new System.Drawing.Size(90, 26), Location = new System.Drawing.Point(6, 4) };
            epbtnSel.Click += (s, e) => epbtnSel_Click(s, e);
            Panel top = new Panel { Dock = DockStyle.Top, Height = 34 };
            top.Controls.Add(epbtnSel);
            mainPanel.Controls.Add(webBrowser);
            mainPanel.Controls.Add(treeView);
            mainPanel.Controls.Add(top);
        }

        public override void ShowLoad()
        {
            // Selecting the first node raises AfterSelect, so the first category's form is shown
            // without a click.
            LoadTree();
            if (treeView.Nodes.Count > 0)
                treeView.SelectedNode = treeView.Nodes[0];
        }

        /// <summary>节点要求的资料分类；招标文件没有列出时只有节点本身</summary>
        protected virtual void LoadTree()
        {
            treeView.Nodes.Clear();
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select CLBM,CLMC from NetZiLiao where Depth=1 order by CLBM"))
            {
                string name = GetCLBM(row["CLBM"].ToString());
                // The tag joins code and name with ★, e.g. A1★项目经理. Because the base GetCLBM
                // returns "", the node text is the CLMC name.
                treeView.Nodes.Add(new TreeNode(name == "" ? row["CLMC"].ToString() : name) { Tag = row["CLBM"] + "★" + row["CLMC"] });
            }
            if (treeView.Nodes.Count == 0)
                treeView.Nodes.Add(new TreeNode(OpenNodeName) { Tag = OpenNodeName });
        }

        /// <summary>当前分类的编码（Tag 中 ★ 之前的部分）</summary>
        protected string SelectedCode
        {
            // Split on ★ returns the whole tag when the tag has no ★, so a plain tag is its own
            // code.
            get { return treeView.SelectedNode == null || treeView.SelectedNode.Tag == null ? "" : treeView.SelectedNode.Tag.ToString().Split('★')[0]; }
        }

        private void ShowNode()
        {
            TreeNode node = treeView.SelectedNode;
            // Nodes built by LoadTree have no Name, so they map to OpenNodeName and FileCatalog. A
            // named node uses its own Text and Name instead.
            SubNodeName = string.IsNullOrEmpty(node.Name) ? OpenNodeName : node.Text;
            NodeFileCatalog = string.IsNullOrEmpty(node.Name) ? FileCatalog : node.Name;
            // An empty table name marks a form that is filled in by hand; the pick button checks
            // for this.
            TableName = HyZhiLiaoManage.GetTableName(SelectedCode);
            // A node with an imported PDF and no saved form shows the PDF; otherwise it shows the
            // HTML form. An empty result shows nothing.
            string path = GetDocPath(TBContext.TemplateTmpPath, SubNodeName, SelectedCode, NodeFileCatalog);
            if (path == "")
                path = GetHTMLPath(TBContext.TemplateTmpPath, SubNodeName, SelectedCode, NodeFileCatalog);
            if (path != "")
            {
                TBContext.CopyTempCtyle();
                webBrowser.Url = new Uri(path);
            }
        }

        /// <summary>挑选当前分类的材料，按选中的记录生成表单，存入工程</summary>
        protected virtual void epbtnSel_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(TableName))
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("表单不需要挑选，直接填写");
                return;
            }
            ZhiLiaoSelector selector = new ZhiLiaoSelector { TBContext = TBContext, CLBM = SelectedCode, TableName = TableName, tbwhere = tblwhere, TagName = treeView.SelectedNode.Text };
            if (selector.ShowDialog() != DialogResult.OK)
                return;
            // GetHTMLPath first copies any saved form over the temporary file, so the rows are
            // expanded in the last saved form.
            string path = GetHTMLPath(TBContext.TemplateTmpPath, OpenNodeName, SelectedCode, FileCatalog);
            if (path == "")
                return;
            FillTable(path);
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, path, "0", "");
            // The old PDF no longer matches the rewritten form, so it is removed and ConvertToPDF
            // has to build a new one.
            TBContext.ProjectFileInfo.DeletePDF(OpenNodeName, FileCatalog);
            webBrowser.Url = new Uri(path);
        }

        /// <summary>把表单中带 {{表达式}} 的表格行按 TableName 中选中的记录逐行展开</summary>
        protected void FillTable(string path)
        {
            // Reads and writes UTF-8 in place, so the temporary file itself ends up holding the
            // expanded form.
            File.WriteAllText(path, ExpandRows(File.ReadAllText(path, Encoding.UTF8)), Encoding.UTF8);
        }

        /// <summary>html 中带 {{表达式}} 的表格行，按 TableName 中选中的记录（IsNode=0 且 IsChoose）逐行展开</summary>
        protected string ExpandRows(string html)
        {
            // A tblwhere of "and A=1" is appended after a space, and "A=1" after " and ". Either
            // gives " where IsNode=0 and IsChoose=true and A=1".
            string where = " where IsNode=0 and IsChoose=true" + (string.IsNullOrEmpty(tblwhere) ? "" : (tblwhere.TrimStart().StartsWith("and") ? " " : " and ") + tblwhere);
            DataView rootdv = TBContext.ProjectFileInfo.ExecuteDataView("select * from " + TableName + where);
            DataView itemdv = TBContext.ProjectFileInfo.ExecuteDataView("select * from " + TableName + " where IsNode=1");
            PicItemdv = TBContext.ProjectFileInfo.ExecuteDataView("select * from " + TableName + " where IsNode=2");
            // The pattern starts at a <tr with no later <tr before the {{, so it takes the row
            // that holds the placeholder, and stops lazily at that row's </tr>. Each such row is
            // replaced by one copy per chosen record; with no chosen records, the row disappears.
            return Regex.Replace(html, @"<tr\b(?:(?!<tr\b)[\s\S])*?\{\{[\s\S]*?</tr>", row =>
            {
                StringBuilder rows = new StringBuilder();
                for (int i = 0; i < rootdv.Count; i++)
                    rows.Append(Regex.Replace(row.Value, @"\{\{(.+?)\}\}", m => Html(GetCellValue(rootdv, itemdv, i, m.Groups[1].Value.Trim()))));
                return rows.ToString();
            }, RegexOptions.IgnoreCase);
        }

        /// <summary>text as HTML text (&amp; &lt; &gt; &quot; escaped)</summary>
        protected static string Html(string text)
        {
            // & is replaced first, so the entities added afterwards are not escaped again. Null
            // gives "", and "a<b" gives "a&lt;b".
            return (text ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// 表达式的值：@root.列 取第 index 条记录的列（xh 为序号），@projectinfor.列 取工程信息，其余取点后的列名（表中没有该列时为空，如区域不给扫描件链接 url 时）。
        /// </summary>
        protected virtual string GetCellValue(DataView rootdv, DataView Itemdv, int index, string val)
        {
            if (rootdv == null || index >= rootdv.Count)
                return "";
            if (val.StartsWith("@projectinfor."))
                return TBContext.ProjectFileInfo.ExecuteToString("select " + val.Substring("@projectinfor.".Length) + " from ProjectInfor");
            // The column is the text after the first dot, or the whole expression when there is no
            // dot: "@root.xh" gives "xh", and "Name" gives "Name".
            string column = val.Substring(val.IndexOf('.') + 1);
            if (column.ToLower() == "xh")
                return (index + 1).ToString();
            // A missing column gives "", and a DBNull value also becomes "" through
            // Convert.ToString.
            return rootdv.Table.Columns.Contains(column) ? Convert.ToString(rootdv[index][column]) : "";
        }

        /// <summary>节点已有的 PDF（导入文档的节点）；没有时为空</summary>
        public virtual string GetDocPath(string tmpFile, string RealName, string NodeType, string NodeCatalogy)
        {
            string pdf = TBContext.ProjectFileInfo.GetPDFFile(RealName, NodeCatalogy);
            // A saved form (type "0") takes priority, so the PDF is returned only when the PDF
            // exists and no saved form does.
            return File.Exists(pdf) && !File.Exists(TBContext.ProjectFileInfo.GetFile(RealName, NodeCatalogy, "0", true, 0)) ? pdf : "";
        }

        /// <summary>
        /// 节点表单的临时文件 tmpFile\RealName.html：工程中保存的，没有时取招标文件中的表单（PBZB 的 TBFileMx），
        /// 再没有时取区域的模板（TbWordFile\招标模板代码\分类.html、TbWordFile\分类.html）；都没有时为空。
        /// </summary>
        protected virtual string GetHTMLPath(string tmpFile, string RealName, string NodeType, string NodeCatalogy)
        {
            string temp = tmpFile + RealName + ".html";
            string saved = TBContext.ProjectFileInfo.GetFile(RealName, NodeCatalogy, "0", true, 0);
            // Any saved form replaces the temporary file on each call, unless ComFunction.IsWord
            // is true for it.
            if (File.Exists(saved) && !ComFunction.IsWord(saved))
                File.Copy(saved, temp, true);
            // The file at PbzbPath is used only when no temporary form exists yet. The TBFileMx
            // whose FileCatalog matches supplies Base64 content, which is written only if it is
            // longer than 2 bytes and IsWord is false for it.
            if (!File.Exists(temp) && File.Exists(TBContext.ProjectFileInfo.PbzbPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(TBContext.ProjectFileInfo.PbzbPath);
                XmlElement mx = doc.SelectSingleNode("/XiangMuInfo/BiaoShu/TBFileTender/TBFileMx[@FileCatalog='" + NodeCatalogy + "']") as XmlElement;
                byte[] b = mx == null || mx.GetAttribute("FileBase64") == "" ? null : Convert.FromBase64String(mx.GetAttribute("FileBase64"));
                if (b != null && b.Length > 2 && !ComFunction.IsWord(b))
                    File.WriteAllBytes(temp, b);
            }
            string dir = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\";
            // Templates are tried in this order, and the first existing one wins, because each
            // later copy is skipped once temp exists.
            foreach (string template in new[] { dir + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + NodeType + ".html", dir + NodeType + ".html", dir + RealName + ".html" })
                if (!File.Exists(temp) && File.Exists(template))
                    TBContext.FileOpi.Copy(template, temp, false);
            if (File.Exists(temp))
                return temp;
            // Callers treat "" as nothing to show or save.
            AlvorioWinLib.Common.MsgBox.ShowError("该模板类型不存在，请与公司客服联系!");
            return "";
        }

        /// <summary>资料分类编码对应的名称；区域没有给出时为空（用招标文件中的名称）</summary>
        protected virtual string GetCLBM(string CLBM)
        {
            // The base version returns "", so node text falls back to CLMC; derived forms can map
            // codes to names.
            return "";
        }

        /// <summary>把表单转成 PDF 存入工程（保存的表单复制为 节点名.html：转换按扩展名选转换方式）</summary>
        public override void ConvertToPDF()
        {
            string saved = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0), html = TBContext.TemplateTmpPath + OpenNodeName + ".html";
            if (File.Exists(saved))
                File.Copy(saved, html, true);
            else
                html = GetHTMLPath(TBContext.TemplateTmpPath, OpenNodeName, SelectedCode, FileCatalog);
            string pdf = TBContext.TemplateTmpPath + FileCatalog + ".pdf";
            // A non-empty return is error text. Throwing it skips SavePDF, so a failed conversion
            // saves no PDF into the project.
            string err = new TorveRex.Bizlogic.Common.ZtbFileExternalProxy().ConvertFile2PDF(html, pdf, false);
            if (!string.IsNullOrEmpty(err))
                throw new Exception(err);
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdf);
        }
    }
}
