/*
 * Hosts an external Excel bill-building tool inside a panel and keeps the tool's project file in
 * step with the project store. One button only raises useQDFileclick for the host. The other
 * builds a project from the tender bill and starts the tool. MainFrm creates the tool lazily and
 * adds its panel hidden; Start shows it only when StartTB succeeds. The working file is always
 * ProjectFile in the temp folder. SaveProjectPath stores a copy of it, and ConvertToXML asks the
 * tool to write the bill XML, which needs the tool already started by Init or the Excel button.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI.QDManage
{
    /// <summary>
    /// Excel 清单面板：在清单页里嵌入 Excel 清单编制工具（GalneNix 的主窗体）。用户可以改为导入清单文件
    /// （useQDFileclick），或用 Excel 编制：由招标清单建立 Excel 清单工程（Excel清单工程，类型 108）并存入工程，
    /// 之后由工具生成清单 XML（ConvertToXML）。删除清单时通知 RemoveAllQD。
    /// </summary>
    public class ExcelQDImportPanel : UserControl
    {
        /// <summary>
        /// The node name and file type under which the Excel project is stored in the project.
        /// </summary>
        private const string ProjectNode = "Excel清单工程", ProjectType = EditFileType.EXCEL_QD;
        private GalneNix.MainForm exelmainFrm;
        private readonly ToolStrip toolStrip2;
        private readonly Panel panel1;
        protected EpButton btnExcleQD, btnQDImport;

        public event EventHandler useQDFileclick;
        public event EventHandler RemoveAllQD;
        public TBContext TBContext { get; set; }
        /// <summary>Excel 清单是否在用</summary>
        public bool IsUsed { get; set; }
        public string FileCatalog { get; set; }
        /// <summary>清单节点名，删除清单时一起删除它的文件</summary>
        public string OpenNodeName { get; set; }
        /// <summary>交给清单工具的地区信息</summary>
        public string DQInfo = "";

        public ExcelQDImportPanel()
        {
            BackColor = Color.FromArgb(189, 219, 255);
            panel1 = new Panel { Dock = DockStyle.Fill };
            btnQDImport = new EpButton { BackgroundImage = Properties.Resources.清单文件导入, Location = new Point(305, 84), Size = new Size(163, 53) };
            btnExcleQD = new EpButton { BackgroundImage = Properties.Resources.Excel清单导入, Location = new Point(305, 189), Size = new Size(163, 53) };
            // Does nothing when no host has subscribed.
            btnQDImport.Click += (s, e) => useQDFileclick?.Invoke(this, e);
            btnExcleQD.Click += btnExcleQD_Click;
            ToolStripButton clear = new ToolStripButton("删除清单");
            clear.Click += tsbtnClearAll_Click;
            // The delete toolbar stays hidden until Init runs or the tool starts.
            toolStrip2 = new ToolStrip { Visible = false, BackColor = BackColor };
            toolStrip2.Items.Add(clear);
            panel1.Controls.AddRange(new Control[] { btnExcleQD, btnQDImport });
            Controls.Add(panel1);
            Controls.Add(toolStrip2);
        }

        /// <summary>
        /// TemplateTmpPath is joined without a separator, so it must end with one.
        /// </summary>
        private string ProjectFile { get { return TBContext.TemplateTmpPath + ProjectNode + ".etcp"; } }

        /// <summary>清单编制工具（区域 TBContext.Area 的主窗体），第一次用到时建立，其主面板放在本面板中</summary>
        private GalneNix.MainForm MainFrm
        {
            get
            {
                if (exelmainFrm != null)
                    return exelmainFrm;
                // The tool's main form is obtained from its factory for the current area.
                exelmainFrm = (GalneNix.MainForm)new GalneNix.Bizlogic.Common().GetFrm("MainForm", null, TBContext.Area);
                // When the tool clears its items, the host is told first and then the open node's
                // files are deleted. The Excel project and button state are not touched here.
                exelmainFrm.ItemClearHandler += (s, e) =>
                {
                    RemoveAllQD?.Invoke(this, e);
                    TBContext.ProjectFileInfo.DeleteFiles(OpenNodeName, FileCatalog, "");
                };
                Panel main = exelmainFrm.GetMainPanel();
                // Kept hidden until StartTB succeeds.
                main.Visible = false;
                panel1.Controls.Add(main);
                return exelmainFrm;
            }
        }

        /// <summary>已有 Excel 清单工程时打开它</summary>
        public void Init()
        {
            string file = TBContext.ProjectFileInfo.GetFile(ProjectNode, FileCatalog, ProjectType, true);
            if (File.Exists(file))
            {
                // The stored file may live elsewhere; it is copied to the fixed ProjectFile path
                // that Start hands to the tool.
                if (file != ProjectFile)
                    File.Copy(file, ProjectFile, true);
                // Started with an empty tender path; the tool is given the existing project
                // through ProjectFile.
                Start("");
            }
            // The delete toolbar is shown even when no stored project exists.
            toolStrip2.Visible = true;
        }

        /// <summary>由招标清单（类型 911，没有时 99）建立 Excel 清单工程</summary>
        private void btnExcleQD_Click(object sender, EventArgs e)
        {
            // Uses the latest revision number found in TBFiles.
            int times = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            byte[] bin = TBContext.ProjectFileInfo.GetFileByFileType("911", times);
            if (bin == null || bin.Length == 0)
                bin = TBContext.ProjectFileInfo.GetFileByFileType("99", times);
            string zbqd = TBContext.TemplateTmpPath + "招标工程量清单.xml";
            // The old tender file is removed first, so a tender bill missing in both types leaves
            // no file and Start gets a path that does not exist.
            AlvorioWinLib.Common.FileOpi.Delete(zbqd);
            if (bin != null && bin.Length > 0)
                File.WriteAllBytes(zbqd, bin);
            if (Start(zbqd))
                SaveProjectPath();
        }

        private bool Start(string zbqd)
        {
            string pdfDll = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
            var project = TBContext.ProjectFileInfo.CurrentProject;
            // This first use of MainFrm creates the tool, so exelmainFrm is non-null from here on.
            if (!MainFrm.StartTB(zbqd, project.GCBH, project.XiangMuMC, project.TBDW, project.XMType, project.BiaoDuanType, DQInfo,
                ProjectFile, pdfDll, TBContext.TemplateTmpPath + "清单.xml", TBContext.Area))
                return false;
            btnQDImport.Visible = btnExcleQD.Visible = false;
            exelmainFrm.GetMainPanel().Visible = true;
            toolStrip2.Visible = IsUsed = true;
            return true;
        }

        /// <summary>删除 Excel 清单工程和清单节点的文件，回到选择导入方式</summary>
        private void tsbtnClearAll_Click(object sender, EventArgs e)
        {
            // Cancel leaves everything unchanged.
            if (!AlvorioWinLib.Common.MsgBox.ShowQuestionOKCancel("确定删除清单文件吗？"))
                return;
            // The host is notified before the stored files are deleted.
            RemoveAllQD?.Invoke(this, e);
            TBContext.ProjectFileInfo.DeleteFiles(ProjectNode, FileCatalog, "");
            TBContext.ProjectFileInfo.DeleteFiles(OpenNodeName, FileCatalog, "");
            AlvorioWinLib.Common.FileOpi.Delete(ProjectFile);
            btnQDImport.Visible = btnExcleQD.Visible = true;
            toolStrip2.Visible = IsUsed = false;
            // The tool may never have been created, as when neither Init nor the Excel button
            // started it.
            if (exelmainFrm != null)
                exelmainFrm.GetMainPanel().Visible = false;
        }

        /// <summary>由 Excel 清单工程生成清单 XML，返回其路径</summary>
        public string ConvertToXML()
        {
            string xml = TBContext.TemplateTmpPath + "清单.xml";
            // The old XML is removed first, so the returned path exists only if GenQD writes it.
            AlvorioWinLib.Common.FileOpi.Delete(xml);
            exelmainFrm.GenQD();
            return xml;
        }

        /// <summary>Excel 清单工程存入工程</summary>
        public void SaveProjectPath()
        {
            // The store receives a copy with "2" appended, such as Excel清单工程.etcp2, not
            // ProjectFile itself.
            string copy = ProjectFile + "2";
            File.Copy(ProjectFile, copy, true);
            TBContext.ProjectFileInfo.SaveFile(ProjectNode, FileCatalog, copy, ProjectType, "");
        }
    }
}
