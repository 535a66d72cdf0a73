/*
 * Builds a tree of the tender's rounds, from the newest clarification round down to round 0, the
 * tender file itself. Each round lists its basic information, its scoring method, the documents
 * named in its PBZB file and its drawings from the CADFile table. Each leaf node's Tag is a
 * "kind★name★round" string, and selecting a node decodes it to choose what fills the right panel:
 * an information grid, the region's scoring panel, a file viewer or a download panel. Importing a
 * clarification file checks that it belongs to this bid section, picks its round, has the user
 * confirm the changed materials, imports it, then closes and reopens the project through module
 * codes.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using LorroLin.ViewZBFile;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Component;
using TorveRex.Bizlogic.Entities;
using TorveRex.Bizlogic.global;

namespace LorroLin
{
    /// <summary>
    /// 查看招标文件: per round (the tender file, then each clarification file) its basic information, its scoring
    /// method, its documents and its drawings; a node shows its content on the right. A clarification file is
    /// imported from here (the project is then saved and opened again).
    /// </summary>
    public class frmViewZBFile : frmBase
    {
        protected TreeView tvZBFile;
        protected Panel panContent;
        protected ToolStripButton toolbtnImportDY;
        protected ToolStripButton toolbtnExpQD;
        protected ToolStripSeparator toolStripSeparator1;
        protected ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// One dialog is reused for every import; its Title, Filter and FileName are set again
        /// before each use.
        /// </summary>
        protected OpenFileDialog dlgDYFile = new OpenFileDialog();
        /// <summary>
        /// Holds the last viewer shown, so that it can be closed before the panel's content is
        /// replaced.
        /// </summary>
        protected FileShowCtl fileShowCtl;
        protected DownLoadFile downLoadFile;
        protected PBBF pbbf;

        public frmViewZBFile()
        {
            Text = "查看招标文件";
            ToolStrip toolStrip = new ToolStrip();
            toolbtnImportDY = new ToolStripButton("导入答疑文件");
            toolbtnImportDY.Click += (s, e) => toolbtnImportDY_Click(s, e);
            toolbtnExpQD = new ToolStripButton("导出工程量清单");
            toolbtnExpQD.Click += (s, e) => frmHomeBase.OpenFormByModuleCode("M_ExpQD", null);
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripSeparator2 = new ToolStripSeparator();
            toolStrip.Items.AddRange(new ToolStripItem[] { toolbtnImportDY, toolStripSeparator1, toolbtnExpQD, toolStripSeparator2 });
            tvZBFile = new TreeView { Dock = DockStyle.Left, Width = 240, HideSelection = false };
            panContent = new Panel { Dock = DockStyle.Fill };
            mainPanel.Controls.Add(panContent);
            mainPanel.Controls.Add(new Splitter { Dock = DockStyle.Left });
            mainPanel.Controls.Add(tvZBFile);
            mainPanel.Controls.Add(toolStrip);
        }

        public override void ShowLoad()
        {
            // The export button and the separator after it are shown only when the context allows
            // exporting the bill.
            toolbtnExpQD.Visible = toolStripSeparator1.Visible = TBContext.CanExpQD;
            tvZBFile.Nodes.Clear();
            ProjectInfor project = TBContext.ProjectFileInfo.CurrentProject;
            // Round 0 is the tender file. With two imported clarification files, maxtimes is 2, so
            // the loop builds rounds 2, 1 and 0, and the latest round comes first.
            int maxtimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            DataView cadFiles = TBContext.ProjectFileInfo.ExecuteDataView("select * from CADFile");
            for (int times = maxtimes; times >= 0; times--)
            {
                // Rounds above 0 are clarification files; round 0 is named the qualification
                // review file when IsZGYS is 1, and the tender file otherwise.
                string text = times > 0 ? "答疑文件（第" + times + "次）" : project.IsZGYS == 1 ? "资格审查文件" : "招标文件";
                TreeNode round = tvZBFile.Nodes.Add(text);
                round.Tag = times;
                // The middle part is left empty, so the tag still splits into three parts and
                // parts[2] can hold the round for the handler.
                round.Nodes.Add(new TreeNode(project.IsZGYS == 1 ? "项目基本信息" : "招标基本信息") { Tag = "ProjectInfor★★" + times });
                // The scoring-method node is left out when IsShowPBBF is "1".
                if (BasicDB.Instance.IsShowPBBF != "1")
                    round.Nodes.Add(new TreeNode("评标办法") { Tag = "PBBF★PBZB.xml★" + times });
                string pbzb = TBContext.ProjectFileInfo.GetPBZBFile(times);
                if (!string.IsNullOrEmpty(pbzb))
                    foreach (DataRowView row in ZBFileInfo.CreateInstance(TBContext.Area, "").GetZBFileTenderFromPBZB(File.ReadAllBytes(pbzb)))
                    {
                        string fileName = row["FileName"].ToString();
                        // The documents come from the PBZB file's tender list. XML entries are
                        // skipped, and the tag carries the RealName used to fetch the file.
                        if (!fileName.ToLower().EndsWith(".xml"))
                            round.Nodes.Add(new TreeNode(Path.GetFileNameWithoutExtension(fileName)) { Tag = "TbFiles★" + row["RealName"] + "★" + times });
                    }
                // The filter only tests whether this round has any drawings at depth 2. It is then
                // cleared, because BindTuZhiTree filters by depth and round itself and also needs
                // the depth-1 folder rows.
                cadFiles.RowFilter = "NodeDepth=2 and ZBDYTimes=" + times;
                if (cadFiles.Count > 0)
                {
                    cadFiles.RowFilter = "";
                    BindTuZhiTree(cadFiles, round.Nodes.Add("设计图纸"), times);
                }
            }
            tvZBFile.ExpandAll();
            // The handler is attached before the first selection, so that selection fills the
            // panel.
            tvZBFile.AfterSelect += treeView1_AfterSelect;
            // The first child of the first round node is the basic information of the newest
            // round.
            tvZBFile.SelectedNode = tvZBFile.Nodes[0].Nodes[0];
        }

        /// <summary>The drawings of a round under parent: each folder (depth 1) with its drawings (depth 2).</summary>
        protected void BindTuZhiTree(DataView dv, TreeNode parent, int times)
        {
            // The view is scanned in full for each folder, so a drawing is placed only under the
            // folder whose Realxh equals its MotherXh in the same round.
            foreach (DataRowView folder in dv)
            {
                if (folder["NodeDepth"].ToString() != "1" || folder["ZBDYTimes"].ToString() != times.ToString())
                    continue;
                TreeNode folderNode = parent.Nodes.Add(folder["RealName"].ToString());
                foreach (DataRowView cad in dv)
                    if (cad["NodeDepth"].ToString() == "2" && cad["ZBDYTimes"].ToString() == times.ToString() && cad["MotherXh"].ToString() == folder["Realxh"].ToString())
                        folderNode.Nodes.Add(new TreeNode(cad["RealName"].ToString())
                        {
                            Tag = (cad["IsUrl"].ToString() == "1" ? "CADFileUrl★" + cad["FileName"] : "CADFile★" + cad["RealName"]) + "★" + times
                        });
            }
        }

        protected virtual void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Round nodes carry an int tag and folder nodes carry none. Neither holds ★, so
            // selecting them leaves the panel as it is.
            string tag = Convert.ToString(tvZBFile.SelectedNode.Tag);
            if (!tag.Contains("★"))
                return;
            // The open viewer is closed before its control is removed from the panel.
            if (fileShowCtl != null)
                fileShowCtl.CloseFile();
            panContent.Controls.Clear();
            // For example, "TbFiles★a.pdf★1" splits into TbFiles, a.pdf and 1, so the file a.pdf
            // is looked up in round 1.
            string[] parts = tag.Split('★');
            int times = int.Parse(parts[2]);
            switch (parts[0])
            {
                case "ProjectInfor":
                    InitZBInfor();
                    break;
                case "PBBF":
                    InitPBBFPanel();
                    pbbf.InitData(TBContext.ProjectFileInfo.GetPBZBFile(times));
                    break;
                case "TbFiles":
                    ShowFile(TBContext.ProjectFileInfo.GetFile(parts[1], "-1", true, times));
                    break;
                case "CADFileUrl":
                    // For a linked drawing, the stored FileName is handed to the viewer as its
                    // URL.
                    InitFileShowCtl("6", parts[1]);
                    break;
                case "CADFile":
                    // Rows are matched by RealName and by round, compared as text, and only rows
                    // with binary content are used. The content is written under TemplateTmpPath
                    // and shown from there.
                    foreach (DataRowView cad in TBContext.ProjectFileInfo.ExecuteDataView("select RealName,ZBDYTimes,BinFile from CADFile"))
                        if (cad["RealName"].ToString() == parts[1] && cad["ZBDYTimes"].ToString() == parts[2] && cad["BinFile"] is byte[])
                        {
                            string file = TBContext.TemplateTmpPath + ComFunction.ReplaceFileName(parts[1]);
                            File.WriteAllBytes(file, (byte[])cad["BinFile"]);
                            ShowFile(file);
                        }
                    break;
            }
        }

        /// <summary>Shows a file in the viewer, or offers it for download when the viewer cannot show it.</summary>
        private void ShowFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                MsgBox.ShowWarning("文件不存在！");
                return;
            }
            string type = ComFunction.GetFileTypeByFileName(path);
            // File types "4", "7" or an unknown type go to the download panel; the viewer is used
            // for the others.
            if (type == "4" || type == "7" || string.IsNullOrEmpty(type))
            {
                InitDownLoadFile();
                downLoadFile.downFilePath = path;
                return;
            }
            InitFileShowCtl(type, "");
            fileShowCtl.ShowFile(path, true);
        }

        protected void InitFileShowCtl(string fileType, string url)
        {
            panContent.Controls.Clear();
            fileShowCtl = new FileShowCtl(fileType, url) { Dock = DockStyle.Fill };
            panContent.Controls.Add(fileShowCtl);
        }

        protected void InitDownLoadFile()
        {
            panContent.Controls.Clear();
            downLoadFile = new DownLoadFile { Dock = DockStyle.Fill };
            panContent.Controls.Add(downLoadFile);
        }

        /// <summary>The scoring-method panel of the region (TorveRex.UI.&lt;area&gt;.ViewZBFile.PBBF when it has one).</summary>
        protected void InitPBBFPanel()
        {
            panContent.Controls.Clear();
            // GetExtType is given the region's type name for its own PBBF panel.
            pbbf = TBContext.GetExtType<PBBF>("TorveRex.UI." + TBContext.Area + ".ViewZBFile.PBBF", null);
            pbbf.Dock = DockStyle.Fill;
            panContent.Controls.Add(pbbf);
        }

        /// <summary>The tender's basic information.</summary>
        protected void InitZBInfor()
        {
            ProjectInfor project = TBContext.ProjectFileInfo.CurrentProject;
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                ColumnHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = System.Drawing.Color.White };
            grid.Columns.Add("Name", "");
            grid.Columns.Add("Value", "");
            grid.Rows.Add("项目名称", project.XiangMuMC);
            grid.Rows.Add("项目编号", project.XiangMuBM);
            grid.Rows.Add("标段编号", project.GCBH);
            grid.Rows.Add("标段名称", project.GCMC);
            grid.Rows.Add("建设单位", project.JSDW);
            grid.Rows.Add("招标代理", project.ZBDL);
            grid.Rows.Add("招标文件范本", project.UseZBTempName);
            // The grid is built completely before it replaces the panel's content.
            panContent.Controls.Clear();
            panContent.Controls.Add(grid);
        }

        /// <summary>
        /// 导入答疑文件: a clarification file of this bid section becomes the next round (a file imported before
        /// keeps its round); the user confirms the changed materials, then the project is saved and opened again.
        /// </summary>
        protected virtual void toolbtnImportDY_Click(object sender, EventArgs e)
        {
            dlgDYFile.Title = "导入答疑文件";
            // The filter lists the file kinds CF and CS taken from the basic database.
            dlgDYFile.Filter = "答疑文件、资审澄清文件|" + TBContext.BasicDB.GetAllFileFilter(new[] { "CF", "CS" });
            dlgDYFile.FileName = "";
            if (dlgDYFile.ShowDialog() != DialogResult.OK)
                return;
            ZBFileInfo dyFileInfo = ZBFileInfo.CreateInstance(TBContext.Area, "");
            try
            {
                // A file that cannot be parsed is logged, and tip NZB001 is shown instead of the
                // exception.
                dyFileInfo.InitFormFile(dlgDYFile.FileName);
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("答疑文件有问题，无法正常解析", ex);
                new MsgTips("NZB001").ShowDialog();
                return;
            }
            // The file's BiaoDuanBM must equal the open project's GCBH.
            if (dyFileInfo.BiaoDuanBM != TBContext.ProjectFileInfo.CurrentProject.GCBH)
            {
                MsgBox.ShowWarning("导入的答疑文件不是本项目的，请确认后导入");
                return;
            }
            int dytimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            bool imported = false;
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select FileGuid from TBFiles"))
                imported |= row["FileGuid"].ToString() == dyFileInfo.ZBGuid;
            // If the highest round is 1, a new file becomes round 2. A file imported before, once
            // confirmed, takes the highest round stored under its guid, so it is imported again
            // into that round.
            if (!imported)
                dytimes++;
            else if (!MsgBox.ShowQuestionOKCancel("该答疑文件已经导入过，是否重新导入？"))
                return;
            else
                dytimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileGuid=@p0", dyFileInfo.ZBGuid);
            DYFileCompare dycmp = new DYFileCompare();
            dycmp.TBContext = TBContext;
            dycmp.dyFileInfo = dyFileInfo;
            // The materials the user confirms in this dialog (tbfilelst) are the ones passed to
            // the import.
            if (dycmp.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                TBContext.ProjectFileInfo.ImportDYFile(dyFileInfo, dytimes, dycmp.tbfilelst);
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("导入答疑文件失败！", ex);
                MsgBox.ShowError("导入答疑文件失败！" + ex.Message);
                return;
            }
            MsgBox.ShowInformation("导入成功!");
            // The path is read before closing, and the same path is passed to the close and open
            // modules so the project is reloaded with the new round.
            string openfile = TBContext.ProjectFilePathName;
            frmHomeBase.OpenFormByModuleCode("M_CloseProj", new object[] { openfile });
            frmHomeBase.OpenFormByModuleCode("M_OpenFile", new object[] { openfile });
        }
    }
}
