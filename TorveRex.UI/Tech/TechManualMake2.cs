/*
 * Shows the tender's technical-section directories as a two-level tree, lists the files imported
 * under the selected directory, and displays the selected file's PDF. Selecting a tree node fills
 * the grid, and selecting a grid row loads that file's PDF into the viewer. Importing and deleting
 * write both TechTreeList1 and TechPDFFile, keyed by file name, and then call ClearPDF so the
 * node's merged PDF is rebuilt later. ConvertToPDF merges every registered PDF into one file for
 * this node.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic.Component;

namespace TorveRex.UI.Tech
{
    /// <summary>
    /// 技术标：左边是招标文件要求的技术标目录（TechTreeList），每个目录下列出导入的文件（TechTreeList1）；
    /// 在目录下导入文件（转成 PDF 后存为 TechPDFFile），选中文件显示其 PDF，可删除。
    /// </summary>
    [Bizlogic.TBUI("1", false)]
    [Bizlogic.TBUI("17", false)]
    public class TechManualMake2 : BaseForm
    {
        protected TreeView TechTree;
        protected EpButton epbtnInput, epBtnDel;
        protected OpenFileDialog openFileDialog1 = new OpenFileDialog { Title = "导入技术文件" };
        protected DataGridView dgvFiles;
        protected FileShowCtl fileShowCtl1;
        /// <summary>本节点的显示类型（文件大小、类型限制按它取）</summary>
        protected string DisplayType = "1";
        /// <summary>PDF 的临时目录</summary>
        protected string currentTemp;
        /// <summary>最近导入的文件名</summary>
        protected string CurrentName = "";
        /// <summary>导入后要重新选中的目录</summary>
        protected TreeNode selectNode;

        public TechManualMake2()
        {
            // HideSelection is false, so the selected directory stays highlighted while the grid
            // or viewer has focus.
            TechTree = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
            // The node text is the only key for a directory's files, so two directories with the
            // same name share one file list.
            TechTree.AfterSelect += (s, e) => { selectNode = e.Node; ShowDGV(e.Node.Text); };
            epbtnInput = new EpButton { Text = "导入文件", Size = new Size(90, 26), Location = new Point(6, 4) };
            epBtnDel = new EpButton { Text = "删除文件", Size = new Size(90, 26), Location = new Point(104, 4) };
            epbtnInput.Click += (s, e) => epbtnInput_Click(s, e);
            epBtnDel.Click += epBtnDel_Click;
            Panel top = new Panel { Dock = DockStyle.Top, Height = 34 };
            top.Controls.AddRange(new Control[] { epbtnInput, epBtnDel });
            // ReadOnly and AllowUserToAddRows=false keep the grid a pure list, so CurrentRow is
            // always a real data row.
            dgvFiles = new DataGridView { Dock = DockStyle.Top, Height = 150, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };
            dgvFiles.SelectionChanged += (s, e) => ShowSelectedPDF();
            fileShowCtl1 = new FileShowCtl { Dock = DockStyle.Fill };
            Panel right = new Panel { Dock = DockStyle.Fill };
            // The viewer is added before the grid, so the grid docks at the top and the viewer
            // fills the space below it.
            right.Controls.Add(fileShowCtl1);
            right.Controls.Add(dgvFiles);
            // The last control added is docked first, so the button bar spans the full width, the
            // tree sits on the left beneath it, and the right panel fills the rest.
            mainPanel.Controls.Add(right);
            mainPanel.Controls.Add(TechTree);
            mainPanel.Controls.Add(top);
        }

        public override void ShowLoad()
        {
            currentTemp = TBContext.TemplateTmpPath.TrimEnd('\\');
            // DisplayType is looked up from this node's name and catalog.
            DisplayType = TBContext.ProjectFileInfo.ExecuteToString("select DisplayType from TBFileForm where FileName=@p0 and FileCatalog=@p1", OpenNodeName, FileCatalog);
            LoadTree();
            // Setting SelectedNode raises AfterSelect, which fills the grid for the root directory
            // on load.
            if (TechTree.Nodes.Count > 0)
                TechTree.SelectedNode = TechTree.Nodes[0];
        }

        /// <summary>技术标目录树：TechTreeList 的一级目录及其二级目录</summary>
        protected void LoadTree()
        {
            TechTree.Nodes.Clear();
            // The tree root is the opened node itself; level1 starts as the root so that
            // second-level rows have a parent.
            TreeNode root = TechTree.Nodes.Add(OpenNodeName), level1 = root;
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select NodeName,NodeDepth from TechTreeList order by ID"))
            {
                // The root row (NodeDepth 0) is the node itself, already the tree's root.
                if (row["NodeDepth"].ToString() == "0")
                    continue;
                TreeNode node = new TreeNode(row["NodeName"].ToString());
                // A depth-2 row goes under the most recent depth-1 node, so the table order by ID
                // must list each depth-1 row before its children; deeper rows that arrive before
                // any depth-1 row land under the root.
                if (row["NodeDepth"].ToString() == "1")
                    root.Nodes.Add(level1 = node);
                else
                    level1.Nodes.Add(node);
            }
            TechTree.ExpandAll();
        }

        /// <summary>在 node 之下找到名为 name 的目录并选中；没有时选中 selectNode</summary>
        protected void GetSelectNode(TreeNode node, string name, TreeNode selectNode)
        {
            // Find runs depth-first from node itself and returns the first match, so the earlier
            // of two same-named directories wins.
            TreeNode found = Find(node, name);
            // The parameter selectNode shadows the field of that name; a missing directory falls
            // back to the argument.
            TechTree.SelectedNode = found ?? selectNode;
        }

        private static TreeNode Find(TreeNode node, string name)
        {
            if (node.Text == name)
                return node;
            foreach (TreeNode child in node.Nodes)
            {
                TreeNode found = Find(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>列出目录 treeName 下导入的文件</summary>
        protected void ShowDGV(string treeName)
        {
            // FileName is fetched alongside the display column so that the viewer and delete can
            // look rows up by it, and then it is hidden.
            dgvFiles.DataSource = TBContext.ProjectFileInfo.ExecuteDataView("select PFDInTree as 文件名称,FileName from TechTreeList1 where TreeName=@p0 order by ID", treeName);
            if (dgvFiles.Columns.Contains("FileName"))
                dgvFiles.Columns["FileName"].Visible = false;
        }

        private void ShowSelectedPDF()
        {
            // A rebind of the grid can raise SelectionChanged with no current row.
            if (dgvFiles.CurrentRow == null)
                return;
            string pdf = TBContext.ProjectFileInfo.GetTechPDFFile(dgvFiles.CurrentRow.Cells["FileName"].Value.ToString());
            // If the PDF is missing, the viewer keeps whatever it was showing.
            if (File.Exists(pdf))
                fileShowCtl1.ShowFile(pdf, true);
        }

        /// <summary>文件类型：1 PDF（含转换后的文档、图片），2 图纸（dwg、dwf）</summary>
        protected string GetFilTypeByFileName(string fileName)
        {
            string ext = Path.GetExtension(fileName).ToLower();
            // Example: "plan.DWG" lowers to ".dwg" and gives "2"; "a.docx" gives "1".
            return ext == ".dwg" || ext == ".dwf" ? "2" : "1";
        }

        /// <summary>文件的 PDF 存入技术标文档目录，登记到 TechPDFFile（Ehash 为所属目录）</summary>
        protected void SaveToTechPDFFile(string name, string fileType, string pdfPath, string treeName)
        {
            // The stored file is named without an extension, because callers pass the bare file
            // name.
            TBContext.ProjectFileInfo.SaveTechDoc(pdfPath, TBContext.TemplateTechDocPath + name);
            // Ehash holds the directory name, not a hash.
            TBContext.ProjectFileInfo.ExecuteNonQuery("insert into TechPDFFile (FileName,FileType,Ehash) values (@p0,@p1,@p2)", name, fileType, treeName);
        }

        /// <summary>技术标内容改了，合成的 PDF 作废</summary>
        protected void ClearPDF()
        {
            TBContext.ProjectFileInfo.DeletePDF(OpenNodeName, FileCatalog);
        }

        /// <summary>在选中的目录下导入一个 PDF 文件</summary>
        public virtual void epbtnInput_Click(object sender, EventArgs e)
        {
            TreeNode node = TechTree.SelectedNode;
            // Only PDFs can be imported, so every registered file has type "1".
            openFileDialog1.Filter = "PDF文件(*.pdf)|*.pdf";
            // With no selected directory, the dialog never opens.
            if (node == null || openFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            string name = Path.GetFileNameWithoutExtension(openFileDialog1.FileName);
            // The duplicate check spans all directories, because files are stored in one folder
            // under their bare name.
            if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TechTreeList1 where PFDInTree=@p0", name) > 0)
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("文件名称【" + name + "】已存在，请修改后上传！");
                return;
            }
            SaveToTechPDFFile(name, "1", openFileDialog1.FileName, node.Text);
            // The same name is written as both FileName and PFDInTree.
            TBContext.ProjectFileInfo.ExecuteNonQuery("insert into TechTreeList1(TreeName,NodeType,FileName,PFDInTree) values (@p0,1,@p1,@p1)", node.Text, name);
            ClearPDF();
            ShowDGV(node.Text);
        }

        /// <summary>删除选中的文件</summary>
        private void epBtnDel_Click(object sender, EventArgs e)
        {
            if (dgvFiles.CurrentRow == null || !AlvorioWinLib.Common.MsgBox.ShowQuestionYesNo("确定删除选中的文件吗？"))
                return;
            string name = dgvFiles.CurrentRow.Cells["FileName"].Value.ToString();
            // The shown document is closed before its file is deleted from disk.
            fileShowCtl1.CloseFile();
            TBContext.ProjectFileInfo.ExecuteNonQuery("delete from TechTreeList1 where FileName=@p0", name);
            TBContext.ProjectFileInfo.ExecuteNonQuery("delete from TechPDFFile where FileName=@p0", name);
            AlvorioWinLib.Common.FileOpi.Delete(TBContext.TemplateTechDocPath + name);
            ClearPDF();
            // With no selected node, the grid is bound to the empty directory "" and shows
            // nothing.
            ShowDGV(TechTree.SelectedNode == null ? "" : TechTree.SelectedNode.Text);
        }

        /// <summary>把各目录下的文件按目录顺序合成本节点的 PDF</summary>
        public override void ConvertToPDF()
        {
            string files = "<files>";
            int i = 0;
            // Files are merged in TechPDFFile ID order, not in tree order.
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select FileName from TechPDFFile where FileType='1' order by ID"))
                files += "<file id='" + i++ + "' bname='" + row["FileName"] + "'>" + TBContext.ProjectFileInfo.GetTechPDFFile(row["FileName"].ToString()) + "</file>";
            string pdf = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
            string err = TorveRex.Bizlogic.Common.MergePdfFiles.MergePDF(pdf, files + "</files>", false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
            // On a merge error the exception stops the save, so the old record stays in place.
            if (!string.IsNullOrEmpty(err))
                throw new Exception(err);
            // The node is recorded with an empty path, and its merged PDF is stored by SavePDF.
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, "", "0", "");
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdf);
        }
    }
}
