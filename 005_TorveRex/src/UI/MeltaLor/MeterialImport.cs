/*
 * Handles importing and editing of one material document for the node in OpenNodeName and the
 * catalog in FileCatalog, by overriding the inherited import and edit button handlers. Import
 * reads a chosen file and checks its size. It turns the file into a PDF, by external conversion or
 * a direct copy, then watermarks it, stores both the original and the PDF, records the file type
 * and shows the PDF. Edit takes the stored original, renames it to carry its extension, waits
 * while it is edited in Word, then runs the same size check, conversion, watermark and save. The
 * two handlers share the inherited docPath, pdfPath and convertPos fields, so a later edit can
 * reuse the pdfPath left by an import.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using TorveRex.UI;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Common;
using AlvorioWinLib.Common;
using Alvorio.Data;
using iTextSharp.text.pdf;
using FileOpi = TorveRex.Bizlogic.Common.FileOpi;

namespace TorveRex.UI.MeltaLor
{
	[TBUIAttribute("8", true)]
	[TBUIAttribute("25", true)]
	public class MeterialImport : TorveRex.UI.WordShow.MeterialImport
	{
        protected override void btnImportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog filedgl = new OpenFileDialog();
            filedgl.Title = "打开";
            // The dialog offers pdf, jpg, bmp and png, but the extension branch below also
            // converts doc, docx, xls and xlsx if such a name is entered.
            filedgl.Filter = SystemInfo.GetFilter("*.pdf;*.jpg;*.bmp;*.png");
            if (filedgl.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // FileSize is in megabytes; with 20 the limit below is 20 * 1024 * 1024 = 20971520
            // bytes.
            int FileSize = TBContext.BasicDB.FileSize;
            // For one template code and two project numbers the limit is replaced by 100 MB,
            // whatever the configured value.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "SMJTTYZHPGF")
            {
                if (TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3504010030000774001001" || TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3504010030000774001002")
                {
                    FileSize = 100;
                }

            }
            //判断文件大小
            long fileLength = new FileInfo(filedgl.FileName).Length;
            if (fileLength > FileSize * 1024 * 1024)
            {
                // Message W002 is filled with the FileSize parameter, so the user sees the limit
                // that applied.
                string strMsgName = "W002";
                Dictionary<string, string> dicParams = new Dictionary<string, string>();
                dicParams.Add("FileSize", FileSize.ToString());
                MsgTips w21 = new MsgTips(strMsgName, dicParams);
                w21.ShowDialog();
                return;
            }
            HideWarningPage();

            ShowOpaqueLayer(mainPanel, 125, true);


            TBContext.FireInitProcessBar("准备转PDF", 0, 100, ProcessEventArgs.SowType.Persent);
            // The PDF target is named after the node in the template temp folder, and any earlier
            // file there is removed before it is rebuilt.
            pdfPath = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
            FileOpi.Delete(pdfPath);

            // Lowercasing makes "scan.PNG" give "png"; a name with no dot gives LastIndexOf -1, so
            // the whole name is used and ends in the unsupported branch.
            string unknow = filedgl.FileName.Substring(filedgl.FileName.LastIndexOf(".") + 1).ToLower();
            if (unknow == "doc" || unknow == "docx" || unknow == "bmp" || unknow == "png" || unknow == "jpg"
                        || unknow == "xls" || unknow == "xlsx")
            {
                TBContext.FireDoProcess("转PDF", 50);
                convertPos = 50;
                // Conversion works on a copy under a new GUID name that keeps the extension,
                // leaving the chosen file untouched.
                docPath = TBContext.TemplateTmpPath + Guid.NewGuid() + "." + unknow;
                TBContext.FileOpi.Copy(filedgl.FileName, docPath, true);
                ZtbFileExternalProxy externalProxy = new ZtbFileExternalProxy();
                // An empty result means the conversion succeeded; any text stops the import below.
                string strPDFMessage = externalProxy.ConvertFile2PDF(docPath, pdfPath, true);
                // Only for one template code and the "技术文件" node, a converted PDF over 100 pages
                // is refused before anything is saved.
                if (String.IsNullOrEmpty(strPDFMessage) && TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJSZSGFB" && OpenNodeName.ToString() == "技术文件")
                {
                    PdfReader reader = new PdfReader(pdfPath);
                    int pdfPageCount = reader.NumberOfPages;
                    reader.Close();
                    if (pdfPageCount > 100)
                    {
                        MsgBox.ShowWarning("技术文件必须小于100页！请处理后重新导入！");
                        TBContext.FireProcessEnd();
                        HideOpaqueLayer();
                        return;
                    }
                }
                if (!String.IsNullOrEmpty(strPDFMessage))
                {//不为TRUE，需要处理
                    TBContext.FireProcessEnd();
                    HideOpaqueLayer();
                    return;
                }
            }
            else if (unknow == "pdf")
            {
                #region 禁止上传加密的PDF文档
                // Password-protected PDFs are refused before any page count or copy.
                Boolean isPwdPdf = ComFunction.CheckPDFHasPassword(filedgl.FileName);
                if (isPwdPdf)
                {
                    MsgBox.ShowWarning("该PDF中设置了密码，无法导入！请处理后重新导入！");
                    TBContext.FireProcessEnd();
                    HideOpaqueLayer();
                    return;
                }
                #endregion

                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJSZSGFB" && OpenNodeName.ToString() == "技术文件")
                {
                    PdfReader reader = new PdfReader(filedgl.FileName);
                    int pdfPageCount = reader.NumberOfPages;
                    reader.Close();
                    if (pdfPageCount > 100)
                    {
                        MsgBox.ShowWarning("技术文件必须小于100页！请处理后重新导入！");
                        TBContext.FireProcessEnd();
                        HideOpaqueLayer();
                        return;
                    }
                }
                // A PDF needs no conversion and is copied straight to the target path.
                TBContext.FileOpi.Copy(filedgl.FileName, pdfPath, false);
            }
            else
            {
                MsgBox.ShowWarning("导入文件格式不支持!");
                HideOpaqueLayer();
                return;
            }
            TBContext.FireDoProcess("保存PDF", 80);
            // MergeWithWater returns the path of the watermarked PDF, and every later step uses
            // that path.
            pdfPath = TBContext.ProjectFileInfo.MergeWithWater(pdfPath, TBContext.ProjectFileInfo.CurrentProject.WaterPath, TBContext);

            // The original is stored with flag "0" and the PDF separately, both under the node
            // name and catalog.
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filedgl.FileName, "0", "");
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdfPath);

            string strLX = TBContext.ProjectFileInfo.GetFileLXByFileTag(unknow);
            // FileLx is set from the imported extension on the row matching node name and catalog;
            // quotes are doubled and null names count as empty.
            TBContext.ProjectFileInfo.ExecuteNonQuery("update TBFiles set FileLx=" + strLX + " where RealName='" + (OpenNodeName ?? "").Replace("'", "''") + "' and FileCatalog='" + (FileCatalog ?? "").Replace("'", "''") + "'");

            fileShowCtl1.OpenFile(pdfPath, true);
            TBContext.FireDoProcess("导入成功", 100);
            TBContext.FireProcessEnd();

            HideOpaqueLayer();
        }
        /// <summary>
        /// Edit reopens the stored original in Word and rebuilds the PDF from it afterwards.
        /// </summary>
        protected override void btnEdit_Click(object sender, EventArgs e)
        {
            // Any message from AllowEditMsg means editing is not allowed now, and it is shown
            // instead.
            string strmsg = SystemInfo.AllowEditMsg();
            if (!String.IsNullOrEmpty(strmsg))
            {
                MsgBox.ShowInformation(strmsg);
                return;
            }
            try
            {
                // If the four-argument lookup throws, the two-argument GetFile is used instead.
                docPath = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true);
            }
            catch
            {// 兼容原有的编辑 
                docPath = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog);
            }
            if (docPath == null || docPath == "")
            {
                MsgBox.ShowInformation("请先导入文档之后再编辑");
                return;
            }




            // The stored file type decides the extension; an empty mapping is taken as "doc", and
            // only doc or docx may be edited.
            string strLx = TBContext.ProjectFileInfo.GetFileLX(OpenNodeName, FileCatalog);
            string fileTag = TBContext.ProjectFileInfo.GetFileTagByFileLx(strLx);

            if (fileTag == "")
                fileTag = "doc";

            if ((fileTag != "doc") && (fileTag != "docx"))
            {
                MsgBox.ShowInformation("该类型文档暂不支持编辑功能！");
                return;
            }

            // The stored file has no extension, so it is renamed with one. Any file already at
            // that name is deleted first, because File.Move throws when the destination exists.
            string docPathWithDocEx = docPath + "." + fileTag;

            try
            {
                if (File.Exists(docPathWithDocEx))
                {
                    File.Delete(docPathWithDocEx);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("文件被占用，请重启电脑后再进行制作!", ex);
            }
            File.Move(docPath, docPathWithDocEx);
            // If the renamed file is not recognised as Word, editing stops here and the file keeps
            // its new name.
            if (!ComFunction.IsWord(docPathWithDocEx))
            {
                MsgBox.ShowInformation("该类型文档暂不支持编辑功能！");
                return;
            }

            docPath = docPathWithDocEx;

            ShowOpaqueLayer(mainPanel, 125, true);
            // ShowDialog blocks until the wait window closes, so the size check below reads the
            // edited file.
            WordShow. WaitWordExit wordExit = new WordShow.WaitWordExit();
            wordExit.WordPath = docPath;
            wordExit.ShowDialog();


            int FileSize = TBContext.BasicDB.FileSize;
            //判断文件大小
            long fileLength = new FileInfo(docPath).Length;

            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "SMJTTYZHPGF")
            {
                if (TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3504010030000774001001" || TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3504010030000774001002")
                {
                    FileSize = 100;
                }

            }

            // An oversized result is not stored; the user may only save a copy elsewhere with the
            // same extension.
            if (fileLength > FileSize * 1024 * 1024)
            {
                if (MsgBox.ShowQuestionYesNo("系统暂不支持超过" + FileSize + "M的文件，建议您可以先进行图片压缩后上传，是否保存当前文档？"))
                {
                    SaveFileDialog sfile = new SaveFileDialog();
                    sfile.FileName = OpenNodeName;
                    sfile.Filter = "支持文件类型(*." + fileTag + ")|*." + fileTag;
                    if (sfile.ShowDialog() == DialogResult.OK)
                    {
                        File.Copy(docPath, sfile.FileName, true);
                    }
                }
                HideOpaqueLayer();
                return;
            }

            FileOpi.Delete(pdfPath);

            TBContext.FireInitProcessBar("正在转换PDF", 0, 100, ProcessEventArgs.SowType.Count);
            // The edited original is stored before conversion, so it is kept even if conversion
            // then fails.
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, docPath, "0", "");
            TBContext.FireDoProcess("", 30);
            convertPos = 30;
            // Without a PDF path from an earlier import, one is made from the document path, e.g.
            // "X.docx" gives "X.docx.pdf".
            if (String.IsNullOrEmpty(pdfPath))
            {
                pdfPath = docPath + ".pdf";
            }
            ZtbFileExternalProxy externalProxy = new ZtbFileExternalProxy();
            string convertRet = externalProxy.ConvertFile2PDF(docPath, pdfPath, true);
            if (!String.IsNullOrEmpty(convertRet))
            {
                TBContext.FireProcessEnd();
                HideOpaqueLayer();

                return;
            }
            TBContext.FireDoProcess("", 80);
            pdfPath = TBContext.ProjectFileInfo.MergeWithWater(pdfPath, TBContext.ProjectFileInfo.CurrentProject.WaterPath, TBContext);
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdfPath);
            TBContext.FireDoProcess("", 100);

            fileShowCtl1.OpenFile(pdfPath, true);
            HideOpaqueLayer();
            TBContext.FireProcessEnd();
        }
	}
}
