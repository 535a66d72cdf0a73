/*
 * Unpacks a file chosen from the CF or CS patterns into a new folder under a directory the user
 * picks. RunModule asks for the source file and then the target directory. It has ZBFileInfo
 * extract the file into a GUID-named scratch folder under the application's FileTemp directory. It
 * then copies EcoMain.xml when needed, plus the listed tender and CAD files, from the scratch ZB
 * subfolder into a time-stamped folder. GetAllFileFilter builds the dialog's pattern list, and
 * ResolveInFolder keeps every copied path inside its folder.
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
    [TBUI("M_ExpDYFile", true)]
    public class DYFileExp : LorroLin.ExpFile.DYFileExp
    {
        private TBContext m_TBContext = null;
        public override void RunModule(params object[] parameters)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.FileOk += new System.ComponentModel.CancelEventHandler(ComFunction.FileDialog_FileOk);
            fileDialog.Title = "选择文件";
            // Text after the bar is the pattern list; with CF and CS each suffix s adds
            // "*sCF;*sCS;", so ".abc" gives "*.abcCF;*.abcCS;".
            fileDialog.Filter = "答疑文件、资审澄清文件|" + GetAllFileFilter(new string[] { "CF", "CS" });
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
            // A new GUID per run gives each run its own scratch folder; the later reads of path\ZB
            // rely on InitFormFile and then SeparateZBFile having filled it.
            string path = basepath + filepath + Guid.NewGuid();
            DirectoryOpi.Exists(path, true);
            ZBFileInfo zbfileInfo = ZBFileInfo.CreateInstance(base.TBContext.Area, path);
            zbfileInfo.InitFormFile(fileDialog.FileName);
            zbfileInfo.SeparateZBFile();
            string destPath = saveFileDialog.SelectedPath;
            // The name is the time as HHmmss followed by BiaoDuanBM, passed through
            // ReplaceFileName; 14:05:09 with code A01 gives 140509A01, so two runs in the same
            // second for the same code share a folder and overwrite its files.
            string timeFolder = System.IO.Path.Combine(destPath, ComFunction.ReplaceFileName(DateTime.Now.ToString("HHmmss") + zbfileInfo.BiaoDuanBM));

            //建立标段文件夹
            DirectoryOpi.Exists(timeFolder, true);
            //判断工程量清单是否已经导出
            if (zbfileInfo.BiaoDuanType == "1")
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path + "\\ZB\\PBZB.xml");
                // EcoMain.xml is only exported separately when PBZB.xml has no ZBFile entry whose
                // TenderLx is 99.
                XmlNode node = doc.SelectSingleNode("XiangMuInfo/BiaoShu/ZBFileTender/ZBFile[@TenderLx='99']");
                if (node == null)
                {
                    // The extension comes from EconZBFileFilter: "jszb" becomes "xml", and a
                    // leading dot is added when absent, so "xml" ends as ".xml" while ".abc" stays
                    // unchanged.
                    string filter = base.TBContext.BasicDB.EconZBFileFilter;
                    if (filter == "jszb")
                        filter = "xml";

                    if (!filter.StartsWith("."))
                        filter = "." + filter;


                    DataSet ds1 = new DataSet();
                    ds1.ReadXml(path + "\\ZB\\EcoMain.xml");
                    if (ds1.Tables["JingJiBiao"] != null)
                    {
                        // The copy is made unless JingJiBiao has exactly one column and that
                        // column is QdCS; a table holding QdCS plus any other column is still
                        // copied.
                        if (ds1.Tables["JingJiBiao"] == null || ds1.Tables["JingJiBiao"].Columns.Count != 1 || !ds1.Tables["JingJiBiao"].Columns.Contains("QdCS"))
                        {
                            File.Copy(path + "\\ZB\\EcoMain.xml", timeFolder + "\\工程量清单" + filter, true);
                        }
                    }
                }
            }
            // Each FileName is resolved under both the scratch ZB folder and the target folder,
            // and a name that leaves either is skipped. Existence is not checked, so a listed file
            // missing from ZB makes File.Copy throw; existing targets are overwritten.
            foreach (DataRowView dataRow in zbfileInfo.GetZBFileTender())
            {
                string fileName = Convert.ToString(dataRow["FileName"]);
                string sourceFile = ResolveInFolder(path + "\\ZB", fileName);
                string targetFile = ResolveInFolder(timeFolder, fileName);
                if (sourceFile == null || targetFile == null)
                    continue;
                File.Copy(sourceFile, targetFile, true);
            }

            // CAD entries are the grandchildren of the node GetZBFileCAD returns, and each needs a
            // CADTenderName attribute; unlike tender files, a missing source is passed over.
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
            // The scratch folder is removed only after all copies and the message box, then
            // Explorer opens the result folder.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            ComFunction.CallAppExRun("Explorer", timeFolder);
        }

        /// <summary>
        /// Appends one semicolon-terminated pattern per suffix for each entry of endFilter, first
        /// for the context's FileFilter and then for each other non-empty FileSuffix row from
        /// BasicDB. For TF or SF, the first character of a suffix containing a dot is dropped and
        /// two patterns are written, so ".abc" with TF gives "*.nabcTF;*.ntabcTF;"; any other end
        /// gives "*" + suffix + end.
        /// </summary>
        public string GetAllFileFilter(string[] endFilter)
        {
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
                // Rows equal to the context's FileFilter are skipped so its patterns are not
                // written twice; FilterStr is then reused to hold each row's suffix.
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
        /// Returns the absolute path of name inside baseDir, or null when it falls outside. A null
        /// name yields the folder itself. Under C:\T\ZB, "..\x.doc" resolves to C:\T\x.doc and
        /// fails the test, as does a rooted name, which Path.Combine returns unchanged.
        /// </summary>
        private static string ResolveInFolder(string baseDir, string name)
        {
            // Trimming and re-adding one separator gives the root exactly one trailing separator,
            // so "C:\a\" and "C:\a" compare alike and a sibling such as "C:\ab" cannot pass the
            // prefix test.
            string root = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, name ?? ""));
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return null;
            return full;
        }

    }
}
