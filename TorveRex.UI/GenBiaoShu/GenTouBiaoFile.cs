/*
 * Drives bid-file generation through five steps: convert chapters to PDF, sign, preview, generate
 * and upload. GetListData rebuilds the chapter list from TBFileForm and TBFiles on every refresh,
 * and that list feeds the grid, the step selection and every pre-generation check. The checks set
 * a row filter on the shared view and clear it afterwards. Generation runs the checks, the
 * BiaoShuInfoConfirm dialog, XML creation, optional CA encryption, a backup copy, optional
 * verification, and a copy to the output folder that is checked by hash. The presence of the
 * unencrypted backup file is what tells RefreshPage that generation is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;
using TorveRex.UI.UserControls;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// 生成投标文件：列出投标文件的各个章节（是否完成、是否转 PDF、是否签章），逐个转换、查看、签章，
    /// 批量签章，预览整本标书，检查后生成投标文件（未加密文件，及有 CA 证书时的加密文件），备份到
    /// 标书备份\工程编号 并复制到用户选定的目录，再转到上传页。
    /// </summary>
    public class GenTouBiaoFile : BaseForm
    {
        protected EpStepButton epStepButton;
        protected Label pStepConvert, pStepQZ, pStepView, pStepGen, pStepUpload;
        protected EpDataGridView dataGridView1;
        protected DataGridViewTextBoxColumn colXH, colName;
        protected DataGridViewImageColumn colIsGen, colPDF, colQZ;
        protected EpDataGridViewButtonColumn colConvertBS, colViewBS, colBSQZ;
        protected FolderBrowserDialog dlgSaveTBFile;
        /// <summary>预览结果：[0] 合并后的预览文件，[1] 给用户的提示</summary>
        protected string[] retViewBs = new string[2];
        /// <summary>预览的范围：经济标、技术标或整本</summary>
        protected BiaoShuManage.GenType FileTypeForPrint = BiaoShuManage.GenType.DZLB;

        public GenTouBiaoFile()
        {
            epStepButton = new EpStepButton { Dock = DockStyle.Top, Height = 34, BackColor = Color.FromArgb(189, 219, 255) };
            // Steps are added in order, giving the indices 0 to 4 that SetSelectIndex uses. The
            // convert step has no click handler because conversion is done row by row in the grid.
            pStepConvert = Step("1.转换文件", null);
            pStepQZ = Step("2.签章", pStepQZ_Click);
            pStepView = Step("3.预览标书", pStepView_Click);
            pStepGen = Step("4.生成投标文件", pStepGen_Click);
            pStepUpload = Step("5.上传标书", pStepUpload_Click);
            dataGridView1 = new EpDataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false, ReadOnly = true };
            colXH = new DataGridViewTextBoxColumn { Name = "colXH", HeaderText = "序号", DataPropertyName = "xh", Width = 50 };
            colName = new DataGridViewTextBoxColumn { Name = "colName", HeaderText = "章节名称", DataPropertyName = "RealName", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            colIsGen = new DataGridViewImageColumn { Name = "colIsGen", HeaderText = "已完成", DataPropertyName = "IsGenImage", Width = 60 };
            colPDF = new DataGridViewImageColumn { Name = "colPDF", HeaderText = "已转PDF", DataPropertyName = "isPDFMarkedImage", Width = 60 };
            colQZ = new DataGridViewImageColumn { Name = "colQZ", HeaderText = "已签章", DataPropertyName = "IsQianZhangImage", Width = 60 };
            colConvertBS = new EpDataGridViewButtonColumn { Name = "colConvertBS", HeaderText = "转换", Text = "转换", UseColumnTextForButtonValue = true, Width = 80 };
            colViewBS = new EpDataGridViewButtonColumn { Name = "colViewBS", HeaderText = "查看", Text = "查看", UseColumnTextForButtonValue = true, Width = 80 };
            colBSQZ = new EpDataGridViewButtonColumn { Name = "colBSQZ", HeaderText = "签章", Text = "签章", UseColumnTextForButtonValue = true, Width = 80 };
            dataGridView1.Columns.AddRange(colXH, colName, colIsGen, colPDF, colQZ, colConvertBS, colViewBS, colBSQZ);
            dataGridView1.DataBindingComplete += (s, e) => dataGridView1_DataBindingComplete(s, e);
            dataGridView1.CellContentClick += (s, e) => dataGridView1_CellContentClick(s, e);
            dlgSaveTBFile = new FolderBrowserDialog { Description = "请选择投标文件保存目录" };
            mainPanel.Controls.Add(dataGridView1);
            mainPanel.Controls.Add(epStepButton);
            Text = "生成投标文件";
        }

        private Label Step(string text, Action<object, EventArgs> click)
        {
            Label step = new Label { Text = text, AutoSize = false, Size = new Size(120, 26), TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
            // The Action is wrapped in a lambda because Click expects an EventHandler.
            if (click != null)
                step.Click += (s, e) => click(s, e);
            epStepButton.AddStep(step);
            return step;
        }

        public override void ShowLoad()
        {
            RefreshPage();
        }

        /// <summary>重新列出章节并选中当前应做的步骤</summary>
        protected void RefreshPage()
        {
            DataView dv = ShowDataView();
            // The filter is set on the view that is bound to the grid, so the grid briefly shows
            // only matching rows. Resetting it at the end restores the full list.
            dv.RowFilter = "IsGen=0 or isPDFMarked=0";
            int index = 0;
            // Step 0 is selected if any chapter is unfinished or not yet converted. Otherwise step
            // 1 is selected if any chapter needing a signature is unsigned. Otherwise step 3 is
            // selected if no unencrypted backup exists, and step 4 if one does. The preview step
            // is never selected here.
            if (dv.Count > 0)
                epStepButton.SetSelectIndex(index);
            else
            {
                dv.RowFilter = "IsNeedQianZhang=1 and IsQianZhang=0";
                if (dv.Count > 0)
                    epStepButton.SetSelectIndex(1);
                else if (!StepGen(3))
                    epStepButton.SetSelectIndex(4);
            }
            dv.RowFilter = "";
        }

        protected DataView ShowDataView()
        {
            DataView dv = GetListData();
            dataGridView1.DataSource = dv;
            return dv;
        }

        /// <summary>生成步骤尚未完成（标书备份中没有未加密投标文件）时选中该步骤并返回 true</summary>
        public virtual bool StepGen(int index)
        {
            // Only the unencrypted backup counts. Because a failed generation clears the backup
            // folder, this step becomes current again after a failure.
            if (File.Exists(BackupPath() + "\\" + TBContext.ProjectFileInfo.ProjectName + "(不加密)" + FileSuffix(true)))
                return false;
            epStepButton.SetSelectIndex(index);
            return true;
        }

        /// <summary>标书备份目录：程序目录\标书备份\工程编号</summary>
        protected string BackupPath()
        {
            return Application.StartupPath + "\\标书备份\\" + ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
        }

        /// <summary>投标文件后缀：FileFilter 加 TF（资格预审为 SF），未加密的在点后加 n，如 .XJTF 与 .nXJTF</summary>
        protected string FileSuffix(bool unEncrypted)
        {
            // Example for pre-qualification: with FileFilter ".XJ" and IsZGYS 1, the suffixes are
            // ".XJSF" and ".nXJSF". Every dot is replaced, so a filter containing two dots would
            // get an n after each.
            string suffix = TBContext.BasicDB.FileFilter + (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1 ? "SF" : "TF");
            return unEncrypted ? suffix.Replace(".", ".n") : suffix;
        }

        #region 章节列表
        /// <summary>
        /// 投标文件的章节：TBFileForm 中的菜单，与 TBFiles 中已保存的文件（FileType=0）对照得到
        /// 是否完成、是否转 PDF、是否签章，并配上对应的图标。
        /// </summary>
        public virtual DataView GetListData()
        {
            // Rows with DisplayType -1, 2 or 24 are left out. The status columns start at 0 and
            // are filled in below.
            DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select 0 as xh,FileName,FileName as RealName,FileCatalog,DisplayType,0 as IsGen,0 as isPDFMarked,0 as IsQianZhang,IsNeedQianZhang,FileLX from TBFileForm where DisplayType not in (-1,2,24) order by FileCatalog");
            DataView files = TBContext.ProjectFileInfo.ExecuteDataView("select RealName,FileCatalog,isPDFMarked,IsQianZhang from TBFiles where FileType=0");
            DataTable dt = dv.Table;
            // The image columns are added after the query so that the grid's image columns have
            // something to bind to.
            dt.Columns.Add(new DataColumn("IsGenImage", typeof(Image)));
            dt.Columns.Add(new DataColumn("isPDFMarkedImage", typeof(Image)));
            dt.Columns.Add(new DataColumn("IsQianZhangImage", typeof(Image)));
            for (int i = 0; i < dv.Count; i++)
            {
                dv[i]["xh"] = i + 1;
                // A chapter counts as done when TBFiles has a saved file with the same catalog and
                // name. Quotes are doubled so that names containing ' do not break the filter.
                files.RowFilter = "FileCatalog='" + dv[i]["FileCatalog"].ToString().Replace("'", "''") + "' and RealName='" + dv[i]["FileName"].ToString().Replace("'", "''") + "'";
                if (files.Count > 0)
                {
                    dv[i]["IsGen"] = 1;
                    // Only the first matching saved file decides the PDF and signature flags.
                    dv[i]["isPDFMarked"] = Flag(files[0]["isPDFMarked"]);
                    dv[i]["IsQianZhang"] = Flag(files[0]["IsQianZhang"]);
                }
            }
            // Done in a second pass, because the images depend on the flags set in the loop above.
            foreach (DataRowView drv in dv)
            {
                drv["IsGenImage"] = drv["IsGen"].ToString() == "1" ? Properties.Resources.gou : Properties.Resources.kong;
                drv["isPDFMarkedImage"] = drv["isPDFMarked"].ToString() == "1" ? Properties.Resources.gou : Properties.Resources.kong;
                drv["IsQianZhangImage"] = drv["IsQianZhang"].ToString() == "1" ? Properties.Resources.gou : Properties.Resources.kong;
            }
            return dv;
        }

        private static int Flag(object value)
        {
            string s = Convert.ToString(value);
            // Accepts "1" and "true" in any case, so a boolean column read as True gives 1. DBNull
            // converts to an empty string and gives 0.
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        }

        /// <summary>只含 dv 第 index 行的视图</summary>
        protected DataView SingleDr2Dv(DataView dv, int index)
        {
            // Clone copies only the schema and ImportRow copies the row, so the returned view is
            // detached from dv and edits to it do not reach dv.
            DataTable dt = dv.Table.Clone();
            dt.ImportRow(dv[index].Row);
            return dt.DefaultView;
        }

        public virtual void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                DataRowView drv = row.DataBoundItem as DataRowView;
                EpDataGridViewButtonCell view = (EpDataGridViewButtonCell)row.Cells[colViewBS.Index];
                EpDataGridViewButtonCell sign = (EpDataGridViewButtonCell)row.Cells[colBSQZ.Index];
                // The view button shows only for converted chapters. The sign button also needs
                // IsNeedQianZhang to be something other than "0".
                view.Visible = drv["isPDFMarked"].ToString() == "1";
                sign.Visible = view.Visible && drv["IsNeedQianZhang"].ToString() != "0";
            }
        }

        protected virtual void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row arrive with RowIndex -1.
            if (e.RowIndex < 0)
                return;
            DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
            string name = drv["RealName"].ToString(), type = drv["DisplayType"].ToString(), catalog = drv["FileCatalog"].ToString();
            if (e.ColumnIndex == colConvertBS.Index)
            {
                ConvertPDF(name, type, catalog);
                // Reloads the list and the step selection after conversion, because the chapter's
                // flags may have changed.
                ShowLoad();
            }
            else if (e.ColumnIndex == colViewBS.Index)
                ViewPDF(name, type, catalog);
            else if (e.ColumnIndex == colBSQZ.Index)
                PDFQZ(name, type, catalog);
        }

        /// <summary>打开章节对应的界面，把它转换成 PDF 并保存</summary>
        protected void ConvertPDF(string FileName, string DisplayType, string FileCatalog)
        {
            Type t;
            // FormTypelst maps a DisplayType to the form type that edits that chapter. An unknown
            // or null type gets a warning and no conversion.
            if (!TBContext.FormTypelst.TryGetValue(DisplayType, out t) || t == null)
            {
                MsgBoxA.ShowWarning("该章节不支持转换！");
                return;
            }
            // The form is created without being shown, and is given the context, node name and
            // catalog it needs to load the chapter.
            BaseForm frm = (BaseForm)Activator.CreateInstance(t);
            frm.TBContext = TBContext;
            frm.OpenNodeName = FileName;
            frm.FileCatalog = FileCatalog;
            ShowOpaqueLayer(mainPanel);
            try
            {
                // The form must be prepared and loaded before ConvertToPDF. Returning early on
                // false still runs the finally block, which disposes the form and removes the
                // overlay.
                if (!frm.OnPrepareOpen())
                    return;
                frm.ShowLoad();
                frm.ConvertToPDF();
                frm.OnPrepareClose();
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("转换PDF出错", ex);
                MsgBoxA.ShowError("转换PDF出错：" + ex.Message);
            }
            finally
            {
                frm.Dispose();
                HideOpaqueLayer();
            }
        }

        protected void ViewPDF(string FileName, string DisplayType, string FileCatalog)
        {
            ShowSignForm(FileName, FileCatalog, false);
        }

        protected void PDFQZ(string FileName, string DisplayType, string FileCatalog)
        {
            ShowSignForm(FileName, FileCatalog, true);
            // Refreshes after signing so that the signed flag and the current step are updated.
            // Viewing changes no flags and has no refresh.
            RefreshPage();
        }

        private void ShowSignForm(string FileName, string FileCatalog, bool isQianZhang)
        {
            DataView dv = GetListData();
            // The viewer gets a freshly built list, filtered by name and catalog to this one
            // chapter.
            dv.RowFilter = "RealName='" + FileName.Replace("'", "''") + "' and FileCatalog='" + FileCatalog.Replace("'", "''") + "'";
            SignfrmViewPDF frm = new SignfrmViewPDF(dv, TBContext);
            frm.IsQianZhang = isQianZhang;
            frm.ShowDialog();
        }
        #endregion

        #region 签章与预览
        protected virtual void pStepQZ_Click(object sender, EventArgs e)
        {
            DataView dv = GetListData();
            // Signing is blocked until every chapter is done. Check1 clears its filter before the
            // signature filter is set.
            if (!Check1(dv))
                return;
            // Every chapter with IsNeedQianZhang other than 0 goes to one maximized signing
            // viewer.
            dv.RowFilter = "IsNeedQianZhang<>0";
            if (dv.Count == 0)
            {
                MsgBoxA.ShowInformation("根据招标文件要求此次投标无需签章！");
                return;
            }
            SignfrmViewPDF frmSign = new SignfrmViewPDF(dv, TBContext);
            frmSign.IsQianZhang = true;
            frmSign.WindowState = FormWindowState.Maximized;
            frmSign.ShowDialog();
            RefreshPage();
        }

        private void pStepView_Click(object sender, EventArgs e)
        {
            // Reset so that a failed or aborted preview leaves null in [0]. File.Exists below then
            // returns false instead of opening an older preview.
            retViewBs = new string[2];
            ShowOpaqueLayer(mainPanel);
            try
            {
                ViewBSFile();
            }
            finally
            {
                TBContext.FireProcessEnd();
                HideOpaqueLayer();
            }
            if (!File.Exists(retViewBs[0]))
                return;
            if (!string.IsNullOrEmpty(retViewBs[1]))
                MsgBoxA.ShowInformation(retViewBs[1]);
            // A one-row table with the same column names as the chapter list, plus PdfPath
            // pointing to the merged file.
            DataTable dt = new DataTable();
            dt.Columns.Add("RealName");
            dt.Columns.Add("FileCatalog");
            dt.Columns.Add("PdfPath");
            dt.Rows.Add("投标文件(预览)", "", retViewBs[0]);
            new SignfrmViewPDF(dt.DefaultView, TBContext).ShowDialog();
        }

        /// <summary>把各章节的 PDF（前加自动生成的目录）合并成预览文件，结果放在 retViewBs</summary>
        protected virtual void ViewBSFile()
        {
            DataView dv = GetListData();
            // The preview needs every chapter to be done and converted, but does not need
            // signatures.
            if (!Check1(dv) || !Check2(dv))
                return;
            TBContext.FireInitProcessBar("准备预览标书", 0, 100, ProcessEventArgs.SowType.Normal, false);
            TBContext.FireDoProcess("自动生成标书文件目录...", 40);
            string mulufile = GenDirectoryPDFFile(dv);
            string bsfile = "<files>";
            if (File.Exists(mulufile))
                bsfile += "<file id='0' bname='目录'>" + mulufile + "</file>";
            for (int i = 0; i < dv.Count; i++)
                bsfile += "<file id='" + (i + 1) + "' bname='" + ComFunction.ReplaceZhunYiFileName(dv[i]["RealName"].ToString()) + "'>"
                    + TBContext.ProjectFileInfo.GetPDFFile(dv[i]["RealName"].ToString(), dv[i]["FileCatalog"].ToString()) + "</file>";
            bsfile += "</files>";
            TBContext.FireDoProcess("文件合并中...", 70);
            string mergefilename = TBContext.TemplateTmpPath + "投标文件(预览).pdf";
            // Page numbering follows BasicDB.IsNeedShowPageNum. A non-empty return is the error
            // text, and in that case no preview path is stored.
            string strErr = MergePdfFiles.MergePDF(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
            if (!string.IsNullOrEmpty(strErr))
            {
                MsgBoxA.ShowError("标书预览失败：" + strErr);
                return;
            }
            retViewBs[0] = mergefilename;
            retViewBs[1] = "此处预览将不会显示签章信息以及图纸文件，不会影响正常投标。";
            TBContext.FireDoProcess("文件合并完成", 100);
        }

        /// <summary>标书目录：每个章节一行，写成一页 PDF，返回其路径</summary>
        protected string GenDirectoryPDFFile(DataView dv)
        {
            string path = TBContext.TemplateTmpPath + "目录.pdf";
            // The old contents file is deleted first, and FileMode.Create then writes a new one.
            FileOpi.Delete(path);
            iTextSharp.text.Document doc = new iTextSharp.text.Document();
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
                doc.Open();
                iTextSharp.text.Font font = new iTextSharp.text.Font(ChineseFont(), 12);
                doc.Add(new iTextSharp.text.Paragraph("目  录", new iTextSharp.text.Font(ChineseFont(), 18)) { Alignment = iTextSharp.text.Element.ALIGN_CENTER });
                for (int i = 0; i < dv.Count; i++)
                    doc.Add(new iTextSharp.text.Paragraph((i + 1) + ". " + dv[i]["RealName"], font));
                // The document is closed inside the using block so that the PDF is complete before
                // the stream is disposed.
                doc.Close();
            }
            return path;
        }

        /// <summary>能显示中文的字体：Windows 的宋体，没有时用本机的文泉驿</summary>
        private static iTextSharp.text.pdf.BaseFont ChineseFont()
        {
            // Each candidate ends with ",0", the font index inside the .ttc collection. Substring
            // strips those two characters to test whether the file itself exists. IDENTITY_H with
            // EMBEDDED writes the glyphs into the PDF.
            foreach (string f in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + "\\simsun.ttc,0", "/usr/share/fonts/truetype/wqy/wqy-zenhei.ttc,0" })
                if (File.Exists(f.Substring(0, f.Length - 2)))
                    return iTextSharp.text.pdf.BaseFont.CreateFont(f, iTextSharp.text.pdf.BaseFont.IDENTITY_H, iTextSharp.text.pdf.BaseFont.EMBEDDED);
            // When neither font exists, iTextSharp's built-in default font is used.
            return iTextSharp.text.pdf.BaseFont.CreateFont();
        }

        /// <summary>扫描件打印：本版本不下载扫描件，没有文件时返回空</summary>
        protected string GenScanFilePDF()
        {
            return "";
        }

        /// <summary>签章由外部工具完成（PdfOpenType 1）时，预览按普通方式合并</summary>
        protected bool MixedSignature()
        {
            return TBContext.BasicDB.PdfOpenType == "1";
        }
        #endregion

        #region 生成前检查
        /// <summary>所有章节都已完成</summary>
        public virtual bool Check1(DataView dv)
        {
            return CheckNames(dv, "IsGen=0", "还有以下文件未提交:\r\n");
        }

        /// <summary>所有章节都已转成 PDF</summary>
        protected bool Check2(DataView dv)
        {
            return CheckNames(dv, "isPDFMarked=0", "还有以下文件未转换PDF:\r\n");
        }

        /// <summary>需要签章的章节都已签章；lstPdfLinks 收集文件中的资料链接</summary>
        protected virtual bool Check3(DataView dv, out List<string> lstPdfLinks)
        {
            // The list is always empty here. GenBS passes it on to the confirmation dialog.
            lstPdfLinks = new List<string>();
            return CheckNames(dv, "IsNeedQianZhang=1 and IsQianZhang=0", "还有以下文件未签章:\r\n");
        }

        private bool CheckNames(DataView dv, string filter, string message)
        {
            // The filter is set on the passed view and reset before returning, so the same view
            // can be reused by the next check, as GenBS does with one view for Check1 to Check5.
            dv.RowFilter = filter;
            string names = "";
            foreach (DataRowView drv in dv)
                if (drv["FileLX"].ToString() != "4")
                    names += drv["RealName"] + "\r\n";
            dv.RowFilter = "";
            if (names == "")
                return true;
            // TrimEnd drops the final line break.
            MsgBoxA.ShowWarning(message + names.TrimEnd('\n').TrimEnd('\r'));
            return false;
        }

        /// <summary>导入的投标清单仍通过清单检查；不通过时由调用方按 IsLimitBS 决定是否停止</summary>
        protected bool Check5(DataView dv)
        {
            string name;
            byte[] qd = TBContext.ProjectFileInfo.GetFileByFileType("330", out name);
            // With no bid list imported, the check passes. Otherwise the list is written to the
            // temp folder under its stored name and checked from there.
            if (qd == null)
                return true;
            string path = TBContext.TemplateTmpPath + name;
            File.WriteAllBytes(path, qd);
            string err = TBContext.QDContext.QDImportCheck(path);
            if (string.IsNullOrEmpty(err))
                return true;
            MsgBoxA.ShowWarning("工程量清单检查未通过：\r\n" + err);
            return false;
        }

        /// <summary>标为已签章的 PDF 里确实有签章</summary>
        protected bool CheckSignCount()
        {
            DataView dv = GetListData();
            // Only chapters flagged as signed are opened. A PDF whose AcroFields holds no
            // signature names is listed, and each reader is closed after use.
            dv.RowFilter = "IsQianZhang=1";
            string names = "";
            foreach (DataRowView drv in dv)
            {
                string pdf = TBContext.ProjectFileInfo.GetPDFFile(drv["RealName"].ToString(), drv["FileCatalog"].ToString());
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(pdf);
                if (reader.AcroFields.GetSignatureNames().Count == 0)
                    names += drv["RealName"] + "\r\n";
                reader.Close();
            }
            if (names == "")
                return true;
            MsgBoxA.ShowWarning("以下文件签章后没有找到印章，请重新签章:\r\n" + names.TrimEnd('\n').TrimEnd('\r'));
            return false;
        }

        /// <summary>投标文件的菜单包含招标文件要求的全部菜单（PBZB 的 TBFileMx）</summary>
        protected bool CheckTBFileForm()
        {
            // Without a PBZB file there is nothing to compare, and the check passes.
            if (!File.Exists(TBContext.ProjectFileInfo.PbzbPath))
                return true;
            XmlDocument doc = new XmlDocument();
            doc.Load(TBContext.ProjectFileInfo.PbzbPath);
            string names = "";
            foreach (XmlElement mx in doc.SelectNodes("/XiangMuInfo/BiaoShu/TBFileTender/TBFileMx"))
                if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TBFileForm where FileCatalog='" + mx.GetAttribute("FileCatalog").Replace("'", "''") + "'") == 0)
                    names += mx.GetAttribute("FileName") + "\r\n";
            if (names == "")
                return true;
            MsgBoxA.ShowWarning("投标文件缺少招标文件要求的以下菜单:\r\n" + names.TrimEnd('\n').TrimEnd('\r'));
            return false;
        }

        /// <summary>生成的文件不超过设置的大小（BasicDB.FileSize，单位 M）</summary>
        protected bool CheckFileSize(string path)
        {
            int size = TBContext.BasicDB.FileSize;
            // For example, FileSize 50 allows 52,428,800 bytes. The long cast keeps the product
            // from overflowing int for sizes of 2048 MB and above.
            if (new FileInfo(path).Length <= (long)size * 1024 * 1024)
                return true;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("FileSize", size.ToString());
            new MsgTips("W002", param).ShowDialog();
            return false;
        }

        /// <summary>招标人给了加密公钥时，投标文件要加密</summary>
        protected bool IsNeedJM()
        {
            return TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from ZBRPubKey") > 0;
        }

        /// <summary>技术暗标（PBZB 的 TechAB 为 1）时经济标和技术标分开生成</summary>
        protected bool IXSXF()
        {
            if (!File.Exists(TBContext.ProjectFileInfo.PbzbPath))
                return false;
            XmlDocument doc = new XmlDocument();
            doc.Load(TBContext.ProjectFileInfo.PbzbPath);
            // Read from the TechAB attribute of the root element.
            return doc.DocumentElement.GetAttribute("TechAB") == "1";
        }

        /// <summary>备份的加密文件是能读的加密投标文件</summary>
        protected void CheckTBREncrpt(string path)
        {
            try
            {
                // Only checks that the copy parses as XML. A failure is rethrown with the file
                // name, and in GenBS it reaches pStepGen_Click, which clears the backup folder.
                new XmlDocument().Load(path);
            }
            catch (Exception ex)
            {
                throw new Exception("加密投标文件校验失败：" + Path.GetFileName(path), ex);
            }
        }

        /// <summary>
        /// 拆开生成的未加密投标文件，导入临时的开标库，再做区域的附加检查（CheckBSExtern）；返回错误信息，通过时为空。
        /// </summary>
        protected virtual string CheckBS(string UnJMFile, BiaoShuManage.GenType TBFileType)
        {
            // The same temp file names that CheckBSForm reads its results from. The file is
            // deleted before the run and again in finally, so verification leaves no check
            // database there.
            string dbPath = TBContext.TemplateTmpPath + (BasicDB.Instance.IsSpliteQB ? "123.db3" : "123.mdb");
            FileOpi.Delete(dbPath);
            TBContext.FireInitProcessBar("准备校验标书", 0, 100, ProcessEventArgs.SowType.ShowLoadingIcon);
            string KBPath = TBContext.GetTemplatePath() + @"\tmpKB";
            DirectoryOpi.TruncateDirPath(KBPath, true);
            try
            {
                KaiBiaoManage kbm = new KaiBiaoManage(TBContext);
                string manifestFilePath, bsDBPath, noSignBSDBPath, signFilePath;
                // SeparateBS splits the file into parts under tmpKB and returns their paths.
                // ImportBiaoShu then loads both bid databases into dbPath, which CheckBSExtern
                // inspects. The order is required.
                kbm.SeparateBS(UnJMFile, KBPath, out manifestFilePath, out bsDBPath, out noSignBSDBPath, out signFilePath);
                kbm.ImportBiaoShu(bsDBPath, noSignBSDBPath, dbPath);
                return CheckBSExtern(dbPath);
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("校验标书出错", ex);
                return "标书文件存在问题:" + ex.Message;
            }
            finally
            {
                TBContext.FireProcessEnd();
                FileOpi.Delete(dbPath);
            }
        }

        /// <summary>区域对导入后标书库的附加检查；返回错误信息</summary>
        protected virtual string CheckBSExtern(string dbPath)
        {
            // The base adds no checks and always passes.
            return "";
        }
        #endregion

        #region 生成
        /// <summary>开标一览表确认；返回 false 时不生成</summary>
        protected virtual bool ShowConvertFrm(ref bool IsRegistCert, ref DataTable KBYLB, ref bool IsNeedCheckBS, ref bool IsLimitBS, List<string> lstPdfLinks)
        {
            BiaoShuInfoConfirm frm = new BiaoShuInfoConfirm();
            frm.TBContext = TBContext;
            frm.lstPdfLinks = lstPdfLinks;
            // Outputs are copied only on OK. Cancelling leaves the caller's values untouched, and
            // GenBS then stops.
            if (frm.ShowDialog() != DialogResult.OK)
                return false;
            KBYLB = frm.KBYLB;
            IsRegistCert = frm.IsRegistCert;
            IsNeedCheckBS = frm.IsNeedCheckBS;
            IsLimitBS = frm.IsLimitBS;
            return true;
        }

        /// <summary>加密中间件的进度</summary>
        protected void ImportProgressBar(string stepName, int percent, string stepUserTime)
        {
            // Maps 0–100 into 60–90 on the bar using integer division. For example, percent 50
            // gives 60 + 1500/100 = 75, and percent 3 gives 60.
            TBContext.FireDoProcess(stepName, 60 + percent * 30 / 100);
        }

        protected virtual void pStepGen_Click(object sender, EventArgs e)
        {
            ShowOpaqueLayer(mainPanel);
            try
            {
                GenBS();
            }
            catch (Exception ex)
            {
                // After ending the progress bar and reporting the error, the backup folder is
                // cleared so that StepGen does not treat a partial backup as a finished
                // generation.
                TBContext.FireProcessEnd();
                Golobal.Log.Error("生成失败", ex);
                MsgBoxA.ShowError("生成失败:" + ex.Message);
                DirectoryOpi.TruncateDirPath(BackupPath(), false);
            }
            finally
            {
                RefreshPage();
                HideOpaqueLayer();
            }
        }

        /// <summary>
        /// 检查、确认开标一览表，生成未加密投标文件；有 CA 证书且招标人给了加密公钥时由 CA 生成加密文件；
        /// 备份到标书备份目录，再复制到用户选定的目录。
        /// </summary>
        private void GenBS()
        {
            TBContext.FireInitProcessBar("文件检测中，请稍候....", 0, 100, ProcessEventArgs.SowType.Normal, false);
            List<string> lstPdfLinks = null;
            DataView dv = GetListData();
            // The checks short-circuit at the first failure, and each shows its own message.
            // lstPdfLinks is assigned only when Check3 is reached, and it is used only when every
            // check passes.
            bool ok = Check1(dv) && Check2(dv) && Check3(dv, out lstPdfLinks) && CheckSignCount() && CheckTBFileForm();
            // Ends the progress bar before any message box or dialog below.
            TBContext.FireProcessEnd();
            if (!ok)
                return;
            bool IsRegistCert = false, IsNeedCheckBS = false, IsLimitBS = false;
            DataTable KBYLB = null;
            if (!ShowConvertFrm(ref IsRegistCert, ref KBYLB, ref IsNeedCheckBS, ref IsLimitBS, lstPdfLinks))
                return;
            // A failing list check stops generation only when IsLimitBS was set by the
            // confirmation dialog. Otherwise its warning is just shown.
            if (!Check5(dv) && IsLimitBS)
                return;
            string signNo = TBContext.CAContext.GetCertSN();
            // Without a CA certificate, the user must agree to continue. Pre-qualification (IsZGYS
            // 1) continues without asking.
            if (string.IsNullOrEmpty(signNo) && TBContext.ProjectFileInfo.CurrentProject.IsZGYS != 1
                && !MsgBoxA.ShowQuestionYesNo("未检测到CA锁，将无法生成加密文件！是否继续？"))
                return;
            TBContext.IsHaveCAZhengShu = !string.IsNullOrEmpty(signNo);
            // The bidder name is taken from the certificate when it is empty or "none".
            if (string.IsNullOrEmpty(TBContext.TBDW) || TBContext.TBDW == "none")
                TBContext.TBDW = TBContext.CAContext.GetCertUnitName();

            string projectName = TBContext.ProjectFileInfo.ProjectName, tbfpath = BackupPath();
            string unSuffix = FileSuffix(true), suffix = FileSuffix(false);
            DirectoryOpi.Exists(tbfpath, true);
            // Old backups are deleted first, because File.Copy below does not overwrite and throws
            // if the target exists.
            FileOpi.Delete(tbfpath + "\\" + projectName + "(不加密)" + unSuffix);
            FileOpi.Delete(tbfpath + "\\" + projectName + suffix);

            TBContext.FireInitProcessBar("文件生成中，请稍候....", 0, 100, ProcessEventArgs.SowType.Normal, false);
            string genXmlFilePath = TBContext.TemplatePath + "\\TB.xml";
            FileOpi.Delete(genXmlFilePath);
            // CreatXMLFiles writes the unencrypted XML. Its return value is passed to the CA as
            // FileGLGuid.
            TBContext.BiaoShuManage.genType = BiaoShuManage.GenType.DZLB;
            string resultBS = TBContext.BiaoShuManage.CreatXMLFiles(genXmlFilePath, KBYLB);
            string encryptXMLFilePath = "";
            // Encryption runs only when there is both a certificate and an owner public key.
            // Otherwise only the unencrypted file is produced, and encryptXMLFilePath stays empty.
            if (TBContext.IsHaveCAZhengShu && IsNeedJM())
            {
                // The size limit is checked only on the encrypted path. Going over it returns
                // after the tip dialog, with nothing copied to the backup.
                if (!CheckFileSize(genXmlFilePath))
                    return;
                encryptXMLFilePath = TBContext.TemplatePath + "\\TB(加密).xml";
                FileOpi.Delete(encryptXMLFilePath);
                TBContext.FireDoProcess("文件加密", 60);
                string cerPath = TBContext.TemplatePath + "\\ZBRcer.cer";
                DataView key = TBContext.ProjectFileInfo.ExecuteDataView("select ZBREncryptPubKey from ZBRPubKey");
                // The first stored key's bytes are wrapped as a PEM certificate (base64 between
                // BEGIN and END lines) in ZBRcer.cer, whose path is handed to the CA.
                File.WriteAllText(cerPath, "-----BEGIN CERTIFICATE-----\r\n" + Convert.ToBase64String(key[0][0] as byte[]) + "\r\n-----END CERTIFICATE-----");
                Dictionary<string, string> param = TBContext.CAContext.CAParamInstance();
                param["OrgFilePath"] = genXmlFilePath;
                param["TBFilePath"] = encryptXMLFilePath;
                param["CryptType"] = BasicDB.Instance.JiaMi.ToString();
                param["CertPath"] = cerPath;
                param["TBFileGuid"] = TBContext.ProjectFileInfo.CurrentProject.UseZBFileGuid;
                param["FileGLGuid"] = resultBS;
                param["BiaoDuanNo"] = ComFunction.ReplaceZhunYiFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
                param["BiaoDuanName"] = ComFunction.ReplaceZhunYiFileName(TBContext.ProjectFileInfo.CurrentProject.GCMC);
                param["Version"] = TBContext.BasicDB.DataFileVersion.Replace("V", "");
                param["UnitName"] = TBContext.TBDW;
                AlvorioCaDotNet.TBFile.RtnMsg msg = TBContext.CAContext.CreateTBFile(param);
                // Success requires both RtnCode "1" and the encrypted file existing. Anything else
                // throws to pStepGen_Click with the CA's code and text.
                if (msg.RtnCode != "1" || !File.Exists(encryptXMLFilePath))
                    throw new Exception("生成最终加密投标文件XML失败：" + msg.RtnCode + "\r\n" + msg.RtnContent);
            }
            // Clears EncryptIV and EncryptKey in ProjectInfor once generation has succeeded.
            TBContext.ProjectFileInfo.ExecuteNonQuery("update ProjectInfor set EncryptIV=null,EncryptKey=null", null);
            TBContext.FireDoProcess("文件生成成功", 100);
            TBContext.FireProcessEnd();

            // The backups are written before the folder dialog and verification. Cancelling the
            // dialog therefore still leaves a finished backup, and RefreshPage moves to the upload
            // step.
            File.Copy(genXmlFilePath, tbfpath + "\\" + projectName + "(不加密)" + unSuffix);
            if (encryptXMLFilePath != "")
            {
                File.Copy(encryptXMLFilePath, tbfpath + "\\" + projectName + suffix);
                CheckTBREncrpt(tbfpath + "\\" + projectName + suffix);
            }
            // In client mode the user picks the folder. In any other mode the output goes next to
            // the project file.
            if (TBContext.OpenModel == TBContext.OCType.Clinet && dlgSaveTBFile.ShowDialog() != DialogResult.OK)
                return;
            string outPath = TBContext.OpenModel == TBContext.OCType.Clinet ? dlgSaveTBFile.SelectedPath : Path.GetDirectoryName(TBContext.ProjectFilePathName);
            // Verification runs on the unencrypted XML. A failure clears the backup folder, so
            // generation counts as not done.
            if (IsNeedCheckBS)
            {
                string strErr = CheckBS(genXmlFilePath, BiaoShuManage.GenType.DZLB);
                if (!string.IsNullOrEmpty(strErr))
                {
                    MsgBoxA.ShowError("标书校验失败：" + strErr);
                    DirectoryOpi.TruncateDirPath(tbfpath, false);
                    return;
                }
            }
            // In the output folder the encrypted file carries (加密) in its name, unlike the backup
            // copy. Existing files with the same names are removed first.
            string unFile = outPath + "\\" + projectName + "(不加密)" + unSuffix, file = outPath + "\\" + projectName + "(加密)" + suffix;
            FileOpi.Delete(unFile);
            FileOpi.Delete(file);
            File.Copy(genXmlFilePath, unFile);
            if (encryptXMLFilePath != "")
                File.Copy(encryptXMLFilePath, file);
            // Each copy's hash is compared with its source. On a mismatch both output copies are
            // deleted, while the backup is kept.
            if (FileOpi.HashFile(genXmlFilePath) != FileOpi.HashFile(unFile)
                || (encryptXMLFilePath != "" && FileOpi.HashFile(encryptXMLFilePath) != FileOpi.HashFile(file)))
            {
                FileOpi.Delete(unFile);
                FileOpi.Delete(file);
                MsgBoxA.ShowError("投标文件生成出错，请重新生成!\r\n复制到指定目录时失败");
                return;
            }
            // BasicDB.CA_CreateTip replaces the default success text when it is set.
            MsgBoxA.ShowInformation(string.IsNullOrEmpty(TBContext.BasicDB.CA_CreateTip) ? "文件生成成功!\r\n请务必携带当前生成标书时所插的CA锁按招标文件要求进行解密!" : TBContext.BasicDB.CA_CreateTip);
        }

        /// <summary>上传页：区域有自己的 TBFileUpload 时用区域的</summary>
        private void pStepUpload_Click(object sender, EventArgs e)
        {
            // The type name is built from the area. For example, Area "XJ" gives
            // "TorveRex.UI.XJ.GenBiaoShu.TBFileUpload".
            TBFileUpload frm = TBContext.GetExtType<TBFileUpload>("TorveRex.UI." + TBContext.Area + ".GenBiaoShu.TBFileUpload", null);
            frm.TBContext = TBContext;
            frm.ShowDialog();
        }
        #endregion
    }
}
