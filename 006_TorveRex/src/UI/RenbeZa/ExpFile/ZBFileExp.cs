/*
 * Unpacks a tender or clarification file picked by the user into a new folder under a chosen
 * directory. ExpZBORDYFile uses FileType to choose the dialog patterns, then asks for the target
 * directory. It has ZBFileInfo extract the file into a GUID-named scratch folder under the
 * application's FileTemp directory. It copies EcoMain.xml when needed, plus the listed tender and
 * CAD files, from the scratch ZB subfolder into a time-stamped folder, then deletes the scratch
 * folder. GetAllFileFilter builds the pattern list, and ResolveInFolder confines every copied path
 * to its folder.
 */
using System;
using TorveRex.Bizlogic.@global;
using System.Data;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using LorroLin.Inferface;
using TorveRex.UI.UserControls;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Alvorio.Data;
namespace TorveRex.UI.RenbeZa.ExpFile
{
    [TBUI("M_ExpZBFile", true)]
    public class ZBFileExp : LorroLin.ExpFile.ZBFileExp
    {

 
        public override void ExpZBORDYFile(string FileType)
        {

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.FileOk += new System.ComponentModel.CancelEventHandler(ComFunction.FileDialog_FileOk);
            fileDialog.Title = "选择文件";
            if (FileType.Equals("ZB"))
            {
                // "ZB" asks for ZF and ZS patterns, so a suffix ".abc" gives "*.abcZF;*.abcZS;";
                // "DY" below gives the CF and CS equivalents.
                fileDialog.Filter = "招标文件、资格审查文件|" + GetAllFileFilter(new string[] { "ZF", "ZS" });
            }
            else if (FileType.Equals("DY"))
            {
                fileDialog.Filter = "答疑文件、资审澄清文件|" + GetAllFileFilter(new string[] { "CF", "CS" });
            }
            // Any FileType other than "ZB" or "DY" leaves Filter empty, so the dialog lists every
            // file.
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            FolderBrowserDialog saveFileDialog = new FolderBrowserDialog();
            saveFileDialog.Description = "请选择解开后文件存放目录";
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            string basepath = Application.StartupPath;
            string filepath = "\\FileTemp\\";
            // Each run gets its own GUID folder, and everything later read from path\ZB depends on
            // InitFormFile and then SeparateZBFile having run on it.
            string path = basepath + filepath + Guid.NewGuid();
            DirectoryOpi.Exists(path, true);
            ZBFileInfo zbfileInfo = ZBFileInfo.CreateInstance(base.TBContext.Area, path);
            zbfileInfo.InitFormFile(fileDialog.FileName);
            zbfileInfo.SeparateZBFile();
            string destPath = saveFileDialog.SelectedPath;
            // The folder name joins the time as HHmmss with BiaoDuanBM, passed through
            // ReplaceFileName; 09:30:00 with code B2 gives 093000B2, so runs within the same
            // second for one code write into the same folder.
            string timeFolder = System.IO.Path.Combine(destPath, ComFunction.ReplaceFileName(DateTime.Now.ToString("HHmmss") + zbfileInfo.BiaoDuanBM));

            //建立标段文件夹
            DirectoryOpi.Exists(timeFolder, true);
            //判断工程量清单是否已经导出
            if (zbfileInfo.BiaoDuanType == "1")
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path + "\\ZB\\PBZB.xml");
                // EcoMain.xml is exported by itself only when PBZB.xml holds no ZBFile entry with
                // TenderLx 99.
                XmlNode node = doc.SelectSingleNode("XiangMuInfo/BiaoShu/ZBFileTender/ZBFile[@TenderLx='99']");
                if (node == null)
                {
                    // The extension is taken from EconZBFileFilter; "jszb" maps to "xml", and a
                    // dot is prefixed when missing, turning "xml" into ".xml".
                    string filter = base.TBContext.BasicDB.EconZBFileFilter;
                    if (filter == "jszb")
                        filter = "xml";

                    if (!filter.StartsWith("."))
                        filter = "." + filter;


                    DataSet ds1 = new DataSet();
                    ds1.ReadXml(path + "\\ZB\\EcoMain.xml");
                    if (ds1.Tables["JingJiBiao"] != null)
                    {
                        // EcoMain.xml is copied unless JingJiBiao consists of the single column
                        // QdCS; any extra column, or a different single column, still leads to the
                        // copy.
                        if (ds1.Tables["JingJiBiao"] == null || ds1.Tables["JingJiBiao"].Columns.Count != 1 || !ds1.Tables["JingJiBiao"].Columns.Contains("QdCS"))
                        {
                            File.Copy(path + "\\ZB\\EcoMain.xml", timeFolder + "\\工程量清单" + filter, true);
                        }
                    }
                }
            }
            // A FileName that resolves outside the ZB folder or the target folder is skipped. A
            // listed file absent from ZB makes File.Copy throw because existence is not checked,
            // and existing targets are overwritten.
            foreach (DataRowView dataRow in zbfileInfo.GetZBFileTender())
            {
                string fileName = Convert.ToString(dataRow["FileName"]);
                string sourceFile = ResolveInFolder(path + "\\ZB", fileName);
                string targetFile = ResolveInFolder(timeFolder, fileName);
                if (sourceFile == null || targetFile == null)
                    continue;
                File.Copy(sourceFile, targetFile, true);
            }

            // Grandchildren of the GetZBFileCAD node are the CAD entries; each must carry
            // CADTenderName, and sources that do not exist are skipped rather than raising.
            foreach (XmlNode cadnodes in zbfileInfo.GetZBFileCAD().ChildNodes)
            {
                foreach (XmlNode citem in cadnodes.ChildNodes)
                {
                    string cadName = citem.Attributes["CADTenderName"].Value;
                    string cadpath = ResolveInFolder(path + "\\ZB", cadName);
                    string cadTarget = ResolveInFolder(timeFolder, cadName);
                    if (cadpath == null || cadTarget == null)
                        continue;
                    if (File.Exists(cadpath))
                        File.Copy(cadpath, cadTarget, true);
                }
            }

            MsgBoxA.ShowInformation("文件解开成功!\r\n请查看" + timeFolder + "目录");
            // Cleanup of the scratch folder follows the copies and the message box, and Explorer
            // is then opened on the result folder.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            ComFunction.CallAppExRun("Explorer", timeFolder);
        }

        /// <summary> 
        /// 获取所有的文件后缀 
        /// </summary> 
        /// <param name="endFilter">TF/SF</param> 
        public string GetAllFileFilter(string[] endFilter)
        {
            // Patterns come first from the context's FileFilter and then from each other non-empty
            // FileSuffix row of BasicDB, one pattern per suffix per end. With TF or SF, ".abc"
            // yields "*.nabcTF;*.ntabcTF;"; other ends yield "*" + suffix + end, each terminated
            // by a semicolon.
            string FilterStr = base.TBContext.BasicDB.FileFilter;

            string result = "";
            bool isAlvorioFile = true;
            string currentSoft = "";
            BasicDB basicDB = BasicDB.Instance;

            //把公共文件的FileFilter放里面
            foreach (string end in endFilter)
            {
                if (!String.IsNullOrEmpty(FilterStr))
                {
                    if (end.Equals("TF") || end.Equals("SF"))
                    {
                        // When the suffix contains a dot its first character is dropped, so ".abc"
                        // becomes "abc" before the "n" and "nt" prefixes are added.
                        String filter = FilterStr.Contains(".") ? FilterStr.Substring(1) : FilterStr;
                        result += isAlvorioFile ? "*.n" + filter + end + ";*.nt" + filter + end + ";" : ("*" + FilterStr + end + ";" + "*.t" + filter + end + ";");
                    }
                    else
                        result += "*" + FilterStr + end + ";";
                }
            }
            DataView dv = basicDB.GetFileSuffixs();
            if (!String.IsNullOrEmpty(currentSoft))
            {
                dv.RowFilter = "SoftWare='" + currentSoft + "'";
                if (dv.Count == 0)
                {
                    //如果为空就返回通用信息
                    return result;
                }
            }

            foreach (DataRowView row in dv)
            {
                // A row matching the context's FileFilter is skipped because those patterns were
                // already added; FilterStr then holds each row's suffix in turn.
                if (!String.IsNullOrEmpty(row["FileSuffix"].ToString()) && !row["FileSuffix"].ToString().Equals(base.TBContext.BasicDB.FileFilter))
                {
                    FilterStr = row["FileSuffix"].ToString();
                    foreach (string end in endFilter)
                    {
                        if (end.Equals("TF") || end.Equals("SF"))
                        {
                            String filter = FilterStr.Contains(".") ? FilterStr.Substring(1) : FilterStr;
                            result += isAlvorioFile ? "*.n" + filter + end + ";*.nt" + filter + end + ";" : ("*" + FilterStr + end + ";" + "*.t" + filter + end + ";");
                        }
                        else
                            result += "*" + FilterStr + end + ";";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the absolute path of name within baseDir, or null when it escapes. A null name
        /// gives the folder itself. Under C:\T\ZB, "..\a.dwg" resolves to C:\T\a.dwg and is
        /// rejected, and so is any rooted name, because Path.Combine returns it unchanged.
        /// </summary>
        private static string ResolveInFolder(string baseDir, string name)
        {
            // Normalising to one trailing separator makes the prefix check reject sibling folders
            // like "ZBX" when root is "ZB".
            string root = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, name ?? ""));
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return null;
            return full;
        }

    }
}
