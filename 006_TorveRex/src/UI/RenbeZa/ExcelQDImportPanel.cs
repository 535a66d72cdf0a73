/*
 * Hosts the main panel of a GalneNix.MainForm inside this control so that an Excel
 * bill-of-quantities project can be started, reopened, saved and cleared for the current tender
 * project. The constructor looks up the form, hides its panel inside panel1 and subscribes to its
 * item-clear event. Init must run after TBContext and FileCatalog are set: it reopens a stored
 * project. btnExcleQD_Click instead builds the tender bill XML from the project store and starts a
 * new one. tsbtnClearAll_Click undoes both, deleting related reports and stored files and
 * resetting the UI. All paths share the temp file "Excel清单工程.etcp" under TemplateTmpPath, and they
 * keep IsUsed and the 'isslexcelused' row of ProjectInforEx in step with each other.
 */
using DelSole.DotZLibCompressor;
using GalneNix;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Common;
using AlvorioWinLib.Common;
using System;
using System.IO;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// ExcelQDImportPanel 的摘要说明
    /// </summary>
    public class ExcelQDImportPanel : UserControl
    {
        /// <summary>
        /// Passed unchanged as the region argument of every StartTB call made by this control.
        /// </summary>
        public string DQInfo = "210";
        public ExcelQDImportPanel(string DQXMMC)
        {
            InitializeComponent();
            this.Dqxmmc = DQXMMC;
            // The hosted form is found by name together with the key passed in; only its main
            // panel is shown here, never the form itself.
            exelmainFrm = new GalneNix.Bizlogic.Common().GetFrm("MainForm", null, DQXMMC) as GalneNix.MainForm;

            // Clearing items inside the hosted form is routed to exelmainFrm_ItemClearHandler,
            // which raises RemoveAllQD and deletes the stored files for OpenNodeName.
            exelmainFrm.ItemClearHandler += new EventHandler(exelmainFrm_ItemClearHandler);
            Panel pannel = exelmainFrm.GetMainPanel();

            // Kept hidden until a project has been started, so that only the two start buttons in
            // panel1 are visible.
            pannel.Visible = false;
            panel1.Controls.Add(pannel);

        }

        /// <summary>
        /// Forwarded as the last argument of StartTB.
        /// </summary>
        public string Dqxmmc;
        /// <summary>
        /// Raised by btnQDImport_Click; the subscriber performs the actual bill-file import.
        /// </summary>
        public event EventHandler useQDFileclick;
        /// <summary>
        /// Raised both by tsbtnClearAll_Click and by the hosted form's item-clear event.
        /// </summary>
        public event EventHandler RemoveAllQD;
        /// <summary>
        /// 投标上下文
        /// </summary>
        public TBContext TBContext { get; set; }

        /// <summary>
        /// 获取excel清单是否在使用
        /// </summary>
        public bool IsUsed { get; set; }
        /// <summary>
        /// 文件目录,表示当前使用的工程
        /// </summary>
        public string FileCatalog { get; set; }

        /// <summary>
        /// 打开方式名称，在保存的时候用来删除之间的文件
        /// </summary>
        public string OpenNodeName { get; set; }

        private GalneNix.MainForm exelmainFrm;
        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init()
        {
            // Asks the project store for the saved Excel bill project of this catalog. Only when
            // that file exists on disk is the project reopened; otherwise only the toolbar is
            // shown.
            string lFile = TBContext.ProjectFileInfo.GetFile
                ("Excel清单工程", FileCatalog, EditFileType.EXCEL_QD, true);

            if (File.Exists(lFile))
            {
                // The stored file is moved, not copied, to the fixed temp name that
                // SaveProjectPath and tsbtnClearAll_Click also use, and any older copy there is
                // replaced.
                string file = TBContext.TemplateTmpPath + "Excel清单工程.etcp";
                if (File.Exists(file)) File.Delete(file);
                File.Move(lFile, file);
                lFile = file;
                string moban = TBContext.TemplateTmpPath + "清单.xml";
                string pdf = System.Windows.Forms.Application.StartupPath
                    + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
                // The first argument is empty because a reopened project needs no tender bill XML,
                // unlike in btnExcleQD_Click.
                exelmainFrm.StartTB(
                    "",
                    TBContext.ProjectFileInfo.CurrentProject.GCBH,
                    TBContext.ProjectFileInfo.CurrentProject.XiangMuMC,
                    TBContext.ProjectFileInfo.CurrentProject.TBDW,
                    TBContext.ProjectFileInfo.CurrentProject.XMType,
                    TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, this.DQInfo, lFile, pdf, moban, Dqxmmc);
                btnQDImport.Visible = false;
                btnExcleQD.Visible = false;
                exelmainFrm.GetMainPanel().Visible = true;
                IsUsed = true;
                // Writes the flag as an upsert. The row is updated when it exists and inserted
                // otherwise, so repeated calls never add a second row.
                if (TBContext.ProjectFileInfo.ExecuteToInt("Select Count(*) From ProjectInforEx Where KeyName = 'isslexcelused'") > 0)
                {
                    TBContext.ProjectFileInfo.ExecuteNonQuery("Update ProjectInforEx Set KeyValue = 'true' Where KeyName = 'isslexcelused'", null);
                }
                else
                {
                    TBContext.ProjectFileInfo.ExecuteNonQuery("Insert Into ProjectInforEx (KeyName,KeyValue) Values ('isslexcelused','true')", null);
                }
            }
            // Runs even when no saved project was found.
            this.toolStrip2.Visible = true;
        }

        /// <summary>
        /// Excel清单导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQDImport_Click(object sender, EventArgs e)
        {
            // With no subscriber the click does nothing.
            if (useQDFileclick != null)
            {
                useQDFileclick(this, e);
            }
        }

        private void btnExcleQD_Click(object sender, EventArgs e)
        {
            // Falls back to the temp project path when the store returns no path, so StartTB
            // creates the project there.
            string lFile = TBContext.ProjectFileInfo.GetFile
                ("Excel清单工程", FileCatalog, EditFileType.EXCEL_QD, true);
            if (string.IsNullOrEmpty(lFile))
            {
                lFile = TBContext.TemplateTmpPath + "Excel清单工程.etcp";
            }
            string moban = TBContext.TemplateTmpPath + "清单.xml";
            string pdf = System.Windows.Forms.Application.StartupPath
                + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";

            string lFile2 = TBContext.TemplateTmpPath + "招标工程量清单.xml";
            // The highest ZBDYTimes value selects which round of stored tender files is read
            // below.
            int rep = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            //查询是否存在加密的清单
            byte[] bin = TBContext.ProjectFileInfo.GetFileByFileType("911", rep);
            // Type "911" is tried first; type "99" is used only when "911" is missing or empty.
            if (bin == null || bin.Length == 0)
            {
                bin = TBContext.ProjectFileInfo.GetFileByFileType("99", rep);
            }
            //查询是否存在未加密的清单
            if (File.Exists(lFile2))
            {
                File.Delete(lFile2);
            }

            // When neither stored type has content, the bill is read from disk. The folder is
            // named by the FileGuid of the PBZB.xml row of the same round, under TemplateSavaPath.
            if (bin == null || bin.Length == 0)
            {
                string sourceName = TBContext.ProjectFileInfo.ExecuteToString(@"select FileGuid from TBFiles where FileName='PBZB.xml' and  ZBDYTimes =" + rep.ToString());
                using (FileStream fs = new FileStream(TBContext.TemplateSavaPath + sourceName + @"\工程量清单.xml", FileMode.Open))
                {
                    bin = new byte[fs.Length];
                    fs.Read(bin, 0, bin.Length);
                }
            }
            File.WriteAllBytes(lFile2, bin);

            // Only for XMType "3" and only when the written file is zlib-compressed is a
            // decompressed copy made. If decompression fails or writes nothing, lFile2 keeps
            // pointing at the compressed file.
            if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3" && ComFunction.IsZlibFile(lFile2))
            {
                string sFile2 = TBContext.TemplateTmpPath + "招标解密清单.xml";

                if (File.Exists(sFile2))
                {
                    File.Delete(sFile2);
                }
                try
                {
                    DotZLib.Decompress(lFile2, sFile2);
                    if (File.Exists(sFile2))
                    {
                        lFile2 = sFile2;
                    }
                }
                catch { }

            }

            // The UI switch, the save and the flag update happen only when StartTB returns true.
            if (exelmainFrm.StartTB(
                lFile2,
                TBContext.ProjectFileInfo.CurrentProject.GCBH,
                TBContext.ProjectFileInfo.CurrentProject.XiangMuMC,
                TBContext.ProjectFileInfo.CurrentProject.TBDW,
                TBContext.ProjectFileInfo.CurrentProject.XMType,
                TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType,
                this.DQInfo,
                lFile, pdf, moban, Dqxmmc))
            {

                btnQDImport.Visible = false;
                btnExcleQD.Visible = false;
                exelmainFrm.GetMainPanel().Visible = true;

                // A copy with "2" appended (for example "Excel清单工程.etcp2") is what gets stored,
                // under the same name and catalog that Init's GetFile reads back.
                string lFile1 = lFile + "2";

                if (File.Exists(lFile1))
                {
                    File.Delete(lFile1);
                }
                File.Copy(lFile, lFile1);
                TBContext.ProjectFileInfo.SaveFile("Excel清单工程", FileCatalog, lFile1, EditFileType.EXCEL_QD, "");
                IsUsed = true;
                this.toolStrip2.Visible = true;
                if (TBContext.ProjectFileInfo.ExecuteToInt("Select Count(*) From ProjectInforEx Where KeyName = 'isslexcelused'") > 0)
                {
                    TBContext.ProjectFileInfo.ExecuteNonQuery("Update ProjectInforEx Set KeyValue = 'true' Where KeyName = 'isslexcelused'", null);
                }
                else
                {
                    TBContext.ProjectFileInfo.ExecuteNonQuery("Insert Into ProjectInforEx (KeyName,KeyValue) Values ('isslexcelused','true')", null);
                }
            }
        }

        private void tsbtnClearAll_Click(object sender, EventArgs e)
        {
            // Stops without changing anything unless the user confirms.
            if (!MsgBox.ShowQuestionOKCancel("确定删除清单文件吗？\r\n注：水利其他报表将同时删除!"))
            {
                return;
            }
            if (RemoveAllQD != null)
            {
                RemoveAllQD(this, e);
            }
            // fns and sfcs pair by index. For each report, the temp PDF, the stored PDF and the
            // TBFiles rows of the matching type in this catalog are removed; for example i = 0
            // pairs the first report name with "810". Both arrays hold ten entries.
            string[] fns = { "投标人生产电、风、水、砂石基础单价汇总表", "投标人生产混凝土配合比材料费表", "招标人供应材料价格汇总表"
                               , "投标人自行采购主要材料预算价格汇总表", "招标人提供施工机械台时(班)费汇总表", "投标人自备施工机械台时(班)费汇总表"
                               , "总价项目分解表", "工程单价计算表", "人工费单价汇总表", "水利其他报表" };
            string[] sfcs = { "810", "811", "812", "813", "814"
                ,"815","816","817","818","819"
          };

            for (int i = 0; i < fns.Length; i++)
            {
                string pdf = TBContext.GetTemplatePath() + @"\tmp\" + fns[i] + ".pdf";
                if (File.Exists(pdf))
                {
                    File.Delete(pdf);
                }
                TBContext.ProjectFileInfo.DeletePDF(fns[i], FileCatalog);
                // Single quotes in the catalog are doubled before being placed in the SQL, and a
                // null catalog is treated as empty.
                TBContext.ProjectFileInfo.ExecuteNonQuery("delete from TBFiles where FileType=" + sfcs[i] + " and FileCatalog='" + (this.FileCatalog ?? "").Replace("'", "''") + "'", null);
            }


            //删除新疆的excel清单
            this.TBContext.ProjectFileInfo.DeleteFiles("Excel清单工程", FileCatalog, "");

            // Deletes the files stored for the opening mode as well.
            this.TBContext.ProjectFileInfo.DeleteFiles(OpenNodeName, FileCatalog, "");

            // Returns the UI to its initial state: start buttons shown, hosted panel and toolbar
            // hidden.
            btnQDImport.Visible = true;
            btnExcleQD.Visible = true;
            exelmainFrm.GetMainPanel().Visible = false;
            toolStrip2.Visible = false;

            //删除投标结构
            TorveRex.Bizlogic.Common.FileOpi.Delete(TBContext.TemplateTmpPath + "Excel清单工程.etcp");
            // IsUsed and the 'isslexcelused' flag are both set to false, and the row is inserted
            // if it is missing.
            IsUsed = false;
            if (TBContext.ProjectFileInfo.ExecuteToInt("Select Count(*) From ProjectInforEx Where KeyName = 'isslexcelused'") > 0)
            {
                TBContext.ProjectFileInfo.ExecuteNonQuery("Update ProjectInforEx Set KeyValue = 'false' Where KeyName = 'isslexcelused'", null);
            }
            else
            {
                TBContext.ProjectFileInfo.ExecuteNonQuery("Insert Into ProjectInforEx (KeyName,KeyValue) Values ('isslexcelused','false')", null);
            }



        }


        /// <summary>
        /// 对外接口
        /// </summary>
        public string ConvertToXML()
        {
            // The old output is deleted first. The returned path is the same whether or not GenQD
            // has written the file.
            string moban2 = TBContext.TemplateTmpPath + "清单.xml";
            if (File.Exists(moban2))
            {
                File.Delete(moban2);
            }
            exelmainFrm.GenQD();

            return moban2;

        }


        /// <summary>
        /// 保存工程
        /// </summary>
        public void SaveProjectPath()
        {
            // Stores the current temp project in the same way btnExcleQD_Click does. File.Copy
            // throws if the temp project file does not exist.
            string lFile = TBContext.TemplateTmpPath + "Excel清单工程.etcp";

            string lFile1 = lFile + "2";

            if (File.Exists(lFile1))
            {
                File.Delete(lFile1);
            }
            File.Copy(lFile, lFile1);

            this.TBContext.ProjectFileInfo.SaveFile("Excel清单工程", FileCatalog, lFile1, EditFileType.EXCEL_QD, "");

        }

        /// <summary>
        /// 一定要调用该函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void exelmainFrm_ItemClearHandler(object sender, EventArgs e)
        {
            // Unlike tsbtnClearAll_Click, this leaves the buttons, IsUsed and the database flag
            // unchanged.
            if (RemoveAllQD != null)
            {
                RemoveAllQD(this, e);
            }
            this.TBContext.ProjectFileInfo.DeleteFiles(OpenNodeName, FileCatalog, "");
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tsbtnClearAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Panel panel1;
        protected Alvorio.CtlSkin.EpButton btnExcleQD;
        protected Alvorio.CtlSkin.EpButton btnQDImport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The toolbar starts hidden, and panel1 fills the control and holds the two start buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbtnClearAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnExcleQD = new Alvorio.CtlSkin.EpButton(this.components);
            this.btnQDImport = new Alvorio.CtlSkin.EpButton(this.components);
            this.toolStrip2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.Color.FromArgb(189, 219, 255);
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnClearAll,
            this.toolStripSeparator4});
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(805, 25);
            this.toolStrip2.TabIndex = 5;
            this.toolStrip2.Text = "toolStrip2";
            this.toolStrip2.Visible = false;
            // 
            // tsbtnClearAll
            // 
            this.tsbtnClearAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnClearAll.Name = "tsbtnClearAll";
            this.tsbtnClearAll.Size = new System.Drawing.Size(60, 22);
            this.tsbtnClearAll.Text = "删除清单";
            this.tsbtnClearAll.Click += new System.EventHandler(this.tsbtnClearAll_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExcleQD);
            this.panel1.Controls.Add(this.btnQDImport);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(805, 484);
            this.panel1.TabIndex = 6;
            // 
            // btnExcleQD
            // 
            this.btnExcleQD.BackColor = System.Drawing.Color.Transparent;
            this.btnExcleQD.BackgroundImage = TorveRex.UI.Properties.Resources.Excel清单导入;
            this.btnExcleQD.BaseColor = System.Drawing.Color.Transparent;
            this.btnExcleQD.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnExcleQD.DownBack = null;
            this.btnExcleQD.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExcleQD.Location = new System.Drawing.Point(305, 189);
            this.btnExcleQD.MouseBack = null;
            this.btnExcleQD.Name = "btnExcleQD";
            this.btnExcleQD.NormlBack = null;
            this.btnExcleQD.Size = new System.Drawing.Size(163, 53);
            this.btnExcleQD.TabIndex = 3;
            this.btnExcleQD.UseVisualStyleBackColor = false;
            this.btnExcleQD.Click += new System.EventHandler(this.btnExcleQD_Click);
            // 
            // btnQDImport
            // 
            this.btnQDImport.BackColor = System.Drawing.Color.Transparent;
            this.btnQDImport.BackgroundImage = TorveRex.UI.Properties.Resources.清单文件导入;
            this.btnQDImport.BaseColor = System.Drawing.Color.Transparent;
            this.btnQDImport.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnQDImport.DownBack = null;
            this.btnQDImport.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnQDImport.Location = new System.Drawing.Point(305, 84);
            this.btnQDImport.MouseBack = null;
            this.btnQDImport.Name = "btnQDImport";
            this.btnQDImport.NormlBack = null;
            this.btnQDImport.Size = new System.Drawing.Size(163, 53);
            this.btnQDImport.TabIndex = 2;
            this.btnQDImport.UseVisualStyleBackColor = false;
            this.btnQDImport.Click += new System.EventHandler(this.btnQDImport_Click);
            // 
            // ExcelQDImportPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(189, 219, 255);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip2);
            this.Name = "ExcelQDImportPanel";
            this.Size = new System.Drawing.Size(805, 484);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
