/*
 * Lets the user attach a document to the open node, turn it into a PDF, store both in the project
 * and display the PDF. ShowLoad displays any PDF already stored. The import button takes a picked
 * file, and the edit button takes the original stored under tag "0" after it is edited externally.
 * Both run the same steps: point pdfPath at a temp file, run Convert (which writes to that field),
 * save the original and the PDF, then open the PDF in the viewer. pdfPath must be assigned before
 * Convert, because Convert reads only that field for its target.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Component;

namespace TorveRex.UI.WordShow
{
    /// <summary>
    /// 材料导入：节点的内容是导入的文档（PDF、图片或 Word/Excel），转成 PDF 后存入工程并显示；
    /// Word 文档可用 Word 编辑后重新转换。
    /// </summary>
    public class MeterialImport : BaseForm
    {
        /// <summary>
        /// Viewer that fills whatever space the toolstrip leaves in mainPanel.
        /// </summary>
        protected FileShowCtl fileShowCtl1;
        protected ToolStrip toolStrip1;
        /// <summary>导入或编辑的文档、转换后的 PDF</summary>
        protected string docPath = "", pdfPath = "";
        /// <summary>转换开始时的进度位置</summary>
        protected int convertPos;

        public MeterialImport()
        {
            fileShowCtl1 = new FileShowCtl { Dock = DockStyle.Fill };
            ToolStripButton import = new ToolStripButton("导入文档"), edit = new ToolStripButton("编辑文档");
            import.Click += (s, e) => btnImportFile_Click(s, e);
            edit.Click += (s, e) => btnEdit_Click(s, e);
            toolStrip1 = new ToolStrip();
            toolStrip1.Items.AddRange(new ToolStripItem[] { import, edit });
            // The viewer is added before the toolstrip, whose default dock is Top. Docking lays
            // out the later-added toolstrip first, so the Fill viewer takes the space below it
            // instead of running under it.
            mainPanel.Controls.Add(fileShowCtl1);
            mainPanel.Controls.Add(toolStrip1);
        }

        public override void ShowLoad()
        {
            // Before the first import there is no PDF at this path, and the viewer stays empty.
            pdfPath = TBContext.ProjectFileInfo.GetPDFFile(OpenNodeName, FileCatalog);
            if (File.Exists(pdfPath))
                fileShowCtl1.ShowFile(pdfPath, true);
        }

        /// <summary>导入一个 PDF（或转成 PDF 的文档、图片），原文件和 PDF 都存入工程</summary>
        protected virtual void btnImportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog { Title = "打开", Filter = TorveRex.Bizlogic.Common.SystemInfo.GetFilter("*.pdf;*.jpg;*.bmp;*.png") };
            if (dlg.ShowDialog() != DialogResult.OK)
                return;
            // The converted PDF goes to the template temp folder under the node's name. The
            // project copy changes only through SavePDF below.
            pdfPath = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
            // Removes a PDF from an earlier conversion before Convert writes a new one.
            FileOpi.Delete(pdfPath);
            // On failure Convert has already shown the error, so nothing is saved and the viewer
            // keeps its old content.
            if (!Convert(dlg.FileName))
                return;
            // Stores the original under tag "0", the same tag btnEdit_Click reads back with
            // GetFile.
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, dlg.FileName, "0", "");
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdfPath);
            fileShowCtl1.OpenFile(pdfPath, true);
        }

        /// <summary>用 Word 编辑已导入的 Word 文档，编辑后重新转换保存</summary>
        protected virtual void btnEdit_Click(object sender, EventArgs e)
        {
            // A non-empty message means editing is not allowed right now, and the text says why.
            string msg = TorveRex.Bizlogic.Common.SystemInfo.AllowEditMsg();
            if (!string.IsNullOrEmpty(msg))
            {
                MsgBox.ShowInformation(msg);
                return;
            }
            // Fetches the original that import saved under tag "0". It is empty when nothing has
            // been imported, which the check below reports separately.
            docPath = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true);
            if (!ComFunction.IsWord(docPath))
            {
                MsgBox.ShowInformation(string.IsNullOrEmpty(docPath) ? "请先导入文档之后再编辑" : "该类型文档暂不支持编辑功能！");
                return;
            }
            // ShowDialog blocks until WaitWordExit closes, which happens after the editing process
            // ends. Only then is the edited file converted.
            new WaitWordExit { WordPath = docPath }.ShowDialog();
            // Resets the target to the temp file, because ShowLoad left pdfPath pointing at the
            // project's stored PDF.
            pdfPath = TBContext.TemplateTmpPath + OpenNodeName + ".pdf";
            if (!Convert(docPath))
                return;
            // Saves the edited file back under the same tag "0", so later edits start from this
            // version.
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, docPath, "0", "");
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, pdfPath);
            fileShowCtl1.OpenFile(pdfPath, true);
        }

        /// <summary>file 为 PDF 时复制为 pdfPath，否则转换成 pdfPath；失败时提示并返回 false</summary>
        private bool Convert(string file)
        {
            // The comparison is case-insensitive: "scan.PDF" gives ".pdf" and is only copied, not
            // converted.
            if (Path.GetExtension(file).ToLower() == ".pdf")
            {
                TBContext.FileOpi.Copy(file, pdfPath, true);
                return true;
            }
            // The overlay covers the panel during conversion. The finally block hides it on both
            // return paths and when the conversion throws.
            ShowOpaqueLayer(mainPanel);
            try
            {
                // A null or empty return means success. Any other text is the error shown to the
                // user.
                string err = new TorveRex.Bizlogic.Common.ZtbFileExternalProxy().ConvertFile2PDF(file, pdfPath, true);
                if (string.IsNullOrEmpty(err))
                    return true;
                MsgBox.ShowError(err);
                return false;
            }
            finally
            {
                HideOpaqueLayer();
            }
        }
    }
}
