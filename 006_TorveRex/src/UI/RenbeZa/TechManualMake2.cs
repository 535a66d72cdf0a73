/*
 * Imports a file into the node selected in the technical-bid tree. The chosen file is checked in
 * turn: Word files must load, the file must not be empty, it must be within the size limit, its
 * name must have no special characters, and its name must not already be used in three tables.
 * Word, image and Excel files are converted to a PDF in currentTemp, while PDF, DWG and DWF files
 * are used as they are. The result is saved with SaveToTechPDFFile, the original is copied into
 * TemplateTechDocPath, and a TechTreeList1 row links it to the node before the grid and tree
 * reload. The import and delete buttons stay disabled while the import runs.
 */
using Alvorio.ZTB.Core;
using GalneNix;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// 招标项目情况>>技术标
    /// </summary>
    [TBUI("1", true)]
    public class TechManualMake2 : UI.Tech.TechManualMake2
    {
        public
            override void epbtnInput_Click(object sender, EventArgs e)
        {
            // The node is captured before the dialog opens. Its Text becomes the TreeName stored
            // for the file and is used to find the node again afterwards.
            TreeNode SNode = TechTree.SelectedNode;
            openFileDialog1.FileName = "";
            // For these template codes the dialog offers Word and PDF files. Other templates get
            // the default filter for PDF, drawing and image types.
            if(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMSLSG2025" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTDQSLGCSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQSLGCSG")
            {
                openFileDialog1.Filter = "支持文件类型(*.doc,*.docx,*.pdf)|*.doc;*.docx;*.pdf";
            }
            else
            {
                openFileDialog1.Filter = SystemInfo.GetFilter("*.pdf;*.dwg;*.dwf;*.jpg;*.png;*.bmp");
            }
            // A non-empty filter configured for this template and DisplayType replaces whichever
            // filter was chosen above.
            string ft = TBContext.BasicDB.GetFileFilter(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode, DisplayType);
            if (!string.IsNullOrEmpty(ft))
            {
                openFileDialog1.Filter = ft;
            }
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            #region 新增验证word文档是否损坏
            // A chosen .doc or .docx file is test-loaded as a Word document. On failure it is loaded again
            // with PreserveIncludePictureField, and the type name is looked up under both
            // namespaces. Only when both loads fail is the import refused.
            string chosenExt = Path.GetExtension(openFileDialog1.FileName).ToLower();
            // Word files are test-loaded only when the TechQB flag is set.
            if (TBContext.BasicDB.TechQB && (chosenExt.Equals(".doc") || chosenExt.Equals(".docx")))
            {
                try
                {
                    Aspose.Words.Document doc = new Aspose.Words.Document(openFileDialog1.FileName);
                }
                catch
                {
                    try
                    {
                        // The assembly is loaded from the startup folder, and the options object
                        // is dynamic because its type is only found at run time.
                        System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(Application.StartupPath + "\\" + "Aspose.Words.dll");
                        Type loadOptionsType = assembly.GetType("Aspose.Words.LoadOptions");
                        if (loadOptionsType == null)
                        {
                            loadOptionsType = assembly.GetType("Aspose.Words.Loading.LoadOptions");
                        }
                        dynamic loadOptionsInstance = Activator.CreateInstance(loadOptionsType);
                        loadOptionsInstance.PreserveIncludePictureField = true;
                        Aspose.Words.Document doc = new Aspose.Words.Document(openFileDialog1.FileName, loadOptionsInstance);
                    }
                    catch
                    {
                        MsgBoxA.ShowWarning("检测到您导入的word文档不符合系统格式要求，请确认后重新导入！");
                        return;
                    }

                }
            }
            #endregion
            // The limit is in megabytes. For example, a limit of 10 allows up to 10 × 1024 × 1024
            // = 10485760 bytes, so a file of 10485761 bytes is refused.
            int FileSize = TBContext.BasicDB.GetFileSizeLimit(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode, DisplayType, "");
            // Empty files are refused before the size check.
            if (new FileInfo(openFileDialog1.FileName).Length == 0)
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("系统检测到您导入的文档是空文档，无法导入！");
                return;
            }
            if (new FileInfo(openFileDialog1.FileName).Length > FileSize * 1024 * 1024)
            {
                Dictionary<string, string> dct = new Dictionary<string, string>();
                dct.Add("FileSize", FileSize.ToString());
                // The "W002" tip is shown with the limit passed in as its FileSize parameter.
                MsgTips ms = new MsgTips("W002", dct);
                ms.ShowDialog();
                return;
            }
            string fileName = openFileDialog1.FileName;
            string fileName2 = Path.GetFileName(fileName);
            string ext = Path.GetExtension(fileName).ToLower();
            // The base name is used as the tree label, the PDF name and the key for every
            // uniqueness check. For example, "Plan.docx" gives "Plan" and a PDF at
            // currentTemp\Plan.pdf.
            string PFDInTree = Path.GetFileNameWithoutExtension(fileName);
            // The name checks run in this order: special characters, tree entries, then menu names
            // in TBFileForm.
            if (ComFunction.IsExitOtherChar(PFDInTree))
            {
                MsgBoxA.ShowWarning("文件名【" + PFDInTree + "】中存在特殊字符，建议去除此文件名称中的特殊字符后重新导入（建议使用中文、英文或数字的组合）!");
                return;
            }
            if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TechTreeList1 where PFDInTree='" + ComFunction.ReplaceSql(PFDInTree) + "'") > 0)
            {
                MessageBox.Show("文件名称【" + PFDInTree + "】已存在，请修改后上传！");
                return;
            }
            if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TBFileForm where FileName='" + ComFunction.ReplaceSql(PFDInTree) + "'") > 0)
            {
                MessageBox.Show("文件名称【" + PFDInTree + "】与投标文件菜单名称重复，请修改后上传！");
                return;
            }
            // From here on, every exit, including the early returns, passes through finally, which
            // ends the progress bar and re-enables the buttons.
            try
            {
                SetBtnsControl(false);
                TBContext.FireInitProcessBar("转换PDF", 0, 100, ProcessEventArgs.SowType.none, false);
                string filePDF = currentTemp + "\\" + PFDInTree + ".pdf";
                // A PDF left over with the same name is removed first, so the conversion writes a
                // new file.
                if (File.Exists(filePDF))
                {
                    File.Delete(filePDF);
                }
                TBContext.FireDoProcess("转换PDF", 50);
                if (ext.Equals(".doc") || ext.Equals(".docx") || ext.Equals(".jpg") || ext.Equals(".bmp") || ext.Equals(".png") || ext.Equals(".xls") || ext.Equals(".xlsx"))
                {
                    // A non-empty result means the conversion did not succeed, and the import
                    // stops without a message.
                    var result = new ZtbFileExternalProxy().ConvertFile2PDF(fileName, filePDF, true, true);
                    if (!string.IsNullOrEmpty(result))
                    {
                        TBContext.FireProcessEnd();
                        return;
                    }
                }
                else if (ext.Equals(".dwf") || ext.Equals(".dwg") || ext.Equals(".pdf"))
                {
                    // These types skip conversion. filePDF then points at the chosen file itself.
                    filePDF = fileName;
                }
                else
                {
                    MsgBoxA.ShowWarning("该格式不被支持，请重新导入");
                    return;
                }
                // The node type is worked out from the full file name. It is placed in the insert
                // below without quotes.
                string nodaType = GetFilTypeByFileName(fileName2);
                TBContext.FireDoProcess("保存PDF", 80);
                // The TechPDFFile name check comes after conversion, so a converted PDF in
                // currentTemp remains even when the import is refused here.
                if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TechPDFFile where FileName='" + ComFunction.ReplaceSql(PFDInTree) + "'") > 0)
                {
                    MsgBoxA.ShowWarning("文件名称【" + PFDInTree + "】已存在，请修改后上传！");
                    return;
                }
                // CurrentName is set before the PDF is saved.
                CurrentName = PFDInTree;
                SaveToTechPDFFile(PFDInTree, nodaType, filePDF, SNode.Text);
                // For these template codes the local SaveTechDoc is used. It copies only .doc,
                // .docx and .pdf files. Other templates hand the copy to
                // ProjectFileInfo.SaveTechDoc.
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTDQSLGCSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMSLSG2025" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQSLGCSG")
                {
                    SaveTechDoc(fileName, TBContext.TemplateTechDocPath + Path.GetFileName(fileName));
                }
                else
                {
                    TBContext.ProjectFileInfo.SaveTechDoc(fileName, TBContext.TemplateTechDocPath +
                       Path.GetFileName(fileName));
                }

                ClearPDF();
                // The new row stores the node text as TreeName and the base name as both FileName
                // and PFDInTree. These are the values the earlier duplicate checks look up.
                string sql = "insert into TechTreeList1(TreeName,NodeType,FileName,PFDInTree) values('" +
                    ComFunction.ReplaceSql(SNode.Text) + "'," + nodaType + ",'" + ComFunction.ReplaceSql(PFDInTree) + "','" + ComFunction.ReplaceSql(PFDInTree) + "')";
                TBContext.ProjectFileInfo.ExecuteNonQuery(sql, null);

                // The grid and tree are rebuilt first. DoEvents lets the tree update before
                // GetSelectNode searches from the root for the node with the saved text.
                ShowDGV(SNode.Text);
                LoadTree();
                Application.DoEvents();
                GetSelectNode(TechTree.Nodes[0], SNode.Text, selectNode);
                TBContext.FireDoProcess("完成", 100);
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the user sees no message beyond the progress bar
                // closing.
                Bizlogic.Golobal.Log.Error("导入文件失败", ex);
            }
            finally
            {
                TBContext.FireProcessEnd();
                SetBtnsControl(true);
            }

        }
        /// <summary>
        /// 将文件拷贝到文档目录
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveTechDoc(string filePath, string destPath)
        {
            // Files of other types are skipped without notice. For the listed types, the
            // destination is overwritten and error.db3 in TemplateTmpPath is deleted after the
            // copy.
            if (Path.GetExtension(filePath).ToLower().Equals(".doc") || Path.GetExtension(filePath).ToLower().Equals(".docx") || Path.GetExtension(filePath).ToLower().Equals(".pdf"))
            {
                File.Copy(filePath, destPath, true);
                FileOpi.Delete(TBContext.TemplateTmpPath + "error.db3");
            }
        }
        /// <summary>
        /// The import and delete buttons are switched together, so neither can be used while an
        /// import is running.
        /// </summary>
        private void SetBtnsControl(bool enable)
        {
            epbtnInput.Enabled = enable;
            epBtnDel.Enabled = enable;
        }
    }
}
