/*
 * Unpacks three kinds of bid package into a folder the user picks, and each public method follows
 * the same sequence. It asks for a target folder and does nothing unless the dialog returns OK. It
 * then extracts the package into a new GUID-named folder under the application's FileViewTemp
 * directory and builds the output path from the chosen folder, a time-of-day subfolder and the
 * cleaned section code. The package's file table decides which entries are copied, written or
 * unzipped, and every name taken from a row passes through CombineInside. Each method ends by
 * reporting success, deleting a temporary folder and opening the output in Explorer.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic;

namespace RalroTec
{
    public class FileExport
    {
        public void ExpZBOrDYFile(String fileName)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择解开后招标文件存放目录";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            // The GUID keeps repeated or concurrent extractions from sharing a working folder.
            string tempPath = Application.StartupPath + "\\FileViewTemp\\" + Guid.NewGuid().ToString();
            Directory.CreateDirectory(tempPath);
            ZBFileInfo file = ZBFileInfo.CreateInstance(BasicDB.Instance.SoftWareArea, tempPath);
            file.InitFormFile(fileName);
            file.SeparateZBFile();
            // At 14:05:09 the time part is "140509", so the result is <chosen>\140509\<cleaned
            // section code>.
            string savePath = Path.Combine(dialog.SelectedPath, DateTime.Now.ToString("HHmmss") + @"\" + ComFunction.ReplaceFileName(file.BiaoDuanBM));
            // An existing folder at this path is deleted with all its contents, so the output
            // holds only this run's files.
            if (Directory.Exists(savePath))
                Directory.Delete(savePath, true);
            Directory.CreateDirectory(savePath);

            // Only section type "1" gets the separate bill-of-quantities step below; other types
            // go straight to the tender file copy.
            if (file.BiaoDuanType == "1")
            {
                String econFileExt = BasicDB.Instance.EconZBFileFilter;
                // A missing filter setting falls back to "xml", and a leading dot is added, so
                // "xml" becomes ".xml".
                if (econFileExt == null) econFileExt = "xml";
                if (!econFileExt.StartsWith(".")) econFileExt = "." + econFileExt;
                XmlDocument doc = new XmlDocument();
                doc.Load(tempPath + "\\ZB\\PBZB.xml");
                XmlNode node = doc.SelectSingleNode("XiangMuInfo/BiaoShu/ZBFileTender/ZBFile[@TenderLx='99']");
                // The bill is taken from EcoMain.xml only when PBZB.xml has no ZBFile entry with
                // TenderLx '99'.
                if (node == null)
                {
                    doc.Load(tempPath + "\\ZB\\EcoMain.xml");
                    node = doc.SelectSingleNode("XiangMuInfo/JingJiBiao");
                    // The JingJiBiao element may sit under XiangMuInfo or be the document root, so
                    // both are tried.
                    if (node == null)
                        node = doc.SelectSingleNode("JingJiBiao");
                    if (node.Attributes["DataType"] != null)
                    {
                        // When DataType is "zip", the element text is Base64 that decodes to a zip
                        // file. Any other DataType value writes nothing.
                        if (node.Attributes["DataType"].Value == "zip")
                        {
                            byte[] bytes = System.Convert.FromBase64String(node.InnerText);
                            System.IO.File.WriteAllBytes(savePath + "\\工程量清单.zip", bytes);
                        }
                    }
                    else
                    {
                        // With no DataType attribute, the XML file itself is copied under the
                        // configured extension.
                        File.Copy(tempPath + "\\ZB\\EcoMain.xml", savePath + "\\工程量清单" + econFileExt);
                    }
                }
            }
            DataView view = file.GetZBFileTender();
            foreach (DataRowView rowView in view)
            {
                // File.Copy does not overwrite, so two rows with the same FileName throw on the
                // second copy.
                File.Copy(CombineInside(tempPath + "\\ZB", rowView["FileName"]?.ToString()), CombineInside(savePath, rowView["FileName"]?.ToString()));
            }
            MsgBoxA.ShowInformation("文件解开成功!\r\n请查看" + savePath + "目录");
            Directory.Delete(tempPath, true);
            System.Diagnostics.Process.Start("Explorer", savePath);
        }

        public void ExpBDFile(String fileName)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择解开后招标文件存放目录";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            string tempPath = Application.StartupPath + "\\FileViewTemp\\" + Guid.NewGuid().ToString();
            Directory.CreateDirectory(tempPath);
            ZBFileInfo file = ZBFileInfo.CreateInstance(BasicDB.Instance.SoftWareArea, tempPath);
            file.InitFormFile(fileName);
            file.SeparateBDFile();
            string savePath = Path.Combine(dialog.SelectedPath, DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + @"\" + ComFunction.ReplaceFileName(file.BiaoDuanBM));
            if (Directory.Exists(savePath))
                Directory.Delete(savePath, true);
            Directory.CreateDirectory(savePath);

            String econFileExt = BasicDB.Instance.EconTBFileFilter;
            if (!econFileExt.StartsWith("."))
                econFileExt = "." + econFileExt;
            if (File.Exists(tempPath + "\\BD\\bd.xml"))
            {
                // From here on, every use of tempPath in this method refers to the BD subfolder,
                // including the delete at the end.
                tempPath = tempPath + "\\BD";
                DataView view = file.GetBDFileTender(tempPath + "\\bd.xml");
                foreach (DataRowView rowView in view)
                {
                    String sourceFile = CombineInside(tempPath + "\\BiaoShu", rowView["FileName"]?.ToString());
                    File.Copy(sourceFile, CombineInside(savePath, rowView["FileName"].ToString()));
                }

                // The filter stays on the same view after the copy loop, so it narrows the rows
                // already copied rather than a fresh query.
                view.RowFilter = "TenderLx='99'";
                if (view.Count == 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(tempPath + "\\JingJibiao\\Echo.xml");
                    XmlNode node = doc.SelectSingleNode("JingJiBiao");
                    XmlElement xmlel = (XmlElement)node;
                    // The third argument allows overwriting, so a tender file with the same target
                    // name is replaced.
                    File.Copy(tempPath + "\\JingJibiao\\Echo.xml", savePath + "\\标底文件" + econFileExt, true);
                }
            }
            else
            {
                // Without BD\bd.xml, the table is read from bd.xml at the temp root, and each row
                // carries its content in BinFile.
                DataView view = file.GetBDFileTender(tempPath + "\\bd.xml");
                view.RowFilter = "TenderLx='99'";
                if (view.Count == 0)
                {
                    File.Copy(tempPath + "\\bd.xml", savePath + "\\标底文件.xml", true);
                }

                // Clearing the filter brings back every row for the unzip loop.
                view.RowFilter = "";
                string zipFileName = "";
                foreach (DataRowView rowView in view)
                {
                    // The "as" cast yields null when the column does not hold a byte array.
                    byte[] binFile = rowView["BinFile"] as byte[];
                    zipFileName = rowView["FileName"].ToString().Replace(".pdf", ".zip");
                    string filePath = CombineInside(tempPath, rowView["FileName"]?.ToString());
                    File.WriteAllBytes(filePath, binFile);
                    // Each row's bytes are written to a temp file named after the row and then
                    // extracted directly into the output folder.
                    new ZipFile().UnZipFile(filePath, savePath, "");
                }
            }

            MsgBoxA.ShowInformation("控制价文件解开成功!\r\n请查看" + savePath + "目录");
            Directory.Delete(tempPath, true);
            System.Diagnostics.Process.Start("Explorer", savePath);
        }

        public void ExpTBFile(String fileName)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择解开后招标文件存放目录";
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            string tempPath = Application.StartupPath + "\\FileViewTemp\\" + Guid.NewGuid().ToString();
            Directory.CreateDirectory(tempPath);

            // The package object is given the path of a zip inside the temp folder, and InitTBInfo
            // then loads the tender data from the chosen file.
            TBFileInfo file = TBFileInfo.CreateInstance(BasicDB.Instance.SoftWareArea, tempPath + "\\zb.zip");
            file.InitTBInfo(fileName);

            string savePath = Path.Combine(dialog.SelectedPath,
                DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString()
                + @"\" + ComFunction.ReplaceFileName(file.BiaoDuanBM));
            if (Directory.Exists(savePath))
                Directory.Delete(savePath, true);
            Directory.CreateDirectory(savePath);
            DataView view = file.GetTBFileTender();
            foreach (DataRowView rowView in view)
            {
                // Rows whose FileLx is "-1" are skipped entirely.
                if (rowView["FileLx"].ToString() == "-1")
                {
                    continue;
                }
                else
                {
                    byte[] binFile = rowView["BinFile"] as byte[];
                    // Rows with content are zipped payloads, while rows without content are looked
                    // up as already-extracted files under TmpPath.
                    if (binFile != null && binFile.Length != 0)
                    {
                        String fileZipName = rowView["FileName"]?.ToString() + ".zip";
                        String zipFilePath = CombineInside(tempPath, fileZipName);
                        File.WriteAllBytes(zipFilePath, binFile);
                        new ZipFile().UnZipFile(zipFilePath, tempPath + "\\ZB", "");
                        // The extension check ignores case, so ".DWG" matches, and drawings are
                        // copied under their stored name.
                        if (rowView["FileName"].ToString().ToLower().EndsWith(".dwg") || rowView["FileName"].ToString().ToLower().EndsWith(".dwf"))
                            File.Copy(CombineInside(tempPath + "\\ZB", rowView["FileName"].ToString()), CombineInside(savePath, rowView["FileName"].ToString()));
                        else
                        {
                            // For FileLx "7", a FileCatalog with exactly three dot-separated
                            // parts, such as "1.2.3", keeps the stored name. Every other case has
                            // ".pdf" appended to both source and target.
                            if (rowView["FileLx"].ToString() == "7" && rowView["FileCatalog"].ToString().Split('.').Length == 3)
                                File.Copy(CombineInside(tempPath + "\\ZB", rowView["FileName"].ToString()) , CombineInside(savePath, rowView["FileName"].ToString()) );
                            else
                                File.Copy(CombineInside(tempPath + "\\ZB", rowView["FileName"].ToString() + ".pdf"), CombineInside(savePath, rowView["FileName"].ToString() + ".pdf"));
                        }
                    }
                    else
                    {
                        String tempFile = CombineInside(file.TmpPath + "\\BiaoShu", rowView["TenderName"]?.ToString());
                        // A missing file is skipped without error, and an existing target is
                        // overwritten.
                        if (File.Exists(tempFile))
                            File.Copy(tempFile, CombineInside(savePath, rowView["TenderName"].ToString()), true);
                    }
                }
            }
            MsgBoxA.ShowInformation("投标文件解开成功!\r\n请查看" + savePath + "目录");
            ComFunction.DeleteFolder(tempPath);
            System.Diagnostics.Process.Start("Explorer", savePath);
        }

        /// <summary>
        /// Resolves name against baseDir and throws InvalidDataException unless the result stays
        /// inside baseDir. The base is made absolute and given one trailing separator, so "C:\out"
        /// becomes "C:\out\". With name "a\b.pdf" the result is "C:\out\a\b.pdf". With "..\x.pdf"
        /// it resolves to "C:\x.pdf", fails the prefix test and throws. A rooted name such as
        /// "D:\x" replaces the base in Path.Combine and fails the same way. A null name is treated
        /// as empty and resolves to the base directory itself. The prefix comparison ignores case.
        /// </summary>
        private static string CombineInside(string baseDir, string name)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, name ?? ""));
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("文件名无效: " + name);
            return full;
        }

    }
}
