/*
 * A tender-document viewer form that shows the item picked in a file tree and imports
 * clarification files into the open project. treeView1_AfterSelect splits the selected node's Tag
 * into a document type, file name, round and optional open type, resolves a path through
 * ProjectFileInfo, and shows it in a panel, a download control or the file-show control.
 * GetAllFileFilter builds the wildcard list used by the import dialog's filter.
 * toolbtnImportDY_Click checks the chosen file against the current project, picks its round and
 * backs up the project database. It then imports the file and closes and reopens the project;
 * mainPanel stays disabled until each of its returns.
 */
using AlvorioCaDotNet;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using static TorveRex.Bizlogic.Golobal;
using TorveRex.Bizlogic.@global;
using static TorveRex.Bizlogic.ProcessEventArgs;
using LorroLin;
using LorroLin.ViewZBFile;
using Alvorio.Data;
using AlvorioWinLib.Common;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// 查看招标文件类
    /// </summary>
    [TBUI("-104", true)]
    public class frmViewZBFile : LorroLin.frmViewZBFile
    {
        protected override void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes without a Tag, such as grouping nodes, are ignored and the current view is
            // left as it is.
            if (this.tvZBFile.SelectedNode.Tag == null)
            {
                return;
            }
            // The previous file is closed before the panel is cleared, so the viewer does not keep
            // it open.
            if (this.fileShowCtl != null)
            {
                this.fileShowCtl.CloseFile();
            }
            this.panContent.Controls.Clear();
            string tagstr = "";
            tagstr = this.tvZBFile.SelectedNode.Tag.ToString();
            // A Tag without ★ returns after the panel is cleared, so selecting such a node leaves
            // the panel empty.
            if (!tagstr.Contains("★"))
            {
                return;
            }
            // For example, a Tag of "TbFiles★a.pdf★2★38" gives type TbFiles, name a.pdf, round 2
            // and open type 38; a Tag needs at least three parts, and the round must parse as an
            // int.
            string docType = tagstr.Split('★')[0];
            string fileName = tagstr.Split('★')[1];
            string zbdyTimes = tagstr.Split('★')[2];
            string openType = "";
            if (tagstr.Split('★').Length >= 4)
            {
                openType = tagstr.Split('★')[3];
            }
            int maxDyTimes = base.TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            string zbPath;
            // Every type other than PBBF, ProjectInfor included, is resolved through GetFile
            // before the branches below.
            if (docType.Equals("PBBF"))
            {
                zbPath = base.TBContext.ProjectFileInfo.GetPBZBFile(int.Parse(zbdyTimes));
            }
            else
            {
                zbPath = base.TBContext.ProjectFileInfo.GetFile(fileName, "-1", true, int.Parse(zbdyTimes));
            }
            if (docType == "ProjectInfor")
            {
                InitZBInfor();
                return;
            }
            if (docType == "PBBF")
            {
                InitPBBFPanel();
                pbbf.InitData(zbPath);
                return;
            }
            string html;
            switch (docType)
            {
                case "TbFiles":
                    // An engineering bill zip is resolved again with the extra "102" argument
                    // before its type is checked.
                    if (zbPath.EndsWith("工程量清单.zip"))
                    {
                        zbPath = this.TBContext.ProjectFileInfo.GetFile(fileName, "-1", "102", true, int.Parse(zbdyTimes));
                    }
                    // Despite its name, html holds the file type code that GetFileTypeByFileName
                    // returns for the path.
                    html = ComFunction.GetFileTypeByFileName(zbPath);
                    // Codes 4 and 7, or no code, are not shown in the viewer; the download control
                    // is offered instead.
                    if (html.Equals("4") || html.Equals("7") || string.IsNullOrEmpty(html))
                    {
                        this.InitDownLoadFile();
                        this.downLoadFile.downFilePath = zbPath;
                        return;
                    }
                    // PdfOpenType lives on the BasicDB singleton, so each view sets it: the node's
                    // open type if given, otherwise the stored original, so one node's setting
                    // does not leak into the next.
                    if (!string.IsNullOrEmpty(openType))
                    {
                        BasicDB.Instance.PdfOpenType = openType;
                    }
                    else
                    {
                        BasicDB.Instance.PdfOpenType = BasicDB.Instance.OrgPdfOpenType;
                    }
                    // In these two areas an open type of 38 is replaced by 200.
                    if (this.TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQHaMi" && openType == "38")
                    {
                        BasicDB.Instance.PdfOpenType = "200";
                    }
                    if (this.TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQHeTian" && openType == "38")
                    {
                        BasicDB.Instance.PdfOpenType = "200";
                    }
                    // A certificate authentication mode must be chosen before a file is shown;
                    // PdfOpenType has already been changed by this point.
                    if (TBContext.Instance.IsSelectedEntity == BasicDB.CAModeSelected.Unkown)
                    {
                        MsgBoxA.ShowInformation("请先选择证书认证方式！");
                        return;
                    }
                    this.InitFileShowCtl(html,"");
                    this.fileShowCtl.ShowFile(zbPath, true);
                    return;
                case "CADFileUrl":
                    // URL entries carry the address in fileName and show it directly; a name
                    // containing UPLOADBIM_SHOW (any case) uses code 8, any other uses 6.
                    if(fileName.ToUpper().Contains("UPLOADBIM_SHOW"))
                    {
                        this.InitFileShowCtl("8",fileName);
                    }
                    else
                    {
                        InitFileShowCtl("6",fileName);
                    }
                    return;
                case "CADFile":
                    // Single quotes in the name are doubled and the round is parsed as an int, so
                    // both parts of the query stay literal values.
                    DataView dvt = base.TBContext.ProjectFileInfo.ExecuteDataView(" select BinFile from CADFile where RealName='" + fileName.Replace("'", "''") + "' and ZBDYTimes=" + int.Parse(zbdyTimes));
                    string cadfilepath = "";
                    // When no row matches the name and round, nothing is shown and the panel stays
                    // empty.
                    if (dvt.Count != 0)
                    {
                        byte[] bytes = dvt[0]["BinFile"] as byte[];
                        // The name comes from the database, so the path is checked to stay inside
                        // TemplatePath; a name like "..\x.dwg" would resolve outside it and is
                        // skipped.
                        cadfilepath = base.TBContext.TemplatePath + "\\" + fileName;
                        if (!IsInsideFolder(base.TBContext.TemplatePath, cadfilepath))
                        {
                            return;
                        }
                        // The file is written from the database for the selected round, replacing
                        // any existing file of the same name.
                        File.WriteAllBytes(cadfilepath, bytes);
                        string fsuffix = ComFunction.GetFileTypeByFileName(fileName);
                        base.InitFileShowCtl(fsuffix, "");
                        this.fileShowCtl.ShowFile(cadfilepath, true);
                    }
                    return;
                default:
                    return;
            }
        }
        /// <summary>
        /// Returns true only when path resolves strictly below folder. Appending the backslash
        /// stops "C:\T" from matching "C:\Temp\a", and the length test rejects the folder itself;
        /// the comparison ignores case, as Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(folder + "\\");
            string targetFull = Path.GetFullPath(path);
            return targetFull.Length > baseFull.Length
                && targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 获取所有文件类型过滤字符串
        /// </summary>
        public string GetAllFileFilter(string[] endFilter)
        {
            // fileFilter is the default suffix; for example ".abc" with end "CQ" adds "*.abcCQ;",
            // and with end "TF" adds "*.nabcTF;*.ntabcTF;".
            string fileFilter = base.TBContext.BasicDB.FileFilter;
            string allFilterStr = "";
            //加载默认文件类型过滤
            bool includeSHTFile = true;
            string hasSpecialSoftWareFile = "";
            foreach (string end in endFilter)
            {
                // An empty default suffix adds no patterns here; the suffix table below still
                // contributes.
                if (!string.IsNullOrEmpty(fileFilter))
                {
                    if (end.Equals("TF")||end.Equals("SF"))
                    {
                        string fileFilter2 = fileFilter.Contains(".") ? fileFilter.Substring(1) : fileFilter;
                        allFilterStr += includeSHTFile ? "*.n" + fileFilter2 + end + ";*.nt" + fileFilter2 + end + ";" : "*" + fileFilter + end + ";*.t" + fileFilter2 + end + ";";
                    }
                    else
                    {
                        allFilterStr = allFilterStr + "*" + fileFilter + end + ";";
                    }
                }
            }
            BasicDB bdb = BasicDB.Instance;
            DataView fileSuffixView = bdb.GetFileSuffixs();
            // While this is empty, no row filter is applied and every suffix row is used.
            if (!string.IsNullOrEmpty(hasSpecialSoftWareFile))
            {
                fileSuffixView.RowFilter = "SoftWare='" + hasSpecialSoftWareFile + "'";
                if (fileSuffixView.Count == 0)
                {
                    return allFilterStr;
                }
            }
            foreach (DataRowView dr in fileSuffixView)
            {
                // Empty suffixes and the default suffix are skipped so the first loop's patterns
                // are not repeated.
                if (!string.IsNullOrEmpty(dr["FileSuffix"].ToString()) && !dr["FileSuffix"].ToString().Equals(base.TBContext.BasicDB.FileFilter))
                {
                    fileFilter = dr["FileSuffix"].ToString();
                    foreach (string end in endFilter)
                    {
                        if (end.Equals("TF") || end.Equals("SF"))
                        {
                            string fileFilter3 = fileFilter.Contains(".") ? fileFilter.Substring(1) : fileFilter;
                            allFilterStr += includeSHTFile ? "*.n" + fileFilter3 + end + ";*.nt" + fileFilter3 + end + ";" : "*" + fileFilter + end + ";*.t" + fileFilter3 + end + ";";
                        }
                        else
                        {
                            allFilterStr = allFilterStr + "*" + fileFilter + end + ";";
                        }
                    }
                }
            }
            return allFilterStr;
        }
        protected override void toolbtnImportDY_Click(object sender, EventArgs e)
        {
            // The main panel is disabled while dialogs and the import run, and each return below
            // enables it again.
            base.mainPanel.Enabled = false;
            this.dlgDYFile.Title = "导入答疑文件";
            // 适用文件支持导入多格式答疑文件
            this.dlgDYFile.Filter = ResourceCulture.GetString("答疑文件、资审澄清文件") + "|" + this.GetAllFileFilter(new string[] { "CQ", "CF", "CS"});

            this.dlgDYFile.FileName = "";

            if (this.dlgDYFile.ShowDialog() != DialogResult.OK)
            {
                base.mainPanel.Enabled = true;
                return;
            }

            ZBFileInfo dyFileInfo;
            try
            {
                // Any parse failure is logged and reported through the NZB001 tip, and no import
                // takes place.
                dyFileInfo = ZBFileInfo.CreateInstance(base.TBContext.Area, "");
                dyFileInfo.InitFormFile(this.dlgDYFile.FileName);
            }
            catch (Exception ex)
            {              
                base.mainPanel.Enabled = true;
                Golobal.Log.Error("答疑文件有问题，无法正常解析", ex);
                new MsgTips("NZB001").ShowDialog();
                return;
            }
            //项目因为有多个标段是一个import文件，不同标段文件偏移量是不一样的，原先代码都按a.in中的标段进行校验，导致另外导入的标段文件都不对
            if (dyFileInfo.MultBiaoDuanNo != null && dyFileInfo.MultBiaoDuanNo.Length > 1)
            {
                if (!dyFileInfo.BiaoDuanBM.Contains(base.TBContext.ProjectFileInfo.CurrentProject.GCBH))
                {
                    MsgBoxA.ShowWarning("导入的答疑文件不是本项目的，请确认后导入");
                    base.mainPanel.Enabled = true;
                    return;
                }
            }
            else if (dyFileInfo.BiaoDuanBM != base.TBContext.ProjectFileInfo.CurrentProject.GCBH)
            {
                MsgBoxA.ShowWarning("导入的答疑文件不是本项目的，请确认后导入");
                base.mainPanel.Enabled = true;
                return;
            }
            // The GUID is quote-escaped, and a null GUID is treated as empty.
            string findTFile = "select count(*) from TBFiles where FileGuid='" + (dyFileInfo.ZBGuid ?? "").Replace("'", "''") + "'";
            // The clarification round for this import: a file whose FileGuid was imported before
            // keeps the round it was imported as, otherwise the current maximum ZBDYTimes is
            // incremented. For example, a maximum of 2 stores a new file as round 3, while a
            // re-import of round 1 stays at 1.
            int dytimes = base.TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            if (base.TBContext.ProjectFileInfo.ExecuteToInt(findTFile) > 0)
            {
                if (!MsgBoxA.ShowQuestionOKCancel("该答疑文件已经导入过，是否重新导入？"))
                {
                    base.mainPanel.Enabled = true;
                    return;
                }
                // A re-import reuses the highest round already stored for this GUID.
                dytimes = base.TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileGuid=@p0", dyFileInfo.ZBGuid ?? "");
            }
            else
            {
                dytimes++;
            }
            // The compare dialog lets the user confirm the import; its tbfilelst decides which
            // files ImportDYFile receives.
            DYFileCompare dycmp = new DYFileCompare();
            dycmp.TBContext = base.TBContext;
            dycmp.dyFileInfo = dyFileInfo;
            if (dycmp.ShowDialog() != DialogResult.OK)
            {
                base.mainPanel.Enabled = true;
                return;
            }
            this.TBContext.FireInitProcessBar("导入答疑文件", 0, 100, SowType.Counts, false);
            try
            {
                // The project database is copied into tmp before ImportDYFile, preferring the
                // accdb file over db3 and overwriting any older copy, so the catch block can
                // restore it.
                base.Dispose();
                if (File.Exists(this.TBContext.GetTemplatePath() + "\\Project.accdb"))
                {
                    File.Copy(this.TBContext.GetTemplatePath() + "\\Project.accdb", this.TBContext.GetTemplatePath() + "\\tmp\\copy.accdb", true);
                }
                else
                {
                    File.Copy(this.TBContext.GetTemplatePath() + "\\Project.db3", this.TBContext.GetTemplatePath() + "\\tmp\\copy.db3", true);
                }
                this.TBContext.ProjectFileInfo.ImportDYFile(dyFileInfo, dytimes, dycmp.tbfilelst);
            }
            catch (Exception ex2)
            {
                base.Dispose();
                // The accdb backup is restored if present, otherwise the db3 backup, and then
                // deleted; the success path leaves its copy in tmp.
                if (File.Exists(this.TBContext.GetTemplatePath() + "\\tmp\\copy.accdb"))
                {
                    File.Copy(this.TBContext.GetTemplatePath() + "\\tmp\\copy.accdb", this.TBContext.GetTemplatePath() + "\\Project.accdb", true);
                    File.Delete(this.TBContext.GetTemplatePath() + "\\tmp\\copy.accdb");
                }
                else
                {
                    File.Copy(this.TBContext.GetTemplatePath() + "\\tmp\\copy.db3", this.TBContext.GetTemplatePath() + "\\Project.db3", true);
                    File.Delete(this.TBContext.GetTemplatePath() + "\\tmp\\copy.db3");
                }
                this.TBContext.FireProcessEnd();
                base.mainPanel.Enabled = true;
                Golobal.Log.Error("导入答疑文件失败！", ex2);
                MsgBoxA.ShowError("导入答疑文件失败！");
                return;
            }
            // The progress bar is driven to 100 before the success message and closed afterwards.
            this.TBContext.FireDoProcess("导入成功", 100m);
            MsgBoxA.ShowInformation("导入成功!");
            // The imported file's path is recorded against the project's CreateGuid.
            this.TBContext.AlvorioAllOneContext.PushDYFilePath(this.TBContext.ProjectFileInfo.CurrentProject.CreateGuid,dlgDYFile.FileName);
            this.TBContext.FireProcessEnd();
            string openfile = base.TBContext.ProjectFilePathName;
            // The project is closed and reopened from the same path so the form loads the newly
            // imported round.
            this.frmHomeBase.OpenFormByModuleCode("M_CloseProj", new object[]
            {
                openfile
            });
            //开启工程 
            this.frmHomeBase.OpenFormByModuleCode("M_OpenFile", new object[]
            {
                openfile
            });
            base.mainPanel.Enabled = true;
        }
    }
}
