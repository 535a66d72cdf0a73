/*
 * Runs the bill-of-quantities page: importing a bill file, listing its project, converting it to
 * PDF and showing the PDFs. ShowLoad restores state from the project store, and a saved bill XML
 * becomes filePath. Import passes a chain of checks, any of which can stop it, then saves the file
 * under two node types and discards the old PDF. PDF generation uses filePath, or the Excel
 * panel's XML when that panel is in use. It loads the area plugin by reflection and maps the
 * plugin's progress into the 20–100 part of the progress bar. The Excel panel hooks are virtual
 * and empty here, so excelQDImportPanel stays null unless a subclass creates it.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Component;
using TorveRex.UI;
using TorveRex.UI.QDManage;

namespace TorveRex_UI.QDManage
{
    /// <summary>
    /// 工程量清单：导入投标清单（经 TBContext.QDContext 检查、取原始清单、取版本），列出其中的工程，
    /// 校验后由区域的清单插件（QDPDFWriterDlg.dll）转成 PDF，清单和 PDF 存入工程；
    /// 另有清单封面、总说明的查看页，及区域允许时的 Excel 清单导入面板。
    /// </summary>
    public class frmXMLQD : BaseForm
    {
        protected ToolStrip toolStrip1;
        protected ToolStripButton toolAdd, toolBtnSCQD;
        protected ToolStripLabel toolStripLabel2;
        protected TabControl tabUploadQD;
        protected TabPage tabSelectQD, tabPageCover, tabZongSM, tabPagePDF;
        protected DataGridView dgvList;
        protected FileShowCtl basePdf1, basePdf2, basePdfCover;
        protected ExcelQDImportPanel excelQDImportPanel;
        protected DataTable dt;
        /// <summary>当前的投标清单文件</summary>
        protected string filePath = "";
        /// <summary>总说明、封面的 PDF，转换清单时一起合入</summary>
        protected string SMPDFFile = "", CoverPDFFile = "";
        /// <summary>清单插件转换进度映射到进度条的起点和跨度</summary>
        protected int startPos, Percent = 100;
        /// <summary>是否允许用 Excel 编制清单</summary>
        public bool AllowExcelQDImport;

        public frmXMLQD()
        {
            Text = "工程量清单";
            toolAdd = new ToolStripButton("导入清单");
            toolBtnSCQD = new ToolStripButton("生成清单PDF");
            toolStripLabel2 = new ToolStripLabel { ForeColor = Color.Red };
            // The lambdas call virtual handlers, so subclass overrides receive the clicks.
            toolAdd.Click += (s, e) => toolAdd_Click(s, e);
            toolBtnSCQD.Click += (s, e) => toolBtnSCQD_Click(s, e);
            toolStrip1 = new ToolStrip { BackColor = Color.FromArgb(189, 219, 255) };
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolAdd, toolBtnSCQD, new ToolStripSeparator(), toolStripLabel2 });
            dgvList = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, BackgroundColor = Color.White };
            dgvList.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column1", HeaderText = "序号", DataPropertyName = "XH", Width = 60 });
            dgvList.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column3", HeaderText = "工程编号", DataPropertyName = "BH", Width = 200 });
            dgvList.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column4", HeaderText = "工程名称", DataPropertyName = "Name", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            basePdf1 = new FileShowCtl { Dock = DockStyle.Fill };
            basePdf2 = new FileShowCtl { Dock = DockStyle.Fill };
            basePdfCover = new FileShowCtl { Dock = DockStyle.Fill };
            // The import list is the first tab and the PDF the last; code shows the PDF by
            // selecting the last index.
            tabSelectQD = Page("导入清单", dgvList);
            tabPageCover = Page("清单封面", basePdfCover);
            tabZongSM = Page("总说明", basePdf1);
            tabPagePDF = Page("清单PDF", basePdf2);
            tabUploadQD = new TabControl { Dock = DockStyle.Fill };
            tabUploadQD.TabPages.AddRange(new[] { tabSelectQD, tabPageCover, tabZongSM, tabPagePDF });
            mainPanel.Controls.Add(tabUploadQD);
            mainPanel.Controls.Add(toolStrip1);
        }

        private static TabPage Page(string text, Control content)
        {
            TabPage page = new TabPage(text);
            page.Controls.Add(content);
            return page;
        }

        /// <summary>显示已转换的清单 PDF、封面、总说明和已导入的清单</summary>
        public override void ShowLoad()
        {
            // Returns early in the designer, before any TBContext access.
            if (DesignMode)
                return;
            toolStripLabel2.Text = TBContext.QDContext.GetQDTips();
            string path = TBContext.ProjectFileInfo.GetPDFFile(OpenNodeName, FileCatalog);
            if (File.Exists(path))
            {
                tabUploadQD.SelectedIndex = tabUploadQD.TabPages.Count - 1;
                basePdf2.ShowFile(path, true);
            }
            // The cover and notes paths are kept in fields because ConvertXML2PDF passes them to
            // the plugin, even when the files do not exist.
            CoverPDFFile = TBContext.ProjectFileInfo.GetPDFFile("清单封面", FileCatalog, "103");
            if (File.Exists(CoverPDFFile))
                basePdfCover.ShowFile(CoverPDFFile, false);
            SMPDFFile = TBContext.ProjectFileInfo.GetPDFFile("清单总说明", FileCatalog, "104");
            if (File.Exists(SMPDFFile))
                basePdf1.ShowFile(SMPDFFile, false);
            // A stored bill XML becomes the current file and fills the list.
            string xml = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0);
            if (File.Exists(xml))
            {
                filePath = xml;
                InitDataGrid(filePath);
            }
            InitExcelQDPanel();
            InitCultureUI(this);
        }

        /// <summary>
        /// 导入清单：清单检查（QDImportCheck）、取原始清单、版本须与招标清单一致、XSD 校验、确认，
        /// 通过后列出工程，保存为本节点的清单（类型 0）和投标原始清单（类型 330），清掉旧的 PDF。
        /// </summary>
        protected virtual void toolAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog { Title = "导入工程量清单", Multiselect = false };
            // An extension of "xml" gives the filter "清单文件(*.xml)|*.xml".
            string ext = TBContext.QDContext.GetEconTBFileFilter(TBContext.BasicDB.EconTBFileFilter, "");
            dlg.Filter = "清单文件(*." + ext + ")|*." + ext;
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                // Any non-empty message stops the import before anything is saved.
                string error = TBContext.QDContext.QDImportCheck(dlg.FileName);
                if (!string.IsNullOrEmpty(error))
                {
                    MsgBox.ShowError(error);
                    return;
                }
                // All later steps use the original bill derived from the chosen file, not the
                // chosen file itself.
                string orgFile = TBContext.QDContext.GetOrgEconTBFile(dlg.FileName);
                string version = "";
                // The imported bill's interface version must equal the version recorded for the
                // tender bill.
                if (TBContext.QDContext.CurrentQDInfo.ZBQDVersion != TBContext.QDContext.qdBase.GetQDVersion(orgFile, out version))
                {
                    MsgBox.ShowError("当前导入的清单与招标（答疑）清单接口不一致，请导入正确的清单！");
                    return;
                }
                // Because of short-circuiting, the user is asked to confirm only after the XSD
                // check passes.
                if (!XSDCheckQD(orgFile) || !ConfirmQD(orgFile))
                    return;
                filePath = orgFile;
                InitDataGrid(filePath);
                TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filePath, "0", "");
                TBContext.ProjectFileInfo.SaveFile("投标原始清单", FileCatalog, filePath, "330", "");
                // The existing PDF no longer matches the new bill, so it is removed.
                ClearGenPDF();
            }
            catch (Exception ex)
            {
                // Any failure clears filePath, so PDF generation then warns that no bill is
                // loaded.
                filePath = "";
                Golobal.Log.Error("接受清单出错", ex);
                MsgBox.ShowError("请导入正确清单:" + ex.Message);
            }
        }

        /// <summary>清单的 XSD 校验（区域的 XSDCheckArea）；不通过时提示前 300 个字</summary>
        protected virtual bool XSDCheckQD(string XMLPath)
        {
            string err = new ComFunction().CheckQDXML(TBContext, XMLPath, TBContext.BasicDB.XSDCheckArea, TBContext.ProjectFileInfo.CurrentProject.XMType,
                TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode);
            if (string.IsNullOrEmpty(err))
                return true;
            Golobal.Log.Error("工程量清单导入失败，清单校验不通过" + err);
            // A 450-character error shows its first 300 characters followed by "...".
            MsgBox.ShowError("导入失败:清单XML文件存在问题:\r\n" + (err.Length > 300 ? err.Substring(0, 300) + "..." : err));
            return false;
        }

        /// <summary>导入前由用户确认清单中的工程</summary>
        protected virtual bool ConfirmQD(string XMLPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XMLPath);
            // The count is the number of direct child nodes of the root element, and any comment
            // nodes are included.
            return MsgBox.ShowQuestionYesNo("清单校验通过，共 " + doc.DocumentElement.ChildNodes.Count + " 项内容，确定导入该清单吗？");
        }

        /// <summary>列出清单中的工程（JingJiBiao 的编号和名称）；文件不存在时清空</summary>
        protected virtual void InitDataGrid(string filePath)
        {
            // An empty or missing path, as RemoveAllQD passes, clears the list.
            if (!File.Exists(filePath))
            {
                dgvList.DataSource = null;
                return;
            }
            // The table is created once and then reused on every load.
            if (dt == null)
            {
                dt = new DataTable("List");
                dt.Columns.Add("XH");
                dt.Columns.Add("BH");
                dt.Columns.Add("Name");
            }
            dt.Clear();
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlElement root = doc.DocumentElement;
            // Only one row is listed, from the root's Xmbh and Xmmc attributes; a missing
            // attribute shows as empty.
            dt.Rows.Add("1", root.GetAttribute("Xmbh"), root.GetAttribute("Xmmc"));
            dgvList.DataSource = dt;
            dgvList.ClearSelection();
        }

        /// <summary>区域允许时的 Excel 清单面板；默认没有</summary>
        protected virtual void InitExcelQDPanel()
        {
        }

        /// <summary>显示 Excel 清单面板（或清单列表）</summary>
        protected virtual void ShowExcelQDPanel(bool show)
        {
            // If the panel sits on this tab the loop hides it too, which is why its visibility is
            // set afterwards.
            foreach (Control c in tabSelectQD.Controls)
                c.Visible = !show;
            excelQDImportPanel.Visible = show;
            if (!show)
                excelQDImportPanel.IsUsed = false;
        }

        protected virtual void tabUploadQD_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the Excel project whenever the tab changes while the panel is in use.
            if (excelQDImportPanel != null && excelQDImportPanel.IsUsed)
                excelQDImportPanel.SaveProjectPath();
        }

        protected virtual void excelQDImportPanel_RemoveAllQD(object sender, EventArgs e)
        {
            InitDataGrid("");
            ClearGenPDF();
        }

        protected virtual void excelQDImportPanel_useQDFileclick(object sender, EventArgs e)
        {
            // Runs the normal import and returns to the list only if the node now holds a file.
            toolAdd_Click(this, e);
            if (TBContext.ProjectFileInfo.ContainsFile(OpenNodeName, FileCatalog, ""))
                ShowExcelQDPanel(false);
        }

        /// <summary>清单换了，已生成的 PDF 作废</summary>
        protected void ClearGenPDF()
        {
            // The viewer is closed before the stored PDF is deleted.
            basePdf2.CloseFile();
            TBContext.ProjectFileInfo.DeletePDF(OpenNodeName, FileCatalog);
        }

        /// <summary>生成清单 PDF：Excel 面板在用时先由它生成清单，校验后转换、保存并显示</summary>
        protected virtual void toolBtnSCQD_Click(object sender, EventArgs e)
        {
            // Disabled for the run; the finally block re-enables it and ends the progress bar on
            // every exit, including the early returns.
            toolBtnSCQD.Enabled = false;
            try
            {
                if (excelQDImportPanel != null && excelQDImportPanel.IsUsed)
                {
                    // The Excel tool's XML replaces filePath and is stored as the node's bill
                    // before checking.
                    filePath = excelQDImportPanel.ConvertToXML();
                    TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filePath, "0", "");
                }
                if (!File.Exists(filePath))
                {
                    MsgBox.ShowWarning("未传入清单文件，无法生成!");
                    return;
                }
                TBContext.FireInitProcessBar("转换工程量清单", 0, 100, ProcessEventArgs.SowType.unknow, false);
                TBContext.FireDoProcess("清单校验", 20);
                if (!XSDCheckQD(filePath))
                    return;
                // The PDF is written to the temp folder under the node's name.
                string OutPDF = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
                string DebugInfo = "";
                // The tick is passed by reference so each save step measures only its own time.
                long tick = ComFunction.GetStartTick();
                ConvertXML2PDF(filePath, OutPDF);
                SaveXMLPDFFile(filePath, OutPDF, ref DebugInfo, ref tick);
                tabUploadQD.SelectedIndex = tabUploadQD.TabPages.Count - 1;
                basePdf2.ShowFile(OutPDF, true);
                MsgBox.ShowInformation("转换成功!");
                Golobal.Log.Debug("转换清单完成，用时情况如下：" + DebugInfo);
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("工程量清单转换失败:", ex);
                // Reflection wraps plugin exceptions in TargetInvocationException, so the inner
                // message is shown when there is one.
                MsgBox.ShowError("转换失败:" + (ex.InnerException ?? ex).Message);
            }
            finally
            {
                TBContext.FireProcessEnd();
                toolBtnSCQD.Enabled = true;
            }
        }

        /// <summary>生成投标文件时的转换：同“生成清单PDF”</summary>
        public override void ConvertToPDF()
        {
            // Takes the same path as the button, including its message boxes.
            toolBtnSCQD_Click(this, EventArgs.Empty);
        }

        /// <summary>由区域的清单插件 &lt;程序目录&gt;\&lt;区域&gt;\清单\QDPDFWriterDlg.dll 把清单（连同总说明、封面）转成 PDF</summary>
        protected virtual void ConvertXML2PDF(string XMLPath, string OutPDF)
        {
            string dll = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
            // A missing plugin throws; toolBtnSCQD_Click catches it and reports the failure.
            if (!File.Exists(dll))
                throw new FileNotFoundException("转换PDF处理程序不存在!", dll);
            Type type = Assembly.LoadFile(dll).GetType("QDPDFWriterDlg.QDPDFCreate");
            object obj = Activator.CreateInstance(type);
            EventInfo ev = type.GetEvent("convertProcess");
            if (ev != null)
                ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, this, GetType().GetMethod("QDConvertProcess")));
            startPos = 20;
            // Plugin progress maps onto 20–100 of the bar; see QDConvertProcess.
            Percent = 80;
            // Selects the overload taking eight strings; the first argument is "TB".
            type.GetMethod("ConvertQDPDF", new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) })
                .Invoke(obj, new object[] { "TB", XMLPath, SMPDFFile, CoverPDFFile, OutPDF, TBContext.ProjectFileInfo.CurrentProject.XMType,
                    TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.AreaName });
        }

        /// <summary>清单插件的转换进度</summary>
        public void QDConvertProcess(string stepName, int percent, string stepUserTime)
        {
            // Integer arithmetic: a plugin percent of 50 gives 20 + 50 * 80 / 100 = 60, and 100
            // gives 100.
            TBContext.FireDoProcess(stepName, startPos + percent * Percent / 100);
        }

        /// <summary>清单和转换后的 PDF 存入工程，用时记入 DebugInfo</summary>
        protected void SaveXMLPDFFile(string XMLPath, string PDFPath, ref string DebugInfo, ref long tick)
        {
            // Reports a fixed 85 regardless of the plugin's last value.
            TBContext.FireDoProcess("保存清单", 85);
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, XMLPath, "0", "");
            DebugInfo += "保存清单用时:" + ComFunction.GetSpanSecond(tick) + "\r\n";
            tick = ComFunction.GetStartTick();
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, PDFPath);
            DebugInfo += "保存PDF用时:" + ComFunction.GetSpanSecond(tick) + "\r\n";
            tick = ComFunction.GetStartTick();
        }

        /// <summary>
        /// Closes all three viewers and stores an Excel project in use; closing is never refused.
        /// </summary>
        public override bool OnPrepareClose()
        {
            basePdf1.CloseFile();
            basePdf2.CloseFile();
            basePdfCover.CloseFile();
            if (excelQDImportPanel != null && excelQDImportPanel.IsUsed)
                excelQDImportPanel.SaveProjectPath();
            return true;
        }
    }
}
