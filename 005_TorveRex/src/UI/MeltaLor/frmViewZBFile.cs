/*
 * Builds the document tree for a project. It first hides the export-list toolbar items for some
 * project flags, template codes and form counts. It then adds one parent node per ZBDYTimes round,
 * from the highest round down to 0. Each parent gets a basic-information node, an optional PBBF
 * node, one node per non-XML file listed in the PBZB data, and a drawings branch when CADFile has
 * depth-2 rows for that round. Child Tags join a kind, a name and the round with ★. The selection
 * handler is attached only after the tree is complete, and the first node is then selected.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DelSole.DotZLibCompressor;
using AlvorioWinLib.Common;
using System.IO;
using CCWin.SkinControl;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic;
using TorveRex.UI.QDManage;

namespace TorveRex.UI.MeltaLor
{
    [TBUI("-104", true)]

    public class frmViewZBFile : LorroLin.frmViewZBFile
    {
        public override void ShowLoad()
        {
            // The export button and its first separator are hidden when exporting is disabled,
            // when the project is a IsZGYS one, or when UseZBTempCode matches any code in this
            // list.
            if (
TBContext.CanExpQD == false
||
TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJZSGZH"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJZSGDJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLJL"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJDZKCSJZBFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJDZKCSJZBFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYTYMB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSSLZB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYSLZTB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBE"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDKCSJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJLZBWJFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJJL"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSSLJLZBFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKC"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTSLDZZBWJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLGCSGZBFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLDZSGJL"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZKCSJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPZHPGFX"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLDZJL"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLSGZTBFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPKCSJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLSG"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJ"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDSLSGFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPCQF"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCSGJL"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCDZZBTBSGFB"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSJJM"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJICSS-2018"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZZHPGTPF"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGLFB（JDSG）"
||
TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL(YSQZJ)")
            {
                toolbtnExpQD.Visible = false;
                toolStripSeparator1.Visible = false;

            }


            // Hides the export button when this query yields a count of zero, meaning there is no form
            // with DisplayType 3.
            DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select count(*) from TBFileForm where DisplayType=3");
            // Checking dv.Count first keeps dv[0][0] from being read on an empty view.
            if (dv.Count == 0 || Convert.ToInt32(dv[0][0]) == 0)
            {
                toolbtnExpQD.Visible = false;
                toolStripSeparator2.Visible = false;
            }

            // For this template, the second separator is also hidden, not only the first one
            // hidden above.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLJL")
            {
                toolbtnExpQD.Visible = false;
                toolStripSeparator2.Visible = false;
            }

            tvZBFile.Nodes.Clear();
            // isDy is true when at least one row has filetype 107 in round 0, and it only changes
            // the round-0 label.
            int maxtimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            bool isDy = TBContext.ProjectFileInfo.ExecuteToInt("SELECT count(*) from tbfiles where filetype=107 and zbdytimes=0") > 0;
            // Rounds are added newest first, so with maxtimes = 2 the parents are rounds 2, 1 and
            // 0, in that order, and Nodes[0] is round 2.
            for (int Times = maxtimes; Times >= 0; Times--)
            {
                string DYStr = string.Empty;
                // For round 0 the label is chosen from IsZGYS first, then replaced when isDy is
                // true.
                if (Times == 0)
                {
                    if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
                    {
                        DYStr = "资格审查文件";
                    }
                    else
                    {
                        DYStr = "招标文件";
                    }
                    if (isDy)
                    {
                        DYStr = "答疑文件";
                    }
                }
                else
                {
                    DYStr = "答疑文件（第" + Times + "次）";
                }
                TreeNode fatherTreeNode = tvZBFile.Nodes.Add(DYStr);
                fatherTreeNode.ImageIndex = 0;
                // The parent's Tag holds the round as a boxed int, while the child Tags hold it as
                // the last ★-separated text segment.
                fatherTreeNode.Tag = Times;

                TreeNode ErpointProjectInfo = new TreeNode();
                if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
                {
                    ErpointProjectInfo.Text = "项目基本信息";
                }
                else
                {
                    ErpointProjectInfo.Text = "招标基本信息";
                }
                // The middle segment is empty, for example "ProjectInfor★★2" for round 2.
                ErpointProjectInfo.Tag = "ProjectInfor★★" + Times;
                ErpointProjectInfo.ImageIndex = 1;
                ErpointProjectInfo.SelectedImageIndex = 1;
                fatherTreeNode.Nodes.Add(ErpointProjectInfo);

                TreeNode ErpointPBFALL;
                // The PBBF node is added for every value of IsShowPBBF except "1".
                if (BasicDB.Instance.IsShowPBBF != "1")
                {
                    ErpointPBFALL = new TreeNode();
                    ErpointPBFALL.Text = "评标办法";
                    ErpointPBFALL.ImageIndex = 1;
                    ErpointPBFALL.SelectedImageIndex = 1;
                    ErpointPBFALL.Tag = "PBBF★PBZB.xml★" + Times;
                    fatherTreeNode.Nodes.Add(ErpointPBFALL);
                }

                // The PBZB bytes are looked up as file type 199, then as type 105, then read from
                // PBZB.xml under TemplateSavaPath in the folder named by that round's FileGuid.
                byte[] PBfile = TBContext.ProjectFileInfo.GetFileByFileType("199", Times);
                if (PBfile == null || PBfile.Length == 0)
                {
                    PBfile = TBContext.ProjectFileInfo.GetFileByFileType("105", Times);
                }
                if (PBfile == null || PBfile.Length == 0)
                {
                    string fileGuid = TBContext.ProjectFileInfo.ExecuteToString("select FileGuid from TBFiles where FileName='PBZB.xml' and  ZBDYTimes =" + Times);
                    using (FileStream fs = new FileStream(TBContext.TemplateSavaPath + fileGuid + "\\PBZB.xml", FileMode.Open))
                    {
                        PBfile = new byte[fs.Length];
                        fs.Read(PBfile, 0, PBfile.Length);
                    }
                }
                ZBFileInfo tzbfi = ZBFileInfo.CreateInstance(TBContext.Area, "");
                DataView dv1 = tzbfi.GetZBFileTenderFromPBZB(PBfile);
                // Rows whose FileName ends in ".xml", compared case-insensitively, get no node.
                // The others are shown without their last extension, so "a.b.doc" shows as "a.b".
                foreach (DataRowView row in dv1)
                {
                    TreeNode H2Child = new TreeNode();
                    string fileName = row["FileName"].ToString();
                    if (!fileName.ToLower().EndsWith(".xml"))
                    {
                        if (fileName.Contains("."))
                        {
                            fileName = fileName.Substring(0, fileName.LastIndexOf("."));
                        }
                        string uploadFileName = row["Realname"].ToString();
                        if (uploadFileName.Contains("."))
                        {
                            uploadFileName = uploadFileName.Substring(0, uploadFileName.LastIndexOf("."));
                        }
                        H2Child.Text = fileName;
                        // The Tag keeps the full Realname, extension included, so the text and the
                        // Tag can differ.
                        H2Child.Tag = "TbFiles★" + row["Realname"].ToString() + "★" + Times;
                        H2Child.ImageIndex = 1;
                        H2Child.SelectedImageIndex = 1;
                        fatherTreeNode.Nodes.Add(H2Child);
                    }
                }
                // All CADFile rows are loaded once. The filter only decides whether this round
                // needs a drawings node, and it is cleared before BindTuZhiTree so that method
                // receives every row.
                DataView dvReferenceFiles = TBContext.ProjectFileInfo.ExecuteDataView("select * from CADFile");
                dvReferenceFiles.RowFilter = "NodeDepth=2 and ZBDYTimes='" + Times + "'";
                if (dvReferenceFiles.Count > 0)
                {
                    TreeNode ReferenceFileChildNote = fatherTreeNode.Nodes.Add("设计图纸");
                    ReferenceFileChildNote.ImageIndex = 1;
                    ReferenceFileChildNote.SelectedImageIndex = 1;
                    dvReferenceFiles.RowFilter = "";
                    BindTuZhiTree(dvReferenceFiles, ReferenceFileChildNote, Times);
                }
            }
            tvZBFile.ExpandAll();
            // The handler is attached after ExpandAll and before SelectedNode is set, so setting
            // the selection raises AfterSelect once for the chosen node.
            tvZBFile.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            //选中第一个树节点
            tvZBFile.SelectedNode = tvZBFile.Nodes[0].Nodes[0];
        }
    }
}
