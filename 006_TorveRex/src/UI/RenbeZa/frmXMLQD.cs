/*
 * A Windows Forms page that imports a bill-of-quantities list, checks it and shows its project
 * heading rows in a grid. It also turns the list into a PDF through a plug-in DLL loaded at run
 * time, and for project type "3" it manages an Excel import panel. Importing (toolAdd_Click)
 * validates the chosen file, copies it to a temp path, binds it through InitDataGrid and stores
 * both copies in project storage. Generation (toolBtnSCQD_Click) later reads the shared filePath,
 * runs XSDCheckQD, then ConvertXML2PDF, then SaveXMLPDFFile. The cover and general-description PDF
 * paths set in ShowLoad are passed to the plug-in. GainXiangMuBM separately reads two name
 * attributes from a /XiangMuInfo XML file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Runtime.InteropServices;
using TorveRex_UI.QDManage;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using static TorveRex.Bizlogic.Golobal;
using System.Diagnostics;
using static TorveRex.Bizlogic.ProcessEventArgs;
using Microsoft.Practices.EnterpriseLibrary.Data;
using CCWin.SkinControl;
using Alvorio.ZTB.QingBiao;
using Alvorio.Data;
using AlvorioWinLib.Common;
using FileOpi = TorveRex.Bizlogic.Common.FileOpi;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// Override of the base list form; filePath, dt, SMPDFFile, CoverPDFFile, the PDF viewers and
    /// the tab controls are not declared here and come from the base class.
    /// </summary>
    [TBUI("3", true)]
    public class frmXMLQD : TorveRex_UI.QDManage.frmXMLQD
    {

        /// <summary>
        /// Created only by InitExcelQDPanel when XMType is "3", so it stays null for other project
        /// types and every use first checks for null.
        /// </summary>
        private ExcelQDImportPanel ZWexcelQDImportPanel;

        private string TBversion = "";

        /// <summary>
        /// Native routine whose returned pointer is read with Marshal.PtrToStringAnsi;
        /// toolAdd_Click uses it to transform the SoftNum attribute before checking it.
        /// </summary>
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string content);

        /// <summary>
        /// Import flow: pick a file, reject it on any failed check with a message, otherwise copy
        /// it, bind the grid and save the converted copy and the original to project storage.
        /// </summary>
        protected override void toolAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "导入工程量清单";
            // Lists of version "4.0" are always plain xml; for other versions the extension comes
            // from the basic database's filter setting.
            string ext = "";
            if (TBContext.QDContext.CurrentQDInfo.ZBQDVersion == "4.0")
            {
                ext = "xml";
            }
            else
            {
                ext = TBContext.QDContext.GetEconTBFileFilter(TBContext.BasicDB.EconTBFileFilter, "");
            }
            openFileDialog.Filter = "清单文件(*." + ext + ")|*." + ext + "";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The field is set before validation, so a rejected file can still be left in
                // filePath on some early returns; only the version mismatch and exception paths
                // reset it to "".
                filePath = openFileDialog.FileName;
                try
                {
                    // QDImportCheck signals rejection by returning a non-empty message.
                    string errorinfo = TBContext.QDContext.QDImportCheck(filePath);
                    if (!string.IsNullOrEmpty(errorinfo))
                    {
                        MsgBox.ShowError(errorinfo);
                        return;
                    }
                    // The path may be mapped to another file here, and every later step, including
                    // the copy, uses the mapped path.
                    filePath = TBContext.QDContext.GetOrgEconTBFile(filePath);
                    // The copy goes into TemplateTmpPath under the node name, e.g. node "X" gives
                    // TemplateTmpPath + "X.xml", and overwrites any earlier import.
                    string ConvertedFilePath = TBContext.TemplateTmpPath + OpenNodeName + ".xml";
                    if (File.Exists(filePath))
                    {
                        File.Copy(filePath, ConvertedFilePath, true);
                    }
                    string TbQDVersion = "";
                    // The version read from the chosen file must equal the tender list's version;
                    // on a mismatch the grid and generated PDF are cleared so no stale list stays
                    // on screen.
                    string GetQDVersion = TBContext.QDContext.qdBase.GetQDVersion(filePath, out TbQDVersion);
                    if (TBContext.QDContext.CurrentQDInfo.ZBQDVersion != GetQDVersion)
                    {
                        MsgBox.ShowError("当前导入的清单与招标（答疑）清单接口不一致，请导入正确的清单！");
                        ClearGenPDF();
                        filePath = "";
                        InitDataGrid("");
                        return;
                    }
                    // For type "3" lists at version "1.0", the root element must carry 造价类型 equal
                    // to "投标", otherwise the file is refused.
                    if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3" && TBContext.QDContext.CurrentQDInfo.ZBQDVersion == "1.0")
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(filePath);
                        if (doc.DocumentElement == null || doc.DocumentElement.Attributes == null || doc.DocumentElement.Attributes["造价类型"] == null || doc.DocumentElement.Attributes["造价类型"].Value != "投标")
                        {
                            MsgBox.ShowWarning("请导入正确的投标清单文件！");
                            return;
                        }
                    }

                    // The refusal text depends only on the area alias and is shown when the
                    // SoftNum check below fails.
                    string tipInfo = "";
                    if (TBContext.BasicDB.AreaAliasName == "和田")
                    {
                        tipInfo = "该清单格式暂未接入和田公共资源交易平台，不支持导入。";
                    }
                    else
                    {
                        tipInfo = "该清单格式暂未接入自治区公共资源交易平台，不支持导入。";
                    }
                    // For type "1" lists not at version "4.0", a missing JingJiBiao root or
                    // SoftNum attribute throws here and ends in the catch block, which shows the
                    // error.
                    if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1" && TBContext.QDContext.CurrentQDInfo.ZBQDVersion != "4.0")
                    {
                        XmlDocument softDoc = new XmlDocument();
                        softDoc.Load(filePath);
                        string softNum = softDoc.SelectSingleNode("JingJiBiao").Attributes["SoftNum"].Value.ToString();
                        if (!string.IsNullOrEmpty(softNum))
                        {
                            // After the native transform, the value must contain one of the two
                            // marker strings; an empty SoftNum is refused the same way.
                            softNum = Marshal.PtrToStringAnsi(StringSet(softNum));
                            if (!softNum.Contains("AlvorioSoft+888") && !softNum.Contains("GlodonSoft2020XJFJ"))
                            {
                                MsgBox.ShowWarning(tipInfo);
                                return;
                            }
                        }
                        else
                        {
                            MsgBox.ShowWarning(tipInfo);
                            return;
                        }
                    }

                    // The grid is fed from the temp copy, not from the chosen file.
                    InitDataGrid(ConvertedFilePath);

                    // The converted copy is saved under OpenNodeName with the converted-list file
                    // type, and the original is saved under "投标原始清单" with type "330".
                    TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, ConvertedFilePath, ((int)FileTypeEnum.转换后工程量清单).ToString());
                    TBContext.ProjectFileInfo.SaveFile("投标原始清单", FileCatalog, filePath, "330");
                    ClearGenPDF();
                }
                catch (Exception ex)
                {
                    // Clearing filePath makes a later generate click stop with its "no list file"
                    // warning, because File.Exists("") is false.
                    filePath = "";
                    Golobal.Log.Error("接受清单出错", ex);
                    MsgBoxA.ShowError("请导入正确清单:" + ex.Message);
                }
            }
        }


        /// <summary>
        /// Fills the three-column table XH/BH/Name from the list file; a missing path, including
        /// "", only unbinds the grid, which is how callers clear it.
        /// </summary>
        protected override void InitDataGrid(string filePath)
        {
            if (!File.Exists(filePath))
            {
                dgvList.DataSource = null;
                dgvList.ClearSelection();
                return;
            }
            try
            {
                // The table is built once and reused, so later loads only clear its rows.
                if (dt == null)
                {
                    dt = new DataTable("List");
                    DataColumn colXH = new DataColumn("XH");
                    dt.Columns.Add(colXH);
                    DataColumn colBH = new DataColumn("BH");
                    dt.Columns.Add(colBH);
                    DataColumn colQDName = new DataColumn("Name");
                    dt.Columns.Add(colQDName);
                }
                else
                {
                    dt.Clear();
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                // For types "1" and "2", version "4.0" gives one row per 总工程 node, e.g. two such
                // nodes give rows numbered "1" and "2"; other versions read the JingJiBiao root,
                // which yields at most one row.
                if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1" || TBContext.ProjectFileInfo.CurrentProject.XMType == "2")
                {
                    if (TBContext.QDContext.GetQDVersion().ToString() == "4.0")
                    {
                        int zbBaseIndex = 0;
                        foreach (XmlNode zbNode in doc.SelectNodes("工程造价数据文件/工程数据/总工程"))
                        {
                            zbBaseIndex = zbBaseIndex + 1;
                            DataRow dr = dt.NewRow();
                            dr["XH"] = zbBaseIndex.ToString();
                            dr["BH"] = zbNode.Attributes["项目编码"].Value;
                            dr["Name"] = zbNode.Attributes["项目名称"].Value;
                            dt.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        int zbBaseIndex = 0;
                        foreach (XmlNode zbNode in doc.SelectNodes("JingJiBiao"))
                        {
                            zbBaseIndex = zbBaseIndex + 1;
                            DataRow dr = dt.NewRow();
                            dr["XH"] = zbBaseIndex.ToString();
                            dr["BH"] = zbNode.Attributes["Xmbh"].Value;
                            dr["Name"] = zbNode.Attributes["Xmmc"].Value;
                            dt.Rows.Add(dr);
                        }
                    }
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                {
                    // Type "3" always builds a single row numbered 1; a missing node or attribute
                    // throws before the row is added and is swallowed, so the grid binds to an
                    // empty table.
                    try
                    {
                        XmlNode node = doc.SelectSingleNode("/JingJiBiao");
                        XmlNode projectNode = doc.SelectSingleNode("/建设项目");
                        int index = 1;
                        DataRow dr = dt.NewRow();
                        dr["XH"] = index;
                        // Versions 3.0 to 3.5 (excluding 3.3) read Xmbh/Xmmc from JingJiBiao,
                        // "1.0" reads the 建设项目 root, and any other version reads Gcbh/Gcmc.
                        if (TBContext.QDContext.GetQDVersion().ToString() == "3.0" || TBContext.QDContext.GetQDVersion().ToString() == "3.1" || TBContext.QDContext.GetQDVersion().ToString() == "3.2" || TBContext.QDContext.GetQDVersion().ToString() == "3.4" || TBContext.QDContext.GetQDVersion().ToString() == "3.5")
                        {
                            //显示招标工程编号
                            dr["BH"] = node.Attributes["Xmbh"].Value;
                            //显示招标工程名称
                            dr["Name"] = node.Attributes["Xmmc"].Value;
                        }
                        else if (TBContext.QDContext.GetQDVersion().ToString() == "1.0")
                        {
                            //显示招标工程编号
                            dr["BH"] = projectNode.Attributes["项目编号"].Value;
                            //显示招标工程名称
                            dr["Name"] = projectNode.Attributes["项目名称"].Value;
                        }
                        else
                        {
                            //显示招标工程编号
                            dr["BH"] = node.Attributes["Gcbh"].Value;
                            //显示招标工程名称
                            dr["Name"] = node.Attributes["Gcmc"].Value;
                        }

                        dt.Rows.Add(dr);
                    }
                    catch { }
                }
                // With automatic columns off, only columns already defined on dgvList appear.
                dgvList.AutoGenerateColumns = false;
                dgvList.DataSource = dt;
                dgvList.ClearSelection();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the tender list's version attribute: Bbh for type "2", Version for types "1" and
        /// "3", and "" for any other type.
        /// </summary>
        private string GetZBQDVersion()
        {
            string TBversion = "";
            byte[] bytes = null;

            // The stored file with the highest ZBDYTimes value is the one read.
            int times = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            bytes = TBContext.ProjectFileInfo.GetFileBinary("工程量清单.xml", "-1", times, "0");
            string filename = "";
            string path = TBContext.ProjectFileInfo.GetFilePathByFileType("911", out filename, times);

            // When a file of type 911 exists on disk it is used; otherwise the stored binary of
            // 工程量清单.xml is parsed.
            if (FileOpi.Exists(path))
            {
                filename = TBContext.ProjectFileInfo.ExecuteToString("select FileName from TBFiles where FileType=911");
                string jjbZBpath = TBContext.TemplateTmpPath + "解密招标清单.xml";
                try
                {
                    // The file is first tried as compressed data; if decompression throws, the
                    // original path is parsed as plain XML.
                    DelSole.DotZLibCompressor.DotZLib.Decompress(path, jjbZBpath);
                    path = jjbZBpath;
                }
                catch { }
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlNode node = doc.SelectSingleNode("/JingJiBiao");
                if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2")
                {
                    TBversion = node.Attributes["Bbh"].Value.ToString();

                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                {
                    TBversion = node.Attributes["Version"].Value.ToString();
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1")
                {
                    TBversion = node.Attributes["Version"].Value.ToString();

                }
            }
            else
            {
                MemoryStream memoryStream = new MemoryStream(bytes);
                XmlDocument document = new XmlDocument();
                document.Load(memoryStream);
                // The stored XML may wrap JingJiBiao inside XiangMuInfo or have it as the root, so
                // both locations are tried.
                XmlNode projectNode = document.SelectSingleNode("/XiangMuInfo/JingJiBiao");
                if (projectNode == null)
                {
                    projectNode = document.SelectSingleNode("/JingJiBiao");
                }
                // The document is reduced to the JingJiBiao element alone before its attribute is
                // read.
                document.RemoveAll();
                document.AppendChild(projectNode);
                if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2")
                {
                    TBversion = projectNode.Attributes["Bbh"].Value.ToString();

                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                {
                    TBversion = projectNode.Attributes["Version"].Value.ToString();
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1")
                {
                    TBversion = projectNode.Attributes["Version"].Value.ToString();

                }

            }
            return TBversion;
        }

        /// <summary>
        /// Returns the root's 标准版本号 attribute, or "" when there is no root or no such attribute.
        /// </summary>
        private string GetStandardVersion(XmlDocument xdoc)
        {
            if (xdoc.DocumentElement == null || xdoc.DocumentElement.Attributes == null)
            {
                return "";
            }
            if (xdoc.DocumentElement.Attributes["标准版本号"] != null)
            {
                return xdoc.DocumentElement.Attributes["标准版本号"].Value;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Two project cases get their own layout and return without calling the base: type "3"
        /// lists at version "3.0", and the four template codes listed below. Every other project
        /// uses the base layout.
        /// </summary>
        public override void ShowLoad()
        {
            if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3" && TBContext.QDContext.GetQDVersion().ToString() == "3.0")
            {
                // In the designer there is no project context, so loading stops here.
                if (this.DesignMode)
                {
                    return;
                }
                string path = TBContext.ProjectFileInfo.GetPDFFile(OpenNodeName, FileCatalog);

                if (!string.IsNullOrEmpty(path))
                {
                    // The last tab is selected before the saved PDF is shown in basePdf2.
                    tabUploadQD.SelectedIndex = tabUploadQD.TabPages.Count - 1;
                    basePdf2.ShowFile(path, true);
                }
                // CoverPDFFile and SMPDFFile are kept in fields because ConvertXML2PDF passes them
                // to the plug-in later.
                CoverPDFFile = TBContext.ProjectFileInfo.GetPDFFile("清单封面", FileCatalog, "103");
                if (File.Exists(CoverPDFFile))
                {
                    basePdfCover.ShowFile(CoverPDFFile, false);
                }
                else
                {
                    // With no cover PDF and editing not allowed, a warning page takes the viewer's
                    // place and size.
                    if (!SystemInfo.IsAllowEdit())
                    {
                        InitWarningPage(tabPageCover, basePdfCover.Location, basePdfCover.Size, "WordQTips");
                    }
                }
                //总说明
                SMPDFFile = TBContext.ProjectFileInfo.GetPDFFile("清单总说明", FileCatalog, "104");
                if (File.Exists(SMPDFFile))
                {
                    basePdf1.ShowFile(SMPDFFile, false);
                }

                else
                {
                    if (!SystemInfo.IsAllowEdit())
                    {
                        InitWarningPage(tabZongSM, basePdf1.Location, basePdf1.Size, "WordQTips");
                    }
                }

                // The stored list of type "0" becomes filePath, so generation can run without a
                // new import.
                string path1 = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0);
                if (File.Exists(path1))
                {
                    filePath = path1;
                    InitDataGrid(filePath);
                }
                // Only this branch turns on Excel import, which InitExcelQDPanel then checks.
                AllowExcelQDImport = true;
                InitExcelQDPanel();
                return;
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "XJYTHFJSZ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTFJSZSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQJSGGSG")
            {
                if (this.DesignMode)
                {
                    return;
                }
                // These templates have no cover page; ConvertXML2PDF passes "" as the cover for
                // the same four codes.
                tabUploadQD.Controls.Remove(tabPageCover);
                toolStripLabel2.Text = TBContext.QDContext.GetQDTips();
                string path = TBContext.ProjectFileInfo.GetPDFFile(OpenNodeName, FileCatalog);

                if (!string.IsNullOrEmpty(path))
                {
                    tabUploadQD.SelectedIndex = tabUploadQD.TabPages.Count - 1;
                    basePdf2.ShowFile(path, true);
                }
                //总说明

                SMPDFFile = TBContext.ProjectFileInfo.GetPDFFile("清单总说明", FileCatalog, "104");
                if (File.Exists(SMPDFFile))
                {
                    basePdf1.ShowFile(SMPDFFile, false);
                }

                else
                {
                    if (!SystemInfo.IsAllowEdit())
                    {
                        InitWarningPage(tabZongSM, basePdf1.Location, basePdf1.Size, "WordQTips");
                    }
                }

                string path1 = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0);
                if (File.Exists(path1))
                {
                    filePath = path1;
                    InitDataGrid(filePath);
                }
                InitExcelQDPanel();
                InitCultureUI(this);

                return;
            }

            base.ShowLoad();
        }

        /// <summary>
        /// The button stays disabled while it works; early returns re-enable it directly and the
        /// rest re-enable it in finally.
        /// </summary>
        protected override void toolBtnSCQD_Click(object sender, EventArgs e)
        {
            toolBtnSCQD.Enabled = false;
            // The plug-in is looked for under the area's 清单 folder, then under a subfolder named
            // after the project's area; ConvertXML2PDF uses the same lookup.
            string pdfdllPath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
            if (!File.Exists(pdfdllPath))
            {
                pdfdllPath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\" + TBContext.ProjectFileInfo.CurrentProject.AreaName + "\\QDPDFWriterDlg.dll";
            }
            
            // An Excel list in use replaces filePath with its XML conversion, stored as type "0";
            // if no file results, generation stops without a message.
            if (ZWexcelQDImportPanel != null && ZWexcelQDImportPanel.IsUsed)
            {
                filePath = ZWexcelQDImportPanel.ConvertToXML();
                if (!File.Exists(filePath))
                {
                    toolBtnSCQD.Enabled = true;
                    return;
                }
                TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filePath, "0", "");
            }

            if (!File.Exists(pdfdllPath))
            {
                MsgBox.ShowError("转换PDF处理程序不存在!");
                toolBtnSCQD.Enabled = true;
                return;
            }
            //答疑清单excel导入
            if (excelQDImportPanel != null && excelQDImportPanel.IsUsed)
            {
                filePath = excelQDImportPanel.ConvertToXML();
                TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filePath, "0", "");
            }

            if (!File.Exists(filePath))
            {
                MsgBox.ShowWarning("未传入清单文件，无法生成!");
                toolBtnSCQD.Enabled = true;
                return;
            }
            // Progress runs from 0 to 100 with steps at 20 (check), 30 (convert) and 95 (open).
            TBContext.FireInitProcessBar("转换工程量清单", 0, 100, SowType.unknow, false);
            try
            {
                string OutPDF = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
                string DebugInfo = "";

                long tick1 = ComFunction.GetStartTick();
                TBContext.FireDoProcess("清单校验", 20);
                // A failed check returns inside the try block, so finally still ends the progress
                // bar and re-enables the button.
                bool bl = this.XSDCheckQD(filePath);
                if (bl == false)
                {
                    return;
                }
                // DebugInfo gathers one timing line per stage and is logged only after success.
                DebugInfo = DebugInfo + "XSDCheck用时:" + ComFunction.GetSpanSecond(tick1).ToString() + "\r\n";
                tick1 = ComFunction.GetStartTick();
                TBContext.FireDoProcess("开始转PDF", 30);
                ConvertXML2PDF(filePath, OutPDF);
                DebugInfo = DebugInfo + "转PDF用时:" + ComFunction.GetSpanSecond(tick1).ToString() + "\r\n";
                tick1 = ComFunction.GetStartTick();

                //将XML，PDF保存至数据库中
                SaveXMLPDFFile(filePath, OutPDF, ref DebugInfo, ref tick1);

                FileOpi.Delete(TBContext.TemplateTmpPath + "123.mdb");
                FileOpi.Delete(TBContext.TemplateTmpPath + "123.db3");
                TBContext.FireDoProcess("打开PDF", 95);
                tick1 = ComFunction.GetStartTick();
                basePdf2.ShowFile(OutPDF, true);
                DebugInfo = DebugInfo + "打开PDF:" + ComFunction.GetSpanSecond(tick1).ToString() + "\r\n";
                tick1 = ComFunction.GetStartTick();

                MsgBox.ShowInformation("转换成功!");
                Golobal.Log.Debug("转换清单完成，用时情况如下：" + DebugInfo);
            }
            catch (Exception ex)
            {
                // The plug-in runs through MethodInfo.Invoke, which wraps its errors in
                // TargetInvocationException, so the inner message is shown when there is one.
                TBContext.FireDoProcess("", 100);
                Golobal.Log.Error("工程量清单转换失败:", ex);
                if (ex.InnerException != null)
                {
                    MsgBox.ShowError("转换失败:" + ex.InnerException.Message);
                }
                else
                {
                    MsgBox.ShowError("转换失败:" + ex.Message);
                }
                return;
            }
            finally
            {
                TBContext.FireProcessEnd();
                toolBtnSCQD.Enabled = true;
            }
        }

        /// <summary>
        /// Loads the plug-in assembly, creates QDPDFWriterDlg.QDPDFCreate and hooks its
        /// convertProcess event to this form's QDConvertProcess before running the conversion.
        /// </summary>
        protected override void ConvertXML2PDF(string XMLPath, string OutPDF)
        {
            string pdfdllpath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
            if (!File.Exists(pdfdllpath))
            {
                pdfdllpath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\" + TBContext.ProjectFileInfo.CurrentProject.AreaName + "\\QDPDFWriterDlg.dll";
            }
            Type typeQDCreate = Assembly.LoadFile(pdfdllpath).GetType("QDPDFWriterDlg.QDPDFCreate");
            object objQDCreate = System.Activator.CreateInstance(typeQDCreate);
            EventInfo ctEvent = typeQDCreate.GetEvent("convertProcess");
            // GetMethod without binding flags finds only public methods, so QDConvertProcess must
            // be public and match the event's handler type, or CreateDelegate throws.
            MethodInfo me = this.GetType().GetMethod("QDConvertProcess");
            Delegate d = Delegate.CreateDelegate(ctEvent.EventHandlerType, this, me);
            ctEvent.AddEventHandler(objQDCreate, d);
            TBContext.FireDoProcess("准备转PDF", 10);
            startPos = 20;
            Percent = 80;
            // The eight-string ConvertQDPDF overload is preferred and also receives the project
            // type, section type and area name.
            MethodInfo method = typeQDCreate.GetMethod("ConvertQDPDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string)});
            
            if (method != null)
            {
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "XJYTHFJSZ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTFJSZSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQJSGGSG")
                {
                    // For the four cover-less templates an empty cover path is passed in place of
                    // CoverPDFFile.
                    method.Invoke(objQDCreate, new object[] { "TB", XMLPath, SMPDFFile, "", OutPDF, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.AreaName });
                }
                else
                {
                    method.Invoke(objQDCreate, new object[] { "TB", XMLPath, SMPDFFile, CoverPDFFile, OutPDF, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.AreaName });
                }
            }
            else
            {
                // Plug-ins without the eight-string overload are called by name with only the
                // first five arguments.
                method = typeQDCreate.GetMethod("ConvertQDPDF");
                method.Invoke(objQDCreate, new object[] { "TB", XMLPath, SMPDFFile, CoverPDFFile, OutPDF});
            }           
        }

        /// <summary>
        /// Only type "3" projects get the Excel panel; for other types this override does nothing
        /// and does not call the base.
        /// </summary>
        protected override void InitExcelQDPanel()
        {
            if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
            {
                string volName = "新疆水利";
                string fileTag = ((int)FileTypeEnum.EXCEL_QD).ToString();
                // The panel is built hidden and added to tabSelectQD; its "use list file" event
                // goes to the import flow and its "remove all" event clears the grid and PDF.
                ZWexcelQDImportPanel = new ExcelQDImportPanel(volName);
                ZWexcelQDImportPanel.DQInfo = fileTag;
                ZWexcelQDImportPanel.Dock = DockStyle.Fill;
                ZWexcelQDImportPanel.Visible = false;
                ZWexcelQDImportPanel.TBContext = this.TBContext;
                ZWexcelQDImportPanel.useQDFileclick += new EventHandler(excelQDImportPanel_useQDFileclick);
                ZWexcelQDImportPanel.RemoveAllQD += new EventHandler(excelQDImportPanel_RemoveAllQD);
                ZWexcelQDImportPanel.FileCatalog = FileCatalog;
                ZWexcelQDImportPanel.OpenNodeName = OpenNodeName;

                tabSelectQD.Controls.Add(ZWexcelQDImportPanel);
                tabUploadQD.SelectedIndexChanged += new EventHandler(tabUploadQD_SelectedIndexChanged);

                // With import allowed, an existing Excel project file shows and initialises the
                // panel; otherwise a stored converted list hides it, and with neither the panel is
                // shown.
                if (this.AllowExcelQDImport)
                {
                    bool bHasFile = true;
                    if (!File.Exists(TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, ((int)FileTypeEnum.转换后工程量清单).ToString(), true, 0)))
                    {
                        bHasFile = false;
                    }
                    if (TBContext.ProjectFileInfo.ContainsFile("Excel清单工程", FileCatalog, EditFileType.EXCEL_QD))
                    {
                        ShowExcelQDPanel(true);
                        ZWexcelQDImportPanel.Init();

                    }
                    else if (bHasFile)
                    {
                        ShowExcelQDPanel(false);
                    }
                    else
                    {
                        ShowExcelQDPanel(true);
                    }
                }
                else
                {
                    base.InitExcelQDPanel();
                }
            }
        }

        /// <summary>
        /// Saves only the Excel panel's project path and does not call the base handler.
        /// </summary>
        protected override void tabUploadQD_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ZWexcelQDImportPanel != null && ZWexcelQDImportPanel.IsUsed)
            {
                ZWexcelQDImportPanel.SaveProjectPath();
            }
        }

        protected override void excelQDImportPanel_RemoveAllQD(object sender, EventArgs e)
        {
            // An empty path sends InitDataGrid down its missing-file branch, which unbinds the
            // grid.
            InitDataGrid("");
            ClearGenPDF();
        }

        /// <summary>
        /// Runs the normal import, then hides the Excel panel if any file is now stored under
        /// OpenNodeName.
        /// </summary>
        protected override void excelQDImportPanel_useQDFileclick(object sender, EventArgs e)
        {
            toolAdd_Click(this, e);
            if (TBContext.ProjectFileInfo.ContainsFile(OpenNodeName, FileCatalog, ""))
            {
                ShowExcelQDPanel(false);
            }

        }

        /// <summary>
        /// Closes and disposes the three PDF viewers and saves an in-use Excel panel's project
        /// path; closing is never refused.
        /// </summary>
        public override bool OnPrepareClose()
        {
            if (basePdf2 != null)
            {
                basePdf2.CloseFile();
                basePdf2.Dispose();
            }
            if (basePdf1 != null)
            {
                basePdf1.CloseFile();
                basePdf1.Dispose();
            }
            if (basePdfCover != null)
            {
                basePdfCover.CloseFile();
                basePdfCover.Dispose();
            }
            if (ZWexcelQDImportPanel != null && ZWexcelQDImportPanel.IsUsed)
            {
                ZWexcelQDImportPanel.SaveProjectPath();
            }
            return true;
        }

        /// <summary>
        /// Needs ZWexcelQDImportPanel to exist, i.e. InitExcelQDPanel has run for a type "3"
        /// project.
        /// </summary>
        protected override void ShowExcelQDPanel(bool show)
        {
            if (show)
            {
                // The panel is itself one of these controls, so it is hidden first and then shown
                // again below.
                foreach (Control c in tabSelectQD.Controls)
                {
                    c.Visible = false;
                }
                ZWexcelQDImportPanel.Visible = true;
            }
            else
            {
                foreach (Control c in tabSelectQD.Controls)
                {
                    c.Visible = true;
                }
                ZWexcelQDImportPanel.Visible = false;
                // Marking the panel unused makes generation and tab changes skip its conversion
                // and path saving.
                ZWexcelQDImportPanel.IsUsed = false;
            }
        }
    }

    /// <summary>
    /// Reads name attributes from the /XiangMuInfo root of an XML file; any failure gives "".
    /// </summary>
    public class GainXiangMuBM
    {
        public string getBiaoDuanMC(string PbzbPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            string BiaoDuanMC = "";
            try
            {
                // An empty path skips loading, so the lookup on the empty document throws and the
                // method returns "".
                if (!String.IsNullOrEmpty(PbzbPath))
                {
                    xmlDoc.Load(PbzbPath);
                }

                BiaoDuanMC = xmlDoc.SelectSingleNode("/XiangMuInfo").Attributes["BiaoDuanMC"].Value;

            }
            catch { }
            return BiaoDuanMC;
        }

        /// <summary>
        /// Same approach as getBiaoDuanMC, reading the XiangMuMC attribute instead.
        /// </summary>
        public string getXiangMuMC(string PbzbPath)
        {

            XmlDocument xmlDoc = new XmlDocument();
            string XiangMuMC = "";
            try
            {
                if (!String.IsNullOrEmpty(PbzbPath))
                {
                    xmlDoc.Load(PbzbPath);
                }
                XiangMuMC = xmlDoc.SelectSingleNode("/XiangMuInfo").Attributes["XiangMuMC"].Value;

            }
            catch { }
            return XiangMuMC;
        }
    }

}
