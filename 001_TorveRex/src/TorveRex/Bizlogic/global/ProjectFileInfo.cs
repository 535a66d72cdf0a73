using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Alvorio.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Entities;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The project beneath every screen. A project file is a zip (password AlvorioTB) holding the project database
    /// (&lt;name&gt;.db3, made from BasicDB\Project.sql) and, once saved, saveData.zip with the project's files.
    /// Opened, it lies in TBContext.TemplatePath: Project.db3 and saveData\ (a file sits in saveData\&lt;FileGuid&gt;\,
    /// else saveData\&lt;FileCatalog&gt;\, else saveData\; its PDF beside it as &lt;RealName&gt;.pdf).
    /// TBFiles lists the files: the tender's (FileType 199 PBZB.xml, 99 the bill, others by the tender's FileType,
    /// catalog -1, one set per clarification round ZBDYTimes) and the bid's materials (FileType 0 by RealName and
    /// FileCatalog, as TBFileForm lists them). Regions create, open and update it (TorveRex.Bizlogic.&lt;area&gt;.ProjectFileInfo).
    /// </summary>
    public class ProjectFileInfo
    {
        public const string ZipPassword = "AlvorioTB";

        /// <summary>导入文档的扩展名与其文件类型（FileLX）</summary>
        private static readonly Dictionary<string, string> FileTags = new Dictionary<string, string>
        {
            { "doc", "201" }, { "docx", "202" }, { "pdf", "203" }, { "xls", "204" }, { "xlsx", "205" }, { "jpg", "206" }, { "png", "207" }
        };

        protected ProjectInfor m_currentProject;

        /// <summary>当前工程库文件</summary>
        protected string ProjectFile;

        protected TBContext context { get { return TBContext.Instance; } }

        public ProjectInfor CurrentProject { get { return m_currentProject; } }

        /// <summary>工程文件名（不含扩展名）</summary>
        public string ProjectName { get { return Path.GetFileNameWithoutExtension(context.ProjectFilePathName ?? ""); } }

        /// <summary>最近一次招标（或答疑）文件的 PBZB.xml</summary>
        public string PbzbPath { get { return GetPBZBFile(ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileType=199")); } }

        /// <summary>会员信息最近一次同步的时间</summary>
        public string FetchHuiYuanInfoDate
        {
            get { return ExecuteToString("select FetchHuiYuanInfoDate from ProjectInfor where ID=1"); }
            set { ExecuteNonQuery("update ProjectInfor set FetchHuiYuanInfoDate=@p0 where ID=1", value); }
        }

        #region 工程：新建、打开、导入答疑、保存

        /// <summary>新建工程：由招标文件建工程库并发布为工程文件 ProjectName（区域实现）</summary>
        public virtual void CreateProject(string ProjectName, ZBFileInfo zbInfo)
        {
            throw new NotSupportedException("区域 " + context.Area + " 不能新建工程");
        }

        /// <summary>打开工程文件（区域实现）</summary>
        public virtual bool OpenProject(string FileName)
        {
            throw new NotSupportedException("区域 " + context.Area + " 不能打开工程");
        }

        /// <summary>导入答疑（澄清）文件，dyNum 为答疑次数（区域实现）</summary>
        public virtual void ImportDYFile(ZBFileInfo dyFileInfo, int dyNum, DataTable tbFileChgInfo)
        {
            throw new NotSupportedException("区域 " + context.Area + " 不能导入答疑文件");
        }

        /// <summary>Saves the open project to fileName: its database and its files (saveData.zip), as OpenProject reads them.</summary>
        public void SaveProject(string fileName)
        {
            string work = context.TemplateTmpPath + "save";
            DirectoryOpi.TruncateDirPath(work, true);
            string db = work + "\\" + ComFunction.ReplaceFileName(CurrentProject.GCMC ?? "Project") + ".db3";
            File.Copy(ProjectFile, db, true);
            DirectoryOpi.Exists(context.TemplateSavaPath, true);
            List<string> files = new List<string>();
            DirectoryOpi.GetListFiles(context.TemplateSavaPath, ref files);
            context.ZipFile.MakeZipFile(context.TemplateSavaPath, files.ToArray(), work + "\\saveData.zip", 6, "", "");
            context.ZipFile.MakeZipFile(work + "\\", new[] { db, work + "\\saveData.zip" }, work + "\\project.zip", 6, ZipPassword, "");
            File.Copy(work + "\\project.zip", fileName, true);
            ComFunction.DeleteFolder(work);
            context.ProjectFilePathName = fileName;
        }

        /// <summary>Closes the project normally: its working folder is emptied (else the next open offers to recover it).</summary>
        public void CloseProject()
        {
            m_currentProject = null;
            ProjectFile = null;
            context.IsOpened = false;
            DirectoryOpi.TruncateDirPath(context.TemplatePath, true);
        }

        /// <summary>
        /// Upgrades a project database of an older version: the tables of the empty project database it lacks are
        /// added and its DBVersion becomes the software's.
        /// </summary>
        protected void CheckDBVersion(string fileName, string dbVersion)
        {
            if (dbVersion == BasicDB.Instance.BanBenHao)
                return;
            DB db = new ProjectDB(fileName).GetProjectDB();
            DB template = new DB(Application.StartupPath + "\\BasicDB\\Project.db3", ProjectDB.Password, ProviderType.Sqlite);
            try
            {
                foreach (DataRowView table in template.ExecuteDataView("select name, sql from sqlite_master where type='table' and name<>'sqlite_sequence'"))
                    if (db.ExecuteToInt("select count(*) from sqlite_master where type='table' and name=@p0", Params(db, table["name"])) == 0)
                        db.ExecuteNonQuery(table["sql"].ToString());
                db.ExecuteNonQuery("update ProjectInfor set DBVersion=@p0", Params(db, BasicDB.Instance.BanBenHao));
            }
            finally
            {
                template.CloseConn();
                db.CloseConn();
            }
        }

        /// <summary>The tender file's CA type must be the one this software signs with; else the project is refused.</summary>
        protected bool CheckZBFileCAType()
        {
            string caType = m_currentProject.ZBFileCAType;
            if (string.IsNullOrEmpty(caType) || caType == BasicDB.Instance.Bid_CAType.ToString())
                return true;
            MsgBoxA.ShowWarning("招标文件要求的CA类型（" + caType + "）与本软件不一致，不能打开此工程！");
            return false;
        }

        /// <summary>Takes the project code (XiangMuBM) from the latest PBZB.xml when the project lacks it.</summary>
        protected void GetXiangMuBMFromPBZB()
        {
            if (!string.IsNullOrEmpty(m_currentProject.XiangMuBM) || !File.Exists(PbzbPath))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(PbzbPath);
            m_currentProject.XiangMuBM = doc.DocumentElement.GetAttribute("XiangMuBM");
            ExecuteNonQuery("update ProjectInfor set XiangMuBM=@p0 where ID=1", m_currentProject.XiangMuBM);
        }

        /// <summary>Makes the folder of each library document (DisplayType 11) the tender asks for.</summary>
        protected void InsertRelateInfo(ZBFileInfo zbInfo, CommonDataRow dr)
        {
            DataView dv = zbInfo.GetTBFileTender();
            dv.RowFilter = "DisplayType='11'";
            foreach (DataRowView drv in dv)
                DirectoryOpi.Exists(context.TemplateSavaPath + drv["RealName"] + "库", true);
        }

        /// <summary>
        /// A library table whose rows carry their file in column bin (base64): the files are written to path and
        /// the table is returned without that column.
        /// </summary>
        public DataTable GetLHTTable(string path, string file)
        {
            DataTable dt = new DataTable();
            dt.ReadXml(file);
            DirectoryOpi.Exists(path, true);
            string nameColumn = dt.Columns.Contains("FileName") ? "FileName" : dt.Columns[0].ColumnName;
            foreach (DataRow row in dt.Rows)
                if (row["bin"] != DBNull.Value && row["bin"].ToString() != "")
                    File.WriteAllBytes(Path.Combine(path, Path.GetFileName(row[nameColumn].ToString())), Convert.FromBase64String(row["bin"].ToString()));
            dt.Columns.Remove("bin");
            return dt;
        }

        #endregion

        #region 工程库

        public DB GetProjectDB()
        {
            return new ProjectDB(ProjectFile).GetProjectDB();
        }

        protected Database GetDataBase()
        {
            return new ProjectDB(ProjectFile).GetDataBase();
        }

        public CommonDataRow GetCommonDataRow(string tableName)
        {
            return GetCommonDataRow(tableName, "ID", null, null);
        }

        public CommonDataRow GetCommonDataRow(string tableName, string keyField)
        {
            return GetCommonDataRow(tableName, keyField, null, null);
        }

        public CommonDataRow GetCommonDataRow(string tableName, Database db, DbConnection conn)
        {
            return GetCommonDataRow(tableName, "ID", db, conn);
        }

        public CommonDataRow GetCommonDataRow(string tableName, string keyField, Database db, DbConnection conn)
        {
            return new CommonDataRow(tableName, keyField, keyField == "ID", ProjectFile, ProjectDB.Password, ProviderType.Sqlite, db, conn);
        }

        /// <summary>Runs a query on the project database; values are bound as @p0, @p1 ...</summary>
        public DataView ExecuteDataView(string sql, params object[] values)
        {
            return Run(db => db.ExecuteDataView(sql, Params(db, values)));
        }

        public int ExecuteNonQuery(string sql, params object[] values)
        {
            return Run(db => db.ExecuteNonQuery(sql, Params(db, values)));
        }

        /// <summary>首行首列转为整数（无行或为空时为 0）</summary>
        public int ExecuteToInt(string sql, params object[] values)
        {
            string value = ExecuteToString(sql, values);
            int n;
            double d;
            return int.TryParse(value, out n) ? n : (double.TryParse(value, out d) ? (int)d : 0);
        }

        public string ExecuteToString(string sql, params object[] values)
        {
            return Run(db => db.ExecuteToString(sql, Params(db, values)));
        }

        private static DbParameter[] Params(DB db, params object[] values)
        {
            if (values == null)
                return null;
            return values.Select((v, i) => (DbParameter)new System.Data.SQLite.SQLiteParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }

        private T Run<T>(Func<DB, T> action)
        {
            DB db = GetProjectDB();
            try { return action(db); }
            finally { db.CloseConn(); }
        }

        /// <summary>工程附加信息（ProjectInforEx 的 KeyName/KeyValue）</summary>
        public string GetProjectInforEx(string keyName)
        {
            DataView dv = ExecuteDataView("select KeyValue from ProjectInforEx where KeyName=@p0", keyName);
            return dv.Count == 0 ? "" : dv[0][0].ToString();
        }

        public DataView GetProjectInforEx()
        {
            return ExecuteDataView("select KeyName, KeyValue from ProjectInforEx");
        }

        public void SaveProjectExInfor(string keyName, string value)
        {
            if (ExecuteNonQuery("update ProjectInforEx set KeyValue=@p1 where KeyName=@p0", keyName, value) == 0)
                ExecuteNonQuery("insert into ProjectInforEx (KeyName, KeyValue) values (@p0, @p1)", keyName, value);
        }

        #endregion

        #region 文件

        /// <summary>Where a file of the project lies: saveData\FileGuid\, else saveData\FileCatalog\, else saveData\.</summary>
        protected string GetSavePath(string fileGuid, string fileCatalog, string realName)
        {
            if (!string.IsNullOrEmpty(fileGuid))
                return context.TemplateSavaPath + fileGuid + "\\" + realName;
            if (!string.IsNullOrEmpty(fileCatalog))
                return context.TemplateSavaPath + fileCatalog + "\\" + realName;
            return context.TemplateSavaPath + realName;
        }

        private string ExistingPath(DataRowView row, string realName, string suffix = "")
        {
            string file = GetSavePath(row["FileGuid"].ToString(), row["FileCatalog"].ToString(), realName) + suffix;
            if (!File.Exists(file))
                file = context.TemplateSavaPath + realName + suffix;
            return File.Exists(file) ? file : "";
        }

        private DataView FileRows(string realName, string fileCatalog, string fileType, int zbdyTimes)
        {
            string sql = "select * from TBFiles where RealName=@p0 and FileCatalog=@p1";
            if (fileType != "0")
                sql += " and FileType=@p2";
            return ExecuteDataView(sql + " and (ZBDYTimes=@p3 or (@p3=0 and ZBDYTimes is null)) order by ID desc", realName, fileCatalog, fileType, zbdyTimes);
        }

        /// <summary>A copy (in the temp folder) of the project's file RealName of the catalog; "" when there is none.</summary>
        public virtual string GetFile(string RealName, string FileCatalog, string FileType = "0", bool ReLoad = true, int ZBDYTimes = 0)
        {
            FileCatalog = string.IsNullOrEmpty(FileCatalog) ? "-1" : FileCatalog;
            DataView dv = FileRows(RealName, FileCatalog, string.IsNullOrEmpty(FileType) ? "0" : FileType, ZBDYTimes);
            if (dv.Count == 0)
                return "";
            string tmpSaveFile = context.TemplateTmpPath + dv[0]["FileName"];
            if (!ReLoad && File.Exists(tmpSaveFile))
                return tmpSaveFile;
            string file = ExistingPath(dv[0], RealName);
            if (file == "")
                return "";
            DirectoryOpi.Exists(context.TemplateTmpPath, true);
            File.Copy(file, tmpSaveFile, true);
            return tmpSaveFile;
        }

        public string GetFile(string RealName, string FileCatalog, bool ReLoad, int ZBDYTimes = 0)
        {
            return GetFile(RealName, FileCatalog, "0", ReLoad, ZBDYTimes);
        }

        /// <summary>The path of the file of a FileType (the latest round when DYTimes is 0); null when there is none.</summary>
        public virtual string GetFilePathByFileType(string FileType, out string FileName, int DYTimes = 0)
        {
            FileName = "";
            DataView dv = FileRowsByType(FileType, DYTimes);
            if (dv.Count == 0)
                return null;
            FileName = dv[0]["RealName"].ToString();
            return ExistingPath(dv[0], FileName);
        }

        private DataView FileRowsByType(string fileType, int dyTimes)
        {
            if (dyTimes == 0)
                return ExecuteDataView("select * from TBFiles where FileType=@p0 and (ZBDYTimes=0 or ZBDYTimes is null) order by ID desc", fileType);
            return ExecuteDataView("select * from TBFiles where FileType=@p0 and ZBDYTimes=@p1 order by ID desc", fileType, dyTimes);
        }

        public byte[] GetFileByFileType(string FileType, int DYTimes = 0)
        {
            string fileName;
            return GetFileByFileType(FileType, out fileName, DYTimes);
        }

        /// <summary>The bytes of the file of a FileType; null when there is none.</summary>
        public byte[] GetFileByFileType(string FileType, out string FileName, int DYTimes = 0)
        {
            string path = GetFilePathByFileType(FileType, out FileName, DYTimes);
            return string.IsNullOrEmpty(path) ? null : File.ReadAllBytes(path);
        }

        public byte[] GetFileBinary(string RealName, string FileCatalog, int ZBDYTimes, string FileType)
        {
            string path = GetFile(RealName, FileCatalog, FileType, true, ZBDYTimes);
            return path == "" ? null : File.ReadAllBytes(path);
        }

        /// <summary>The PBZB.xml of a round; "" when there is none.</summary>
        public string GetPBZBFile(int ZBDYTimes)
        {
            DataView dv = ExecuteDataView("select * from TBFiles where FileType=199 and ZBDYTimes=@p0", ZBDYTimes);
            return dv.Count == 0 ? "" : ExistingPath(dv[0], "PBZB.xml");
        }

        public bool ContainsFile(string RealName, string FileCatalog, string FileType)
        {
            DataView dv = FileRows(RealName, FileCatalog ?? "", string.IsNullOrEmpty(FileType) ? "0" : FileType, 0);
            return dv.Count > 0 && ExistingPath(dv[0], RealName) != "";
        }

        /// <summary>Stores the file at FilePath as the project's RealName of the catalog (a new row or the existing one).</summary>
        public void SaveFile(string RealName, string FileCatalog, string FilePath, string FileType, string FileGuid = "")
        {
            FileType = string.IsNullOrEmpty(FileType) ? "0" : FileType;
            DataView dv = FileRows(RealName, FileCatalog ?? "", FileType, 0);
            if (dv.Count == 0)
                ExecuteNonQuery("insert into TBFiles (FileName, RealName, FileType, FileLX, FileCatalog, FileGuid, ZBDYTimes) values (@p0, @p1, @p2, '0', @p3, @p4, 0)",
                    Guid.NewGuid().ToString(), RealName, FileType, FileCatalog, FileGuid);
            else
                FileGuid = dv[0]["FileGuid"].ToString();
            if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
                return;
            string dest = GetSavePath(FileGuid, FileCatalog, RealName);
            DirectoryOpi.Exists(Path.GetDirectoryName(dest), true);
            if (!Path.GetFullPath(dest).Equals(Path.GetFullPath(FilePath), StringComparison.OrdinalIgnoreCase))
                File.Copy(FilePath, dest, true);
        }

        /// <summary>Stores the PDF made of the file RealName of the catalog.</summary>
        public void SavePDF(string RealName, string FileCatalog, string pdfPath)
        {
            SaveSignedPDF(RealName, FileCatalog, pdfPath, "");
        }

        /// <summary>Stores a (signed) PDF of the file RealName of the catalog and records how it was signed.</summary>
        public void SaveSignedPDF(string RealName, string FileCatalog, string pdfPath, string SignatureType)
        {
            string dest = context.TemplateSavaPath + FileCatalog + "\\" + RealName + ".pdf";
            DirectoryOpi.Exists(Path.GetDirectoryName(dest), true);
            if (!Path.GetFullPath(dest).Equals(Path.GetFullPath(pdfPath), StringComparison.OrdinalIgnoreCase))
                File.Copy(pdfPath, dest, true);
            ExecuteNonQuery("update TBFiles set isPDFMarked=1, SignatureType=@p2 where RealName=@p0 and FileCatalog=@p1", RealName, FileCatalog, SignatureType);
        }

        /// <summary>A copy of the PDF of the file RealName of the catalog; "" when there is none.</summary>
        public virtual string GetPDFFile(string RealName, string FileCatalog, string FileType)
        {
            return CopyPDF(RealName, FileCatalog, FileType, context.TemplateTmpPath + RealName + ".pdf");
        }

        public string GetPDFFile(string RealName, string FileCatalog)
        {
            return GetPDFFile(RealName, FileCatalog, "0");
        }

        /// <summary>As GetPDFFile, copied under a new name.</summary>
        public virtual string GetPDFFileReName(string RealName, string FileCatalog, string FileType)
        {
            return CopyPDF(RealName, FileCatalog, FileType, context.TemplateTmpPath + Guid.NewGuid() + ".pdf");
        }

        private string CopyPDF(string realName, string fileCatalog, string fileType, string tmpSaveFile)
        {
            DataView dv = ExecuteDataView("select * from TBFiles where RealName=@p0 and FileCatalog=@p1 and FileType=@p2", realName, fileCatalog ?? "", fileType);
            if (dv.Count == 0)
                return "";
            string file = context.TemplateSavaPath + fileCatalog + "\\" + realName + ".pdf";
            if (!File.Exists(file))
                file = context.TemplateSavaPath + realName + ".pdf";
            if (!File.Exists(file))
                return "";
            DirectoryOpi.Exists(context.TemplateTmpPath, true);
            File.Copy(file, tmpSaveFile, true);
            return tmpSaveFile;
        }

        public void DeletePDF(string RealName, string FileCatalog)
        {
            FileOpi.Delete(context.TemplateSavaPath + FileCatalog + "\\" + RealName + ".pdf");
            FileOpi.Delete(context.TemplateSavaPath + RealName + ".pdf");
            ExecuteNonQuery("update TBFiles set isPDFMarked=0 where RealName=@p0 and FileCatalog=@p1", RealName, FileCatalog);
        }

        /// <summary>Deletes the file RealName of the catalog (of a FileType; "" or "0": every type) with its PDF.</summary>
        public void DeleteFiles(string RealName, string FileCatalog, string FileType = "0")
        {
            string where = "RealName=@p0 and FileCatalog=@p1" + (string.IsNullOrEmpty(FileType) || FileType == "0" ? "" : " and FileType=@p2");
            foreach (DataRowView row in ExecuteDataView("select * from TBFiles where " + where, RealName, FileCatalog, FileType))
                FileOpi.Delete(GetSavePath(row["FileGuid"].ToString(), row["FileCatalog"].ToString(), RealName));
            DeletePDF(RealName, FileCatalog);
            ExecuteNonQuery("delete from TBFiles where " + where, RealName, FileCatalog, FileType);
        }

        /// <summary>Deletes the files that meet a condition on TBFiles (e.g. "FileType=330").</summary>
        public void DeleteFilesByFileType(string where)
        {
            foreach (DataRowView row in ExecuteDataView("select * from TBFiles where " + where))
            {
                string file = GetSavePath(row["FileGuid"].ToString(), row["FileCatalog"].ToString(), row["RealName"].ToString());
                FileOpi.Delete(file);
                FileOpi.Delete(file + ".pdf");
            }
            ExecuteNonQuery("delete from TBFiles where " + where);
        }

        /// <summary>Adds a file of the tender (a path) while the project is made: its bytes go into the database.</summary>
        public void InsertFiles(string FileName, string RealName, string filePath, string FileType, string FileLX, string FileCatalog, Database db, DbConnection conn, string FileGuid, int ZBDYTimes = 0, string SignatureType = "")
        {
            InsertFiles(FileName, RealName, File.Exists(filePath) ? File.ReadAllBytes(filePath) : null, FileType, FileLX, FileCatalog, db, conn, FileGuid, ZBDYTimes, SignatureType);
        }

        /// <summary>Adds a file of the tender (bytes) while the project is made: its bytes go into the database.</summary>
        public void InsertFiles(string FileName, string RealName, byte[] bytes, string FileType, string FileLX, string FileCatalog, Database db, DbConnection conn, string FileGuid = "", int ZBDYTimes = 0, string SignatureType = "")
        {
            CommonDataRow cdr = GetCommonDataRow("TBFiles", db, conn);
            cdr["FileName"] = FileName;
            cdr["RealName"] = RealName;
            cdr["FileType"] = FileType;
            cdr["FileLX"] = FileLX;
            cdr["FileCatalog"] = FileCatalog;
            cdr["FileGuid"] = FileGuid;
            cdr["ZBDYTimes"] = ZBDYTimes;
            cdr["SignatureType"] = SignatureType;
            cdr["BinFile"] = bytes;
            cdr.Insert();
        }

        /// <summary>Adds a file (a path) to the open project: it is stored in saveData.</summary>
        public void InsertFiles(string FileName, string RealName, string filePath, string FileType, string FileLX, string FileCatalog, string FileGuid, int ZBDYTimes, string SignatureType = "")
        {
            InsertFiles(FileName, RealName, File.Exists(filePath) ? File.ReadAllBytes(filePath) : null, FileType, FileLX, FileCatalog, FileGuid, ZBDYTimes, SignatureType);
        }

        /// <summary>Adds a file (bytes; null: none yet) to the open project: it is stored in saveData.</summary>
        public void InsertFiles(string FileName, string RealName, byte[] bytes, string FileType, string FileLX, string FileCatalog, string FileGuid = "", int ZBDYTimes = 0, string SignatureType = "")
        {
            ExecuteNonQuery("insert into TBFiles (FileName, RealName, FileType, FileLX, FileCatalog, FileGuid, ZBDYTimes, SignatureType) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                FileName, RealName, FileType, FileLX, FileCatalog, FileGuid, ZBDYTimes, SignatureType);
            if (bytes == null)
                return;
            string dest = GetSavePath(FileGuid, FileCatalog, RealName);
            DirectoryOpi.Exists(Path.GetDirectoryName(dest), true);
            File.WriteAllBytes(dest, bytes);
        }

        /// <summary>文件类型（FileLX）：导入文档时写在 TBFiles 中的，没有时取填写材料（TBFileForm）的</summary>
        public string GetFileLX(string RealName, string FileCatalog)
        {
            DataView dv = ExecuteDataView("select FileLX from TBFiles where RealName=@p0 and FileCatalog=@p1 and FileLX<>'0' and FileLX<>'' order by ID desc", RealName, FileCatalog);
            if (dv.Count == 0)
                dv = ExecuteDataView("select FileLX from TBFileForm where FileName=@p0 and FileCatalog=@p1", RealName, FileCatalog);
            return dv.Count == 0 ? "" : dv[0][0].ToString();
        }

        /// <summary>导入文档的扩展名（doc、pdf ...）；不是导入文档的类型为空</summary>
        public string GetFileTagByFileLx(string FileLX)
        {
            return FileTags.FirstOrDefault(t => t.Value == FileLX).Key ?? "";
        }

        /// <summary>扩展名对应的文件类型；未知扩展名为 0</summary>
        public string GetFileLXByFileTag(string FileTag)
        {
            string lx;
            return FileTags.TryGetValue((FileTag ?? "").TrimStart('.').ToLowerInvariant(), out lx) ? lx : "0";
        }

        #endregion

        #region 技术文件

        /// <summary>技术文件按书签树制作，已载入内容（TechPDFFile 有文件）时为 LoadContent</summary>
        public TBContext.TechMakeType GetTechMakeType(string DisplayType)
        {
            return ExecuteToInt("select count(*) from TechPDFFile") > 0 ? TBContext.TechMakeType.LoadContent : TBContext.TechMakeType.MakeTree;
        }

        public string GetTechPDFFile(string FileName)
        {
            string file = context.TemplateTechDocPath + FileName;
            return File.Exists(file) ? file : "";
        }

        /// <summary>The bookmarks of the technical proposal that no document is bound to, one a line.</summary>
        public string GetUnBandedTechNode()
        {
            DataView dv = ExecuteDataView("select NodeName from TechTreeList where NodeDepth=2 and (FileName is null or FileName='')");
            return string.Join("\r\n", dv.Cast<DataRowView>().Select(r => r[0].ToString()));
        }

        public void SaveTechDoc(string FilePath, string DestPath)
        {
            DirectoryOpi.Exists(Path.GetDirectoryName(DestPath), true);
            File.Copy(FilePath, DestPath, true);
        }

        #endregion

        /// <summary>
        /// The value the bill (xml text) holds at a position of the bill's hash table: position[0] the node path,
        /// position[1] (if any) its attribute; index picks among several nodes. The parsed bill is kept in xmlDoc.
        /// </summary>
        public string GetQDAttributeValueByPath(string qdXml, string[] position, ref XmlDocument xmlDoc, string zbIndex)
        {
            int index;
            int.TryParse(zbIndex, out index);
            if (xmlDoc == null)
            {
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(qdXml);
            }
            XmlNodeList nodes = xmlDoc.SelectNodes(position[0]);
            if (nodes.Count == 0)
                return "";
            XmlNode node = nodes[index < nodes.Count ? index : 0];
            return position.Length > 1 ? (node.Attributes[position[1]] == null ? "" : node.Attributes[position[1]].Value) : node.InnerText;
        }

        /// <summary>Window layout memory: the form gets the size last used in this project, which is kept when it closes.</summary>
        public void SetControl(string name, Form form)
        {
            string[] size = GetProjectInforEx("Layout_" + name).Split(',');
            int w, h;
            if (size.Length == 2 && int.TryParse(size[0], out w) && int.TryParse(size[1], out h))
                form.Size = new System.Drawing.Size(w, h);
            form.FormClosing += (s, e) => SaveProjectExInfor("Layout_" + name, form.Width + "," + form.Height);
        }

        /// <summary>Puts the watermark image on every page of the PDF; the PDF itself when there is no watermark.</summary>
        public string MergeWithWater(string pdfPath, string waterPath, TBContext context)
        {
            if (string.IsNullOrEmpty(waterPath) || !File.Exists(waterPath))
                return pdfPath;
            string outPath = context.TemplateTmpPath + Guid.NewGuid() + ".pdf";
            MergePdfFiles.AddWaterImage(pdfPath, waterPath, outPath);
            return outPath;
        }
    }
}
